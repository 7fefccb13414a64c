// Stand-in for Evvonex.Gui.Views.IDialogViewContainer of the GUI framework: a window that shows a view as a dialog.
using System;

namespace Evvonex.Gui.Views
{
	public interface IDialogViewContainer : IViewContainer
	{
		event EventHandler DialogClosed;
		void LockMinimumSize();
		void LocateAtMousePointer();
	}
}
