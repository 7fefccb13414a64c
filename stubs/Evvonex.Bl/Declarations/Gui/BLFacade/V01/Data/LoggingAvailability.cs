// Stand-in for the enums the business layer shares with the facade: the facade (part 001) passes
// these values between the business layer and the presenters unconverted, so the business layer
// declares them under the facade's namespace and the facade API takes them from here.

namespace Evvonex.Gui.BLFacade.V01.Data
{
   public enum LoggingAvailability { VALID, DISABLED, NOT_ENOUGH_USAGE_TIME, READ_ERROR_DATA_OVERFLOW, NotAvailable, Available = VALID, NotEnabled = DISABLED }
}
