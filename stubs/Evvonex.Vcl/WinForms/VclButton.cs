// Part of the GUI framework stand-in (stands in for the framework's WinForms controls): a Button behind ITrigger.
using System.Windows.Forms;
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
	}
}
