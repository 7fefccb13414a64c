// Stand-in for Evvonex.Vcl.Common.ITrigger of the GUI framework (Evvonex.Vcl): a button.
using System;
using Evvonex.Common;
using Evvonex.Gui.Common;
using Evvonex.Localization;

namespace Evvonex.Vcl.Common
{
	public interface ITrigger : IControl
	{
		Token? Token { get; set; }
		string Text { get; set; }
		string Role { get; set; }
		event EventHandler Click;
		event EventHandler<EventArgs<MouseEventData>> MouseDown;
		event EventHandler<EventArgs<MouseEventData>> MouseUp;
		event EventHandler MouseEnter;
		event EventHandler MouseLeave;
		bool Focus();
	}
}
