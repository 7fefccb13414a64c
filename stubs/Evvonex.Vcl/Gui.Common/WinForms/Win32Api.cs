// Stand-in for Evvonex.Gui.Common.WinForms.Win32Api of the GUI framework: window functions, done through WinForms.
using System;
using System.Windows.Forms;

namespace Evvonex.Gui.Common.WinForms
{
	public static class Win32Api
	{
		public static bool SetWindowText(IntPtr handle, string text)
		{
			Control control = Control.FromHandle(handle);
			if (control == null) return false;
			control.Text = text;
			return true;
		}
	}
}
