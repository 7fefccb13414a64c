namespace Evvonex.Gui.BLFacade.V01.Data
{
   /// <summary>The item ids of a side's feedback canceler choice.</summary>
   public enum FeedbackCancelerState
   {
      Disabled,
      Enabled
   }
}
