// The view of one side of the selection wizard's transfer pages: the generic view plus the side the presenter gives it; its
// headings over the choices (how to proceed, what to transfer) show their ids, as no string table ships.
using Evvonex.Common;
using Evvonex.Gui.Presenters;
using Evvonex.Localization;
using Evvonex.Vcl.Common;

namespace Evvonex.Gui.Views.V01
{
	public class TransferSelectionSideView : GenericView, ISideAware
	{
		public TransferSelectionSideView(Presenter presenter) : base(presenter)
		{
			foreach (string name in new[] { "lblHowToProceed", "lblWhatToTransfer" })
				if (FindControl(name) is ILabel heading) heading.Token = new Token(name);
		}
		public Side Side { get; set; }
	}
}
