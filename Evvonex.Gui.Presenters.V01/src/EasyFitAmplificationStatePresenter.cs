/*
 * Shows a single EasyFit tuning page and selects it, with extra program buttons enabled and
 * program linking disabled.
 */
using Evvonex.Gui.Common;
using Evvonex.Common;

namespace Evvonex.Gui.Presenters.V01
{
    public class EasyFitAmplificationStatePresenter : FrameProgramsStatePresenter
    {
        protected override void DoInitialize()
        {
            base.DoInitialize();


            programs.AllowLinkButton = false;
            programs.AllowMoreButtons = true;

            AddPage<EasyFitTuningPagePresenter>(Tokens.NAV_AMPLIFICATION);
            InitializeAndSelectPage(0);
        }
    }
}
