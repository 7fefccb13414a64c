// Stand-in for Evvonex.Vcl.Common.ITrigger of the GUI framework (Evvonex.Vcl): a button.
using System;
using System.Windows.Forms;
using Evvonex.Localization;

namespace Evvonex.Vcl.Common
{
	public interface ITrigger : IControl
	{
		Token? Token { get; set; }
		string Text { get; set; }
		string Role { get; set; }
		event EventHandler Click;
		event MouseEventHandler MouseDown;
		event MouseEventHandler MouseUp;
		event EventHandler MouseEnter;
		event EventHandler MouseLeave;
		bool Focus();
	}
}
