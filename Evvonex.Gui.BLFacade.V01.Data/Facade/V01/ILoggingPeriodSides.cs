/*
 * Pairs the logging period data for a set of sides with HasData and an availability value.
 */
namespace Evvonex.Gui.BLFacade.V01
{
   public interface ILoggingPeriodSides
   {
      bool HasData { get; }
      Data.ILoggingPeriodSidesData Data { get; }
      Data.LoggingAvailability Availability { get; }
   }
}
