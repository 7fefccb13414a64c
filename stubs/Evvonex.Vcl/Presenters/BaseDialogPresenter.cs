// Stand-in for Evvonex.Gui.Presenters.BaseDialogPresenter of the GUI framework: a presenter shown in a dialog window of its own, not modal.
namespace Evvonex.Gui.Presenters
{
	public abstract class BaseDialogPresenter : Presenter
	{
	}
}
