// Stand-in for Evvonex.Gui.Presenters.BaseConnectionPresenter of the GUI framework: a presenter of the main window's connection area, whose view shows the connection.
using Evvonex.Gui.Views.V01.Types;

namespace Evvonex.Gui.Presenters
{
	public abstract class BaseConnectionPresenter : Presenter
	{
		/// <summary>The view as the connection view it is.</summary>
		protected new IConnectionView View => (IConnectionView)base.View;
	}
}
