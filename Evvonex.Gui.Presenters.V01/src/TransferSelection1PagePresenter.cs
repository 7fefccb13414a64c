/*
 * Supplies the transfer-selection page base with TransferSelection1 side presenters, named by that
 * prefix plus the side.
 */
using Evvonex.Common;

namespace Evvonex.Gui.Presenters.V01
{
    public class TransferSelection1PagePresenter : TransferSelectionPagePresenterBase
    {
        protected override TransferSelectionSidePresenterBase CreatePresenter(Side side)
        {
            return PresenterProvider.CreatePresenter<TransferSelection1SidePresenter>(this, "TransferSelection1" + side);
        }
    }
}
