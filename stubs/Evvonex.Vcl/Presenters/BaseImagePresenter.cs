// Stand-in for Evvonex.Gui.Presenters.BaseImagePresenter of the GUI framework: a presenter of the main window's picture of one side's instrument.
using Evvonex.Common;
using Evvonex.Gui.Views.V01.Types;

namespace Evvonex.Gui.Presenters
{
	public abstract class BaseImagePresenter : Presenter
	{
		/// <summary>The side whose instrument the presenter shows.</summary>
		public Side Side { get; set; }

		/// <summary>The view as the image view it is.</summary>
		protected new IImageView View => (IImageView)base.View;
	}
}
