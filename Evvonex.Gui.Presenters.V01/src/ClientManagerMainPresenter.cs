/*
 * Main presenter that, after the base initialization, discards any existing session, and hands the
 * base class client manager command handlers.
 */
using Evvonex.Gui.BLFacade;
using Evvonex.Gui.BLFacade.V01.Data;

namespace Evvonex.Gui.Presenters.V01
{
// ReSharper disable once InconsistentNaming
    public class ClientManagerMainPresenter : MainPresenter
    {
        protected override void DoInitialize()
        {
            base.DoInitialize();

            DiscardSession();
        }

        protected override BaseCommandHandlers CreateCommandHandlersInstance()
        {
            return new ClientManagerCommandHandlers(this);
        }
    }
}
