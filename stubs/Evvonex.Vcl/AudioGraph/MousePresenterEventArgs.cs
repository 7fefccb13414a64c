// Stand-in for Evvonex.AudioGraph.Common.MousePresenterEventArgs of the audio-graph library (a plain drawing of curves): a mouse event at a point of the graph (X: frequency, Y: level).
using System;
using Evvonex.Vcl.Common;

namespace Evvonex.AudioGraph.Common
{
	public class MousePresenterEventArgs : EventArgs
	{
		public MousePresenterEventArgs(MouseButtons button, double x, double y) { Button = button; X = x; Y = y; }
		public MouseButtons Button { get; }
		public double X { get; }
		public double Y { get; }
	}
}
