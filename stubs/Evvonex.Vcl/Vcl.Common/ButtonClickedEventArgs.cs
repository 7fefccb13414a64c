// Stand-in for Evvonex.Vcl.Common.ButtonClickedEventArgs of the GUI framework: a button of a state's dialog was clicked; the handler may cancel.
using System;

namespace Evvonex.Vcl.Common
{
	public class ButtonClickedEventArgs : EventArgs
	{
		public ButtonClickedEventArgs(string item) { Item = item; }
		public string Item { get; }
		public bool Cancel { get; set; }
	}
}
