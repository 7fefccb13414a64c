using Evvonex.Common;
using Evvonex.Gui.BLFacade.V01;
using Evvonex.Gui.BLFacade.V01.Data;
using Evvonex.Gui.Views;

namespace Evvonex.Gui.Presenters.V01
{
    /// <summary>
    /// Modal flow that measures the feedback path of the active program for the chosen sides: an
    /// information page before the measurement, a progress page while measuring, and the result.
    /// </summary>
    public class FeedbackMeasurementStatePresenter : BaseModalFlowControlStatePresenter
    {
        private Sides _sides = Sides.Both;

        /// <summary>
        /// The sides to measure; set before Initialize.
        /// </summary>
        public Sides Sides
        {
            set { _sides = value; }
        }

        public override bool IsModalDialog(IViewContainer viewContainer)
        {
            return true;
        }

        protected override IFlowController GetFlowController(ISession session)
        {
            return session.Fitting.Slots.Active.Feedback.Data.GetDisposableFlowController(_sides);
        }

        protected override void DoConfigureFlowPagePresenter(string state, ref string pagePresenterId, ref string stateInfoPresenterId, ref string dynamicPageName)
        {
            switch (state)
            {
                case "ID_FBM_ST_MEASUREINFO":
                case "ID_FBM_ST_ERROR":
                    pagePresenterId = "FeedbackMeasurement1PagePresenter";
                    break;
                case "ID_FBM_ST_MEASURE":
                    pagePresenterId = "FeedbackMeasurement2PagePresenter";
                    break;
                case "ID_FBM_ST_RESULT":
                    pagePresenterId = "FeedbackMeasurement3PagePresenter";
                    break;
            }
            dynamicPageName = "FeedbackMeasurement";
        }
    }
}
