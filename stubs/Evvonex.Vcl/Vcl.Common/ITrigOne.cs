// Stand-in for Evvonex.Vcl.Common.ITrigOne of the GUI framework (Evvonex.Vcl): a row of buttons of which a click picks one.
using System;

namespace Evvonex.Vcl.Common
{
	public interface ITrigOne : ISelectBase
	{
		event EventHandler<SelectionChangedEventArgs> SelectionChanged;
	}
}
