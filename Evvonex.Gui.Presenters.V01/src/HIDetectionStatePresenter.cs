using System;
using Evvonex.Gui.BLFacade.V01;
using Evvonex.Gui.BLFacade.V01.Data;
using Evvonex.Gui.Reports.V01;
using Evvonex.Gui.Common;
using Evvonex.Gui.Views;

namespace Evvonex.Gui.Presenters.V01
{
    /// <summary>
    /// Modal flow that detects the hearing instruments on one programming channel. The flow pages
    /// run on the detection session; the details action opens the transfer report of what was
    /// found.
    /// </summary>
    public class HIDetectionStatePresenter : BaseModalFlowControlStatePresenter
    {
        /// <summary>
        /// The channel to detect on; Undefined detects on the connection's active channel.
        /// </summary>
        public ProgrammingChannel ProgrammingChannel { get; set; } = ProgrammingChannel.Undefined;

        /// <summary>
        /// Shows the detection details; handed to the state info presenters of the pages.
        /// </summary>
        public Action<IPresenter> ShowPreviewAction
        {
            get { return ShowPreview; }
        }

        public override bool IsModalDialog(IViewContainer viewContainer)
        {
            return true;
        }

        protected override IFlowController GetFlowController(ISession session)
        {
            IDetectionData detection = ((IDetection)session.Detection).Data;

            // Without a started detection there is no flow, and the state cannot start.
            if (!detection.Start(ProgrammingChannel))
            {
                return null;
            }
            return detection.CreateFlowController();
        }

        protected override void DoConfigureFlowPagePresenter(string state, ref string pagePresenterId, ref string stateInfoPresenterId, ref string dynamicPageName)
        {
            pagePresenterId = "HIDetectionPagePresenter";
            stateInfoPresenterId = "HIDetectionStateInfoPresenter";
            dynamicPageName = "Detection";
        }

        protected override FlowControlPagePresenter DoCreateFlowPagePresenter(string state, Presenter owner)
        {
            var page = base.DoCreateFlowPagePresenter(state, owner);
            var detectionPage = page as HIDetectionPagePresenter;
            if (detectionPage != null)
            {
                detectionPage.Configure(Session.Detection);
            }
            return page;
        }

        private void ShowPreview(IPresenter owner)
        {
            Context.ShowWaitCursor(true);

            using (var transferReport = (ITransferReport)PresenterProvider.CreatePresenter<BasePresenter>("FittingReport", BasePresenter.MainPresenter))
            {
                using (new DataLayer(Context, Session))
                {
                    transferReport.Initialize(((IDetection)Session.Detection).Data.GetTransferResult(true));
                    transferReport.ShowFlowPreviewDialog();
                }
            }
        }
    }
}
