// The view of one side of the selection wizard's transfer pages: the generic view plus the side the presenter gives it.
using Evvonex.Common;
using Evvonex.Gui.Presenters;

namespace Evvonex.Gui.Views.V01
{
	public class TransferSelectionSideView : GenericView, ISideAware
	{
		public TransferSelectionSideView(Presenter presenter) : base(presenter) { }
		public Side Side { get; set; }
	}
}
