/*
 * Gives a modal or confirmation dialog the controller's lifecycle. Initialization retrieves the
 * controller, which can throw CannotStartException. Activation registers events and builds the
 * page, deactivation unregisters them, and disposal tears everything down.
 */
namespace Evvonex.Gui.Presenters.V01 {
    using Evvonex.Localization;

    /// <summary>
    ///     A state presenter that handles a FlowController. It can be
    ///     used for modal or confirmation dialogs.
    /// </summary>
    public abstract class BaseModalFlowControlStatePresenter : BaseFlowStatePresenter {

        #region BaseFlowStatePresenter Overrides

        protected override void DoInitialize() {
            base.DoInitialize();

            RetrieveFlowController();
        }

        protected override void OnActivate() {
            base.OnActivate();

            RegisterFlowControllerEvents();

            UpdateControlsOnCurrentPage();
        }

        protected override void OnDeactivate() {
            UnregisterFlowControllerEvents();

            base.OnDeactivate();
        }

        /// <inheritdoc />
        protected override void DoDisposeManagedResources() {
            DisposeFlowControllerAndPage();

            base.DoDisposeManagedResources();
        }

        #endregion

        #region Flow Controller Closed

        protected override void OnFlowControllerClosed(Token dialogResult) {
            // Sets the view's DialogResult to the OK or Cancel token before closing, so callers
            // can see how the flow ended.
            View.DialogResult = dialogResult;
            Close();
        }

        #endregion
    }
}
