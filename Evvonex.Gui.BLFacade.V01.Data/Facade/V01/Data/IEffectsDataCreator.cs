/*
 * Makes effects data, or slot-specific effects data, for one side.
 */
using Evvonex.Common;

namespace Evvonex.Gui.BLFacade.V01.Data
{
   public interface IEffectsDataCreator
   {
      IEffectsData CreateEffectsData(Side side);
      ISlotSideEffectsData CreateSlotSideEffectsData(Side side);
   }
}
