// Stand-in for Evvonex.AudioGraph.Common.DisplayState of the audio-graph library (a plain drawing of curves): how a graph is shown.
namespace Evvonex.AudioGraph.Common
{
	public enum DisplayState
	{
		none, interactive, Enabled, Locked, Frozen, Hidden, Unavailable, NotActive, ActiveColored, AirConduction,
		AI_DisabledData, StaticData_NoBands, DisplaySecondXAxsis, OkRemFit,
	}
}
