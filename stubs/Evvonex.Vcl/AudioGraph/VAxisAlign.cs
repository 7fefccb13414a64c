// Stand-in for Evvonex.AudioGraph.Common.VAxisAlign of the audio-graph library (a plain drawing of curves): where the vertical axis is drawn.
namespace Evvonex.AudioGraph.Common
{
	public enum VAxisAlign { Left, Right, BottomLeft, BottomRight }
}
