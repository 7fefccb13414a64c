// Stand-in for Evvonex.Gui.Common.MouseEventData of the GUI framework: a mouse button pressed or released on a control, where.
using System.Windows.Forms;

namespace Evvonex.Gui.Common
{
	public class MouseEventData
	{
		public MouseEventData(MouseButtons button, int x, int y) { Button = button; X = x; Y = y; }
		public MouseButtons Button { get; }
		public int X { get; }
		public int Y { get; }
	}
}
