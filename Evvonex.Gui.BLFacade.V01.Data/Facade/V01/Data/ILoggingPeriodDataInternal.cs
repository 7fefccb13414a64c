/*
 * Internal form that binds the logging period data to an ILoggingPeriod.
 */
namespace Evvonex.Gui.BLFacade.V01.Data
{
   public interface ILoggingPeriodDataInternal : ILoggingPeriodData
   {
      void Configure(ILoggingPeriod loggingPeriod);
   }
}
