// Part of the GUI framework stand-in (stands in for the framework's WinForms controls): a TextBox behind IText.
using System;
using System.Windows.Forms;
using Evvonex.Vcl.Common;

namespace Evvonex.Vcl.WinForms
{
	public class VclTextBox : TextBox, IText
	{
		public VclTextBox() { Width = 200; TextChanged += (s, e) => ValueChanged?.Invoke(this, EventArgs.Empty); }
		public string Id => Name;
		public event EventHandler ValueChanged;
		public new bool Focus() => base.Focus();
		public override int MaxLength { get { return base.MaxLength; } set { base.MaxLength = value > 0 ? value : 32767; } }
	}
}
