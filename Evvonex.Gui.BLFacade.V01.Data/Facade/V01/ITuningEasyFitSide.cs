namespace Evvonex.Gui.BLFacade.V01
{
   /// <summary>One side (or both) of the easy-fit tuning screen.</summary>
   public interface ITuningEasyFitSide : ITuningSide
   {
   }
}
