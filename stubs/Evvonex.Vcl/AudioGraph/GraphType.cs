// Stand-in for Evvonex.AudioGraph.Common.GraphType of the audio-graph library (a plain drawing of curves): the kinds of graphs.
namespace Evvonex.AudioGraph.Common
{
	public enum GraphType { Response, ResponseGraphWholeNumber, Audiogram, ESAudiogram, REM, A12, AudioOutpot }
}
