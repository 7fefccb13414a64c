namespace Evvonex.Gui.BLFacade.V01.Data
{
   /// <summary>Test-box measurement: possible when an instrument is connected; a change of the session's instruments is its change.</summary>
   internal class TestboxData : BaseData, ITestboxData
   {
      internal TestboxData(SessionNode session) : base(session) { SessionData.HearingInstrumentsChanged += RaiseChanged; }

      public bool CanPerformMeasurement => !SessionData.ConnectedSides.IsEmpty;

      protected override void DoDisposeManagedResources()
      {
         SessionData.HearingInstrumentsChanged -= RaiseChanged;
         base.DoDisposeManagedResources();
      }
   }
}
