// Stand-in for the enums the business layer shares with the facade: the facade (part 001) passes
// these values between the business layer and the presenters unconverted, so the business layer
// declares them under the facade's namespace and the facade API takes them from here.

namespace Evvonex.Gui.BLFacade
{
   public enum RemDataType
   {
      UG, FIT, FIT_REF_CLIENT,
      // the presenters' names: real-ear unaided gain (not client specific), real-ear to coupler difference (client specific)
      RealEar = UG, NonSpecific = UG, Simulated = FIT, Specific = FIT
   }
}
