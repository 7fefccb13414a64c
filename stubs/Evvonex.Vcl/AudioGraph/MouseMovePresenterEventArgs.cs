// Stand-in for Evvonex.AudioGraph.Common.MouseMovePresenterEventArgs of the audio-graph library (a plain drawing of curves): the mouse moved over the graph of a side.
using Evvonex.Common;
using Evvonex.Vcl.Common;

namespace Evvonex.AudioGraph.Common
{
	public class MouseMovePresenterEventArgs : MousePresenterEventArgs
	{
		public MouseMovePresenterEventArgs(Side side, double x, double y) : base(MouseButtons.Left, x, y) { Side = side; }
		public Side Side { get; }
	}
}
