// Stand-in for Evvonex.AudioGraph.Common.CurveType of the audio-graph library (a plain drawing of curves): the kinds of curves a graph shows.
namespace Evvonex.AudioGraph.Common
{
	public enum CurveType
	{
		Normal, AirConduction, BoneConduction, UncomfortableLevel, MostComfortableLevel, HtlPoints, TargetHtl, UclLine, UclPoints,
		Input, InputLevel, Target, Maximum, Mpo, MpoSnapshot, ResponseSnapshot, SafeGainLimitSnapshot, CriticalGain, PerformanceLimit,
		FeedbackMarginIndication, MaximumInstrumentLevel, MinimumInstrumentLevel,
		INSITU_CLIENT, INSITU_REALEAR, PREDICTED_CLIENT, PREDICTED_REALEAR,
		RemfitMeasured, RemfitMeasuredSignal, RemfitMeasuredSignal2, RemfitPredicted,
		RemFitMeasuredReag1, RemFitMeasuredReag1Signal, RemFitMeasuredReag2Signal, RemFitPredicted,
		FrequencyCompressionSource, FrequencyCompressionTarget1, FrequencyCompressionTarget2, FrequencyCompressionTarget3,
	}
}
