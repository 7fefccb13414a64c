/*
 * Serves as the modal base for audiometry editor dialogs, wiring the Cancel, Save, Help and Print
 * buttons to one shared editor held in _audiometryEditor. Save commits the editor data and closes
 * the dialog only when the data reports it can be applied. Otherwise it shows a one-button warning
 * whose text each subclass supplies. Unsaved edits are dropped on Cancel and again whenever the
 * dialog deactivates. The click handlers dereference _audiometryEditor directly, so it must be set
 * before the user can press a button.
 */
using Evvonex.Common;
using Evvonex.Vcl.Common;
using Evvonex.Gui.BLFacade;
using Evvonex.Gui.BLFacade.V01;
using Evvonex.Gui.Common;
using Evvonex.Localization;
using Evvonex.Gui.Presenters;
using Evvonex.Gui.Views;
using Evvonex.Gui.Views.V01.Types;
using System;

namespace Evvonex.Gui.Presenters.V01
{
    public abstract class BaseAudiometryDialogPresenter
        : BaseModalDialogPresenter
    {
        public ITrigger btnStore;
        public ITrigger btnPrint;
        public ITrigger btnSave;
        public ITrigger btnHelp;

        public ISelectOne sel1CurveSelection;

        protected IBaseAudiometryEditor _audiometryEditor;
        protected AudiogramMeasurement _activeCurveType;

        /// <summary>
        /// Message token for the warning that Save shows when the editor data cannot be applied;
        /// each subclass picks its own text.
        /// </summary>
        protected abstract Token InvalidAudiogramToken { get; }

        public override bool IsModalDialog(IViewContainer viewContainer)
        {
            return true;
        }

        protected override void DoInitialize()
        {
            using (Log.GetIndenter("DoInitialize()"))
            {
                btnPrint.Enabled = true;
                
                // Each handler is removed before it is added, so a repeated DoInitialize leaves
                // exactly one subscription and one click runs each handler once.
                btnCancel.Click -= this.BtnCancel_Click;
                btnCancel.Click += this.BtnCancel_Click;
                btnSave.Click -= this.BtnSave_Click;
                btnSave.Click += this.BtnSave_Click;
                btnHelp.Click -= this.BtnHelp_Click;
                btnHelp.Click += this.BtnHelp_Click;
                btnPrint.Click -= this.BtnPrint_Click;
                btnPrint.Click += this.BtnPrint_Click;
            }
        }

        private void BtnCancel_Click(object sender, EventArgs e)
        {
            Log.DetailedFlow("InSituAudiometryDialogPresenter.BtnCancel_Click().");

            // Cancel only discards the editor's pending data; it does not close the dialog itself.
            this._audiometryEditor.Data.Cancel();
        }

        protected override void OnDeactivate()
        {
            base.OnDeactivate();
            // However the dialog closes (Cancel, OK, the close box), what was not saved is dropped
            // as Cancel drops it; after Save there is nothing left to drop.
            this._audiometryEditor?.Data.Cancel();
        }

        private void BtnHelp_Click(object sender, EventArgs e)
        {
            Context.ActionManager.GetCommand<SimpleCommand>(
                    Constants.Commands.OpenHelpTopic.ToString())
                .Execute();

        }

        private void BtnPrint_Click(object sender, EventArgs e)
        {
            // The report selection presenter is disposed when Show returns. The selection is
            // always preset to the in-situ audiogram report, whichever subclass is active.
            using (var selectModeDialogPresenter = PresenterProvider.CreateAndInitializePresenter<ReportSelectionDialogPresenter>(
                "ReportSelectionDialogPresenter", Context))
            {
                selectModeDialogPresenter.SetReportSelection(Tokens.RPT_INSITU_AUDIOGRAM);
                selectModeDialogPresenter.Show();
            }
        }

        private void BtnSave_Click(object sender, EventArgs e)
        {
            if (this._audiometryEditor.Data.CanApply)
            {
                // The order matters here: subclass cleanup in TearDown runs before Apply commits
                // the data, and the dialog closes only afterwards. When CanApply is false, nothing
                // is applied and the dialog stays open.
                TearDown();

                this._audiometryEditor.Data.Apply();

                this.Close();
            }
            else
            {
                using (var messageDialog = PresenterProvider.CreateAndInitializePresenter<MessageBoxDialogPresenter>(
                    "MessageBoxDialogPresenter", Context))
                {
                    messageDialog.View.Token = Tokens.DLT_WARNING;
                    messageDialog.Icon = MessageBoxIcon.Warning;
                    messageDialog.lblMessage.Token = InvalidAudiogramToken;

                    // Hiding OK and relabelling Cancel as OK leaves the warning with a single
                    // acknowledging button.
                    messageDialog.btnOK.Visible = false;
                    messageDialog.btnCancel.Token = Tokens.BTN_OK;

                    messageDialog.Show();
                }
            }
        }

        /// <summary>
        /// Hook that runs just before Apply on a successful Save; the base version does nothing.
        /// </summary>
        protected virtual void TearDown()
        {
        }
    }
}
