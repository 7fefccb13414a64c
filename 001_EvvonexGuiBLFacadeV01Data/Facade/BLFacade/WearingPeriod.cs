namespace Evvonex.Gui.BLFacade
{
   public enum WearingPeriod { SinceLastSession, SinceFirstFitting }
}
