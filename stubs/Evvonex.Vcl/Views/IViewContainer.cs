// Stand-in for Evvonex.Gui.Views.IViewContainer of the GUI framework: what shows a view: a dialog window or a place in another view.
namespace Evvonex.Gui.Views
{
	public interface IViewContainer
	{
		IView View { get; }
	}
}
