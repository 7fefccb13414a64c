// Stand-in for Evvonex.Gui.Common.IGroup of the GUI framework: a group of choices of which one (or,
// in a multi-select group, several) is selected, or an action.
using System.Collections.Generic;
using Evvonex.Localization;

namespace Evvonex.Gui.Common
{
	public interface IGroup
	{
		string Id { get; }
		Token? Name { get; }
		Token? Info { get; }
		bool IsEnabled { get; }
		string ImageId { get; }
		IList<IItem> Items { get; }
		bool IsMultiSelect { get; }
		string SelectedItemId { get; set; }
		IList<string> SelectedItemIds { get; set; }
		bool CanDoAction { get; }
		bool DoAction();
	}
}
