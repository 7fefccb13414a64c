// The view of the copy wizard's first page: the generic view whose transfer direction choice holds left to right and right to left.
using Evvonex.Gui.Presenters;

namespace Evvonex.Gui.Views.V01
{
	public class CopyLR1PageView : GenericView
	{
		public CopyLR1PageView(Presenter presenter) : base(presenter)
		{
			AddItems("socTransferDirection", "idLeftToRight", "idRightToLeft");
		}
	}
}
