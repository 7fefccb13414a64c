// Stand-in for the enums the business layer shares with the facade: the facade (part 001) passes
// these values between the business layer and the presenters unconverted, so the business layer
// declares them under the facade's namespace and the facade API takes them from here. Part 002 names one
// curve in more than one way: the in-situ dialog records its threshold as EarReceiverLevelThreshold, its graph draws
// FreeFieldLeft, its delete dialog names HTL; an in-situ curve is kept apart from the office's by its source.

namespace Evvonex.Gui.BLFacade
{
   public enum AudiogramMeasurement { AirConduction, BoneConduction, UncomfortableLevel, MostComfortableLevel, EarReceiverLevelThreshold = AirConduction, FreeFieldLeft = EarReceiverLevelThreshold, Htl = AirConduction, HTL = AirConduction, ObservedThresholdAudiogram = AirConduction, Bcl = BoneConduction, BCL = BoneConduction, ObservedBoneConductionThresholdAudiogram = BoneConduction, Ucl = UncomfortableLevel, UCL = UncomfortableLevel, UncomfortableLevelCurve = UncomfortableLevel, UncomfortableLoudnessThreshold = UncomfortableLevel }
}
