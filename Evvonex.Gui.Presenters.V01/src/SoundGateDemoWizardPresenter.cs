using Evvonex.Common;
using Evvonex.Gui.BLFacade.V01;
using Evvonex.Gui.BLFacade.V01.Data;
using Evvonex.Gui.Common;
using Evvonex.Gui.Views;

namespace Evvonex.Gui.Presenters.V01
{
    /// <summary>
    /// Wizard presenter that evaluates the state changes of a demonstration mode flow
    /// and configures the appropriate modal wizard dialog pages.
    /// </summary>
    public class SoundGateDemoWizardPresenter : BaseModalFlowControlStatePresenter
    {
        #region fields

        /// <summary>
        /// Reference copy of the flow controller instance. Usually, we get the
        /// same instance from the Slot, but it seems cleaner to keep our own
        /// reference than rely on the Slot to always return the same instance.
        /// </summary>
        private IFlowController _flowController;
        #endregion fields

        #region methods

        /// <summary>
        /// The flow controller comes from GetDisposableDemonstrationModeFlowController, so this
        /// presenter disposes it together with its other managed resources.
        /// </summary>
        protected override void DoDisposeManagedResources()
        {
            DisposeSafely(ref _flowController);

            base.DoDisposeManagedResources();
        }

        public override bool IsModalDialog(IViewContainer viewContainer)
        {
            // This flow always opens as a modal dialog, whatever the view container is.
            return true;
        }

        public override void Close()
        {
            Log.DebugFlow("Closing the SoundGateDemo flow...");

            base.Close();
        }

        protected override IFlowController GetFlowController(ISession session)
        {
            // No guarantee this function isn't called multiple times, properly
            // dispose off the old one if we have any.
            DisposeSafely(ref _flowController);

            return _flowController = session.Fitting.Slots.Audible.Data.GetDisposableDemonstrationModeFlowController();
        }

        protected override void MapButtons(bool activate)
        {
            // Only one button stays mapped: Cancel, relabelled Finish, fires the "next" transition
            // to end the demo.
            ButtonMap.Clear();
            MapButton(activate, CurrentPage.btnCancel, Tokens.BTN_FINISH, null, "next");
        }

        /// <summary>
        /// Gives chance to further configure the page presenter (e.g. set dynamic page name).
        /// </summary>
        protected override void DoConfigureFlowPagePresenter(string state, ref string pagePresenterId, ref string stateInfoPresenterId, ref string dynamicPageName)
        {
            // Every state uses the same dynamic page name; the page and state info ids are left
            // unchanged.
            dynamicPageName = "SoundGateDemo";
        }


        #endregion methods
    }
}
