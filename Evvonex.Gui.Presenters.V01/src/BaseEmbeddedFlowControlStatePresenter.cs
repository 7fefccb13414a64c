/*
 * Runs a flow controller inside a non-modal page. On activation it retrieves the controller,
 * registers its events and updates the current page's controls, in that order. Deactivation,
 * disposal and the controller closing all run the same cleanup, which unregisters the events and
 * disposes the controller and its page.
 */
using Evvonex.Gui.BLFacade.V01.Data;
using Evvonex.Localization;
using Evvonex.Gui.Views;

namespace Evvonex.Gui.Presenters.V01
{
    public abstract class BaseEmbeddedFlowControlStatePresenter : BaseFlowStatePresenter
    {
        protected override void DoInitialize()
        {
            base.DoInitialize();
        }

        protected override void OnActivate()
        {
            base.OnActivate();

            RetrieveFlowController();
            RegisterFlowControllerEvents();
            UpdateControlsOnCurrentPage();
        }

        protected override void OnDeactivate()
        {
            Cleanup();

            base.OnDeactivate();
        }

        protected override void DoDisposeManagedResources()
        {
            Cleanup();

            base.DoDisposeManagedResources();
        }

        /// <summary>
        /// Embedded flows are never shown as modal dialogs, whatever the container.
        /// </summary>
        public override bool IsModalDialog(IViewContainer viewContainer)
        {
            return false;
        }

        protected override void OnFlowControllerClosed(Token dialogResult)
        {
            Cleanup();
        }

        private void Cleanup()
        {
            UnregisterFlowControllerEvents();
            DisposeFlowControllerAndPage();
        }
    }
}
