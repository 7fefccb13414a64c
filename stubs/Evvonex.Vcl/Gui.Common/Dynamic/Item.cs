// Stand-in for Evvonex.Gui.Common.Dynamic.Item of the GUI framework: one item of a dynamic group; in a select-many group each item has a check box (its Control), whose checked state selects OnValue.
using Evvonex.Localization;
using Evvonex.Vcl.Common;

namespace Evvonex.Gui.Common.Dynamic
{
	public class Item
	{
		public Item(string id, Token? name, string onValue) { Id = id; Name = name; OnValue = onValue; }
		public string Id { get; }
		public Token? Name { get; }
		public string OnValue { get; }
		public bool IsEnabled { get; set; } = true;
		public IControl Control { get; internal set; }
	}
}
