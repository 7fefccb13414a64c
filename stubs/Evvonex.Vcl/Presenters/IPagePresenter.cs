// Stand-in for Evvonex.Gui.Presenters.IPagePresenter of the GUI framework: a presenter shown as a page of a state.
namespace Evvonex.Gui.Presenters
{
	public interface IPagePresenter : IPresenter
	{
	}
}
