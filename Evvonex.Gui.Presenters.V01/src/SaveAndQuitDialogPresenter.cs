/*
 * Save-and-quit dialog whose OK button is enabled only while Session.Data.CanStartSaveFlow holds.
 * The button is re-evaluated after initialization and on every session NodeChanged event, and the
 * subscription is removed again during disposal.
 */
using System;
using Evvonex.Gui.BLFacade.V01;
using Evvonex.Gui.Common;
using Evvonex.Gui.Presenters;
using Evvonex.Vcl;
using Evvonex.Vcl.Common;

namespace Evvonex.Gui.Presenters.V01
{
    public class SaveAndQuitDialogPresenter : BaseModalDialogPresenter
    {
        public SaveInfoPresenter saveInfo;

        protected override void DoInitialize()
        {
            base.DoInitialize();
            saveInfo = PresenterProvider.CreateAndInitializePresenter<SaveInfoPresenter>(this, "saveInfo");

            Session.NodeChanged += Session_NodeChanged;
            UpdateSaveTrigger();
        }

        protected override void DoDisposeManagedResources()
        {
            DisposeSafely(ref saveInfo);

            // Unsubscribing keeps the session from calling into this disposed dialog.
            Session.NodeChanged -= Session_NodeChanged;
            base.DoDisposeManagedResources();
        }

        private void Session_NodeChanged(object sender, EventArgs e)
        {
            UpdateSaveTrigger();
        }

        private void UpdateSaveTrigger()
        {
            btnOK.Enabled = Session.Data.CanStartSaveFlow;
        }
    }
}
