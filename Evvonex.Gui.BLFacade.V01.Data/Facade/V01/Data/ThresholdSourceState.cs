namespace Evvonex.Gui.BLFacade.V01.Data
{
   /// <summary>The item ids of a side's feedback threshold source choice, in the order of its items.</summary>
   public enum ThresholdSourceState
   {
      Predicted,
      Measured
   }
}
