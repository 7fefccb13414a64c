namespace Evvonex.Gui.BLFacade
{
   /// <summary>The state of the facade session: 0 means "not read yet".</summary>
   public enum SessionState { NoData = 1, Data, Default = NoData, PreFitting = NoData, Prefitting = NoData, Fitting = Data, FINE_TUNING = Data, SELECTION = NoData, Counselling = NoData }
}
