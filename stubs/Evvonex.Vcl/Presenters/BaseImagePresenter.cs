// Stand-in for Evvonex.Gui.Presenters.BaseImagePresenter of the GUI framework: a presenter of the main window's image area.
namespace Evvonex.Gui.Presenters
{
	public abstract class BaseImagePresenter : Presenter
	{
	}
}
