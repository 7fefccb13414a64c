/*
 * Pairing page on top of the flow control page: after base initialization it relabels the apply
 * button with the OK token, updates no controls and creates no flow state info child presenters.
 */
using Evvonex.Gui.BLFacade.V01;
using Evvonex.Gui.BLFacade.V01.Data;
using Evvonex.Gui.Common;
using Evvonex.Gui.Common.Dynamic;
using Evvonex.Localization;
using Evvonex.Vcl.Common.Dynamic;

namespace Evvonex.Gui.Presenters.V01
{
	public class BasePairingPagePresenter : FlowControlPagePresenter
	{
        protected override void DoInitialize()
        {
            base.DoInitialize();

            btnApply.Token = Tokens.BTN_OK;
        }

        protected internal override void UpdateControls()
        {
            // No controls that have to be updated here
        }

        /// <summary>
        /// Returning null means no child info presenter is ever stored for this page.
        /// </summary>
        protected override FlowStateInfoPresenter CreateFlowStateInfoPresenter(string mappingViewName)
        {
            // No child presenters in pairing
            return null;
        }
    }
}
