namespace Evvonex.Gui.BLFacade.V01.Data
{
   /// <summary>Test-box measurement: possible when an instrument is connected.</summary>
   internal class TestboxData : BaseData, ITestboxData
   {
      internal TestboxData(SessionNode session) : base(session) { }

      public bool CanPerformMeasurement => !SessionData.ConnectedSides.IsEmpty;
   }
}
