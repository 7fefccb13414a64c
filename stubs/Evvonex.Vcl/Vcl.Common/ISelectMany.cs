// Stand-in for Evvonex.Vcl.Common.ISelectMany of the GUI framework (Evvonex.Vcl): a choice of several entries.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Evvonex.Vcl.Common
{
	public interface ISelectMany : ISelectBase
	{
		ReadOnlyCollection<ISelectItem> SelectedItems { get; }
		void SelectAll();
		event EventHandler<SelectionChangedEventArgs> SelectionChanged;
	}
}
