// Stand-in for Evvonex.AudioGraph.Common.MouseClickPresenterEventArgs of the audio-graph library (a plain drawing of curves): a click at a point of the graph.
using Evvonex.Vcl.Common;

namespace Evvonex.AudioGraph.Common
{
	public class MouseClickPresenterEventArgs : MousePresenterEventArgs
	{
		public MouseClickPresenterEventArgs(MouseButtons button, double x, double y) : base(button, x, y) { }
	}
}
