using Evvonex.Common;

namespace Evvonex.Gui.BLFacade.V01.Data
{
   /// <summary>Dispose helper for the facade's flow controllers.</summary>
   public static class FlowControllerExtensions
   {
      /// <summary>Disposes the flow controller when there is one; an exception of Dispose is logged, not thrown.</summary>
      public static void DisposeSafely(this IFlowController flowController) => DisposableExtensions.DisposeSafely(flowController);
   }
}
