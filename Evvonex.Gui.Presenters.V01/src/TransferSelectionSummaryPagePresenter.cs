/*
 * Implements the summary page of the transfer selection, which creates one summary side presenter
 * per side. It forwards which sides should show the hearing instrument transfer result to both
 * side presenters. Its Details button opens the transfer report built from the session selection's
 * transfer result.
 */
using Evvonex.Common;
using Evvonex.Gui.Reports.V01;
using Evvonex.Vcl.Common;


namespace Evvonex.Gui.Presenters.V01
{
    public class TransferSelectionSummaryPagePresenter
        : TransferSelectionPagePresenterBase
    {
        public ITrigger btnDetails;

        protected override void DoInitialize()
        {
            base.DoInitialize();

            btnDetails.Click += this.btnDetails_Click;
        }

        /// <summary>
        /// Each side presenter's name is "TransferSelectionSummary" followed by the side's string
        /// form.
        /// </summary>
        protected override TransferSelectionSidePresenterBase CreatePresenter(Side side)
        {
            return PresenterProvider.CreatePresenter<TransferSelectionSummarySidePresenter>(
                this,
                "TransferSelectionSummary" + side);
        }

        internal Sides SidesToShowHiTransferResult
        {
            set
            {
                // The cast relies on CreatePresenter having made every side presenter a
                // TransferSelectionSummarySidePresenter, and the same value goes to each side in
                // Sides.Both.
                foreach (var side in Sides.Both)
                {
                    (this.SidePresenters[side] as TransferSelectionSummarySidePresenter).SidesToShowHiTransferResult = value;
                }
            }
        }

        private void btnDetails_Click(object sender, System.EventArgs e)
        {
            Context.ShowWaitCursor(true);

            // This works like the copy wizard's Details button, except that the report is fed from
            // Session.Selection rather than from the fitting's transfer data.
            using (var transferReport = (ITransferReport)PresenterProvider.CreatePresenter<BasePresenter>("FittingReport", BasePresenter.MainPresenter))
            {
                using (new DataLayer(Context, Session))
                {
                    transferReport.Initialize(Session.Selection.Data.GetTransferResult(true));
                    transferReport.ShowFlowPreviewDialog();
                }
            }
        }
    }
}
