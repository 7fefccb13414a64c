// Stand-in for Evvonex.Gui.Presenters.IPresenter of the GUI framework: a presenter.
using System;
using Evvonex.Gui.Common;
using Evvonex.Gui.Views;

namespace Evvonex.Gui.Presenters
{
	public interface IPresenter : IDisposable
	{
		string Name { get; }
		SapphireContext Context { get; }
		IView View { get; }
	}
}
