// Stand-in for Evvonex.Gui.Common.MouseEventData of the GUI framework: a mouse button event on a control.
namespace Evvonex.Gui.Common
{
	public class MouseEventData
	{
		public MouseEventData(string controlId, bool isLeftButton) { ControlId = controlId; IsLeftButton = isLeftButton; }
		public string ControlId { get; }
		public bool IsLeftButton { get; }
	}
}
