/*
 * Presenter for the end-session wizard. It always reports itself as a modal dialog and takes its
 * flow controller from the session's end-session flow data. It names every flow page "EndSession",
 * whatever the state. When buttons are activated, the base mapping runs first. The cancel button's
 * entries are then replaced with two mappings: the cancel token with command "abort", and the
 * abort token with command "skip".
 */
using Evvonex.Common;
using Evvonex.Gui.BLFacade.V01;
using Evvonex.Gui.BLFacade.V01.Data;
using Evvonex.Gui.Common;
using Evvonex.Gui.Views;
using Evvonex.Localization;
using Evvonex.Vcl.Common;
using Tokens = Evvonex.Gui.Common.Tokens;

namespace Evvonex.Gui.Presenters.V01
{
    public class EndSessionWizardPresenter : BaseModalFlowControlStatePresenter
    {
        #region Internal Members

        public override bool IsModalDialog(IViewContainer viewContainer)
        {
            return true;
        }
        public override void Close()
        {
            Log.DebugFlow("Closing the EndSession flow...");

            base.Close();
        }

        #endregion

        #region Protected members
        protected override IFlowController GetFlowController(ISession session)
        {
            return session.Data.EndSessionFlowController;
        }

        protected override void MapButtons(bool activate)
        {
            base.MapButtons(activate);
            if (activate)
            {
                // Anything the base mapping placed on the cancel button is dropped here, so only
                // the two mappings added below remain on it.
                ButtonMap[CurrentPage.btnCancel].Clear();

                //Cancel button
                MapButton(activate, CurrentPage.btnCancel, Tokens.BTN_CANCEL, Tokens.BTN_CANCEL, "abort");

                //Abort button
                MapButton(activate, CurrentPage.btnCancel, Tokens.BTN_ABORT, null, "skip");
            }
        }
        protected override void DoConfigureFlowPagePresenter(string state, ref string pagePresenterId, ref string stateInfoPresenterId, ref string dynamicPageName)
        {
            // The state and the two presenter ids arrive by ref but are left as passed in; only
            // the page name is set.
            dynamicPageName = "EndSession";
        }
        #endregion
    }
}
