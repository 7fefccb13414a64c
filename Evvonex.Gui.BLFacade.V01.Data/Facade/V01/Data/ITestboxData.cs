namespace Evvonex.Gui.BLFacade.V01.Data
{
   /// <summary>Test-box measurement: whether the connected instruments can be measured.</summary>
   public interface ITestboxData : IBaseData
   {
      bool CanPerformMeasurement { get; }
   }
}
