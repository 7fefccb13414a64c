// Stand-in for Evvonex.Gui.Presenters.BaseConnectionPresenter of the GUI framework: a presenter of the main window's connection area.
namespace Evvonex.Gui.Presenters
{
	public abstract class BaseConnectionPresenter : Presenter
	{
	}
}
