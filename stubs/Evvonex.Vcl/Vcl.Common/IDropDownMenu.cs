// Stand-in for Evvonex.Vcl.Common.IDropDownMenu of the GUI framework (Evvonex.Vcl): a button with a menu of entries.
using System;

namespace Evvonex.Vcl.Common
{
	public interface IDropDownMenu : ISelectBase
	{
		event EventHandler DroppingDown;
		event EventHandler<SelectionChangedEventArgs> SelectionChanged;
	}
}
