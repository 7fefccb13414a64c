/*
 * Adds a feedback-risk readout to the per-side data-logging display. UpdateData first lets the
 * base class draw the category chart. It then hides the risk label, the progress bar and the
 * low/high captions, and shows the no-feedback notice. ShowFeedbackData reverses that only when
 * the period is VALID, the selected slot is available and the slot carries a feedback histogram,
 * so each redraw starts from the hidden state.
 */
namespace Evvonex.Gui.Presenters.V01 {
    using System;
    using Evvonex.Common;
    using Evvonex.Gui.BLFacade;
    using Evvonex.Gui.BLFacade.V01;
    using Evvonex.Gui.BLFacade.V01.Data;
    using Evvonex.Gui.Common;
    using Evvonex.Vcl.Common;

    public class DataLoggingFeedbackSidePresenter : DataLoggingSidePresenter {
        #region Public Fields (5) 

        public ILabel lblFeedbackRisk;
        public IProgress prgFeedbackRisk;
        public ILabel lblLow;
        public ILabel lblHigh;
        public ILabel lblNoFeedbackDataAvailable;

        #endregion Public Fields 

        #region Public Methods (1)

        public override void UpdateData() {
            base.UpdateData();
            // These are reset before ShowFeedbackData runs, so only a successful lookup turns them
            // back on and no risk value from an earlier slot or side stays visible.
            lblLow.Visible = false;
            lblHigh.Visible = false;
            lblFeedbackRisk.Visible = false;
            prgFeedbackRisk.Visible = false;
            lblNoFeedbackDataAvailable.Visible = true;
            ShowFeedbackData(WearingPeriod, (Sides)Side);
        }

        #endregion Public Methods 
        #region Private Methods (1)

        private void ShowFeedbackData(WearingPeriod wearingPeriod, Sides sides) {
            ILoggingPeriodSides periodSides = Session.Fitting.Logging[wearingPeriod][sides];
            ILoggingPeriodSidesData data = periodSides.Data;

            if (periodSides.Availability == LoggingAvailability.VALID) {
                if (SlotDataAvailable(wearingPeriod, sides)) {
                    if (data.SlotDatas[SelectedSlotIndex].FeedbackHistogram != null) {
                        ShowChartData(data.SlotDatas[SelectedSlotIndex].FeedbackHistogram);
                        // The bar never drops below 5: a likelihood of 2 is drawn as 5, while 40
                        // stays 40.
                        prgFeedbackRisk.Value = Math.Max(5, data.SlotDatas[SelectedSlotIndex].FeedbackLikelyhoodPercent);
                        prgFeedbackRisk.Visible = true;

                        lblLow.Visible = true;
                        lblHigh.Visible = true;
                        lblFeedbackRisk.Visible = true;
                        lblFeedbackRisk.Token = Tokens.LBL_DL_FEEDBACK_RISK;
                        lblNoFeedbackDataAvailable.Visible = false;
                    }
                }
            }
        }

        #endregion Private Methods 
    }
}
