/*
 * Narrows a flow controller's per-side information to detection side information.
 */
using Evvonex.Common;

namespace Evvonex.Gui.BLFacade.V01.Data
{
   public interface IDetectionFlowController : IFlowController
   {
      /// <summary>
      /// The new return type differs from the base member, so an implementer must implement at
      /// least one of the two explicitly.
      /// </summary>
      new IDetectionFlowSideInformation GetDisposableStateSideInformation(Side side);
   }
}
