// Stand-in for Evvonex.Gui.Common.IItem of the GUI framework: one choice of a group.
using Evvonex.Localization;

namespace Evvonex.Gui.Common
{
	public interface IItem
	{
		string Id { get; }
		Token? Name { get; }
		Token? Info { get; }
		bool IsEnabled { get; }
		/// <summary>Selecting an item tells its group.</summary>
		bool IsSelected { get; set; }
		/// <summary>Sets the selection without telling the group.</summary>
		bool IsSelectedInitial { set; }
	}
}
