// Part of the GUI framework stand-in (stands in for the framework's WinForms controls): a Label behind ILabel.
using System.Windows.Forms;
using Evvonex.Localization;
using Evvonex.Vcl.Common;

namespace Evvonex.Vcl.WinForms
{
	public class VclLabel : Label, ILabel
	{
		private Token? _token;
		public VclLabel() { AutoSize = true; MaximumSize = new System.Drawing.Size(600, 0); }
		public string Id => Name;
		public Token? Token { get { return _token; } set { _token = value; Text = value?.Text ?? ""; } }
	}
}
