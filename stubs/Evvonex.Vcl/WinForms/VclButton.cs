// Part of the GUI framework stand-in (stands in for the framework's WinForms controls): a Button behind ITrigger.
using System;
using System.Windows.Forms;
using Evvonex.Common;
using Evvonex.Gui.Common;
using Evvonex.Localization;
using Evvonex.Vcl.Common;

namespace Evvonex.Vcl.WinForms
{
	public class VclButton : Button, ITrigger
	{
		private Token? _token;
		public VclButton() { AutoSize = true; }
		public string Id => Name;
		public Token? Token { get { return _token; } set { _token = value; Text = value?.Text ?? ""; } }
		public string Role { get; set; }
		public new bool Focus() => base.Focus();
		public new event EventHandler<EventArgs<MouseEventData>> MouseDown;
		public new event EventHandler<EventArgs<MouseEventData>> MouseUp;
		protected override void OnMouseDown(MouseEventArgs e) { base.OnMouseDown(e); MouseDown?.Invoke(this, new EventArgs<MouseEventData>(new MouseEventData(e.Button, e.X, e.Y))); }
		protected override void OnMouseUp(MouseEventArgs e) { base.OnMouseUp(e); MouseUp?.Invoke(this, new EventArgs<MouseEventData>(new MouseEventData(e.Button, e.X, e.Y))); }
	}
}
