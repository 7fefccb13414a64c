// Stand-in for Evvonex.Gui.Common.Dynamic.Control of the GUI framework: the control made for a dynamic group, with the group it shows.
using Evvonex.Vcl.Common;

namespace Evvonex.Gui.Common.Dynamic
{
	public class Control
	{
		public Control(IControl control, Group group) { Value = control; Group = group; }
		public IControl Value { get; }
		public Group Group { get; }
	}
}
