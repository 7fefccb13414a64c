/*
 * Adds the single save-and-quit page and initializes and selects it.
 */
using Evvonex.Gui.BLFacade.V01;
using Evvonex.Gui.Common;

namespace Evvonex.Gui.Presenters.V01
{
    public class EasyFitSaveAndQuitStatePresenter : FrameStatePresenter
    {
        protected override void DoInitialize()
        {
            base.DoInitialize();

            AddPage<EasyFitSaveAndQuitPagePresenter>(Tokens.NAV_SAVE_QUIT);
            InitializeAndSelectPage(0);
        }
    }
}
