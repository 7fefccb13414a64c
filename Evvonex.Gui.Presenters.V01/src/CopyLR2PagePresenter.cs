/*
 * Implements the result page of the copy wizard: it shows whether the settings transfer succeeded
 * and opens the transfer report when Details is clicked.
 */
using Evvonex.Gui.Common;
using Evvonex.Gui.Reports.V01;
using Evvonex.Localization;
using Evvonex.Vcl.Common;


namespace Evvonex.Gui.Presenters.V01
{
    public class CopyLR2PagePresenter
        : BasePagePresenter, IWizardPagePresenter
    {
        public ITrigger btnDetails;

        public ILabel lblSettingsTransferred;

        protected override void DoInitialize()
        {
            base.DoInitialize();

            btnDetails.Token = Tokens.BTN_DETAILS;
            btnDetails.Click += btnDetails_Click;
        }

        protected override void OnActivate()
        {
            base.OnActivate();

            // The label is chosen again on every activation, so it reflects the latest value of
            // WasTransferSuccessful.
            lblSettingsTransferred.Token = Session.Fitting.Transfer.Data.WasTransferSuccessful ?
                Tokens.LBL_SEL_INFO_TRANSFER_SUCCESS : Tokens.LBL_SEL_INFO_TRANSFER_FAILED;
        }

        public event System.EventHandler ContentChanged;

        private void btnDetails_Click(object sender, System.EventArgs e)
        {
            Context.ShowWaitCursor(true);

            // The report presenter is created under the main presenter and cast to
            // ITransferReport. Initialize and the preview both run inside a DataLayer scope, and
            // the scope and the report are disposed afterwards in that order.
            using (var transferReport = (ITransferReport)PresenterProvider.CreatePresenter<BasePresenter>("FittingReport", BasePresenter.MainPresenter))
            {
                using (new DataLayer(Context, Session))
                {
                    transferReport.Initialize(Session.Fitting.Transfer.Data.Result);
                    transferReport.ShowFlowPreviewDialog();
                }
            }
        }
    }
}
