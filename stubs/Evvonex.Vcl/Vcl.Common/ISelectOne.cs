// Stand-in for Evvonex.Vcl.Common.ISelectOne of the GUI framework (Evvonex.Vcl): a choice of one entry.
using System;

namespace Evvonex.Vcl.Common
{
	public interface ISelectOne : ISelectBase
	{
		int SelectedIndex { get; set; }
		ISelectItem SelectedItem { get; set; }
		string SelectedItemId { get; set; }
		event EventHandler<SelectionChangedEventArgs> SelectionChanged;
		event EventHandler<SelectionChangingEventArgs> SelectionChanging;
	}
}
