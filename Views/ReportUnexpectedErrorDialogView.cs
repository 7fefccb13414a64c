// The view of the unexpected-error report: the generic view whose choice of delivery holds the text file and the e-mail, in that order.
using Evvonex.Gui.Presenters;

namespace Evvonex.Gui.Views.V01
{
	public class ReportUnexpectedErrorDialogView : GenericView
	{
		public ReportUnexpectedErrorDialogView(Presenter presenter) : base(presenter)
		{
			AddItems("socEMailOrTextFile", "ERR_TEXT_FILE", "ERR_EMAIL");
		}
	}
}
