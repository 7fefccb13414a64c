// Stand-in for Evvonex.Vcl.Common.SelectionChangedEventArgs of the GUI framework (Evvonex.Vcl): the entry a selection changed to.
using System;

namespace Evvonex.Vcl.Common
{
	public class SelectionChangedEventArgs : EventArgs
	{
		public SelectionChangedEventArgs(ISelectItem item) { Item = item; }
		public ISelectItem Item { get; }
	}
}
