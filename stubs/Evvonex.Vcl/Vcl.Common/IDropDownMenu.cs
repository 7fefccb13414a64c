// Stand-in for Evvonex.Vcl.Common.IDropDownMenu of the GUI framework (Evvonex.Vcl): a button with a menu. When it drops
// down, the handlers fill the menu's entries (id and text, and for an entry with choices of its own a nested dictionary);
// a pick reports the ids of the entry (and of the choice).
using System;
using System.Collections.Generic;
using Evvonex.Common;
using Evvonex.Localization;

namespace Evvonex.Vcl.Common
{
	public interface IDropDownMenu : IControl
	{
		event EventHandler<EventArgs<IDictionary<Tuple<string, Token>, object>>> DroppingDown;
		event EventHandler<EventArgs<IList<string>>> SelectionChanged;
	}
}
