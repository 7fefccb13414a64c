// Stand-in for Evvonex.Gui.Common.WinForms.ModalWindowsStack of the GUI framework: the window handles of the GUI: the main window's.
using System;

namespace Evvonex.Gui.Common.WinForms
{
	public static class ModalWindowsStack
	{
		public static IntPtr MainWindowHandle
		{
			get
			{
				var window = Presenters.Presenter.MainPresenter?.MainWindow;
				return window != null && window.IsHandleCreated ? window.Handle : IntPtr.Zero;
			}
		}
	}
}
