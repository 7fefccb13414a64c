// Stand-in for Evvonex.AudioGraph.Common.IAudioCurve of the audio-graph library: a curve shown on a graph; a hidden one stays on the graph but is not drawn.
namespace Evvonex.AudioGraph.Common
{
	public interface IAudioCurve
	{
		CurveAttributes Attributes { get; }
		CurveData Data { get; }
		bool Visible { get; set; }
	}
}
