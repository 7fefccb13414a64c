// The view of one side's data-logging chart: the generic view plus the translation event the presenter listens to.
using System;
using Evvonex.Gui.Presenters;
using Evvonex.Localization;

namespace Evvonex.Gui.Views.V01
{
	public class DataLoggingSideView : GenericView, IViewTranslation
	{
		public DataLoggingSideView(Presenter presenter) : base(presenter) { }
		public event EventHandler ViewTranslation;
	}
}
