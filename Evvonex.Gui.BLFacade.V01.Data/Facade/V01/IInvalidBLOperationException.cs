namespace Evvonex.Gui.BLFacade.V01
{
   /// <summary>A business-layer call that failed, and which part of the business layer failed.</summary>
   public interface IInvalidBLOperationException
   {
      string FailingComponent { get; }
      bool ComponentManagerFailed { get; }
      bool SessionManagerFailed { get; }
   }
}
