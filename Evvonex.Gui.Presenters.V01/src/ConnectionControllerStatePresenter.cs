/*
 * Supplies the flow controller for the connection-failure flow, which is always shown modally. A
 * controller is created only when the connection data starts the failed flow; the previous one is
 * disposed first, and the last one is disposed with the presenter. Two flow states show the
 * ConnectionController page.
 */
using Evvonex.Gui.BLFacade.V01;
using Evvonex.Gui.BLFacade.V01.Data;
using Evvonex.Localization;

namespace Evvonex.Gui.Presenters.V01
{
    public class ConnectionControllerStatePresenter : BaseModalFlowControlStatePresenter
    {
        private IFlowController _flowController;

        protected override void DoDisposeManagedResources()
        {
            _flowController.DisposeSafely();
            base.DoDisposeManagedResources();
        }

        public override bool IsModalDialog(Views.IViewContainer viewContainer)
        {
            return true;
        }

        /// <summary>
        /// Returns null when the failed-connection flow is not started, keeping the controller held
        /// from before.
        /// </summary>
        protected override IFlowController GetFlowController(ISession session)
        {
            if (session.Connection.Data.StartConnectionFailedFlow())
            {
                _flowController.DisposeSafely();
                return _flowController = session.Connection.Data.GetDisposableConnectionFailedFlowController();
            }

            return null;
        }

        /// <summary>
        /// Any other state leaves the ref parameters unchanged.
        /// </summary>
        protected override void DoConfigureFlowPagePresenter(string state, ref string pagePresenterId, ref string stateInfoPresenterId, ref string dynamicPageName)
        {
            switch (state)
            {
                case "WritingToHIFailed":
                case "TryToReconnect":
                    dynamicPageName = "ConnectionController";
                    break;
            }
        }
    }
}
