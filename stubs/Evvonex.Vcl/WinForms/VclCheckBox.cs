// Part of the GUI framework stand-in (stands in for the framework's WinForms controls): a CheckBox behind IBool.
using System;
using System.Windows.Forms;
using Evvonex.Localization;
using Evvonex.Vcl.Common;

namespace Evvonex.Vcl.WinForms
{
	public class VclCheckBox : CheckBox, IBool
	{
		private Token? _token;
		private bool _silent;
		public VclCheckBox() { AutoSize = true; CheckedChanged += (s, e) => { if (!_silent) SelectionChanged?.Invoke(this, EventArgs.Empty); }; }
		public string Id => Name;
		public Token? Token { get { return _token; } set { _token = value; Text = value?.Text ?? ""; } }
		public bool Selected { get { return Checked; } set { Checked = value; } }
		public bool SelectedInitial { set { _silent = true; try { Checked = value; } finally { _silent = false; } } }
		public event EventHandler SelectionChanged;
	}
}
