namespace Evvonex.Gui.Presenters.V01
{
    /// <summary>
    /// Abstract base class is needed
    /// </summary>
    public class ToolBarPresenter : BaseToolBarPresenter
    {
        /// <summary>
        /// Send a signal to the main presenter that a view has been set
        /// If this has been called once, it will not call again
        /// </summary>
        protected override void DoInitializeAfterView()
        {
            // Signal view is active so main menu can be initialized after this view
            base.DoInitializeAfterView();

            // The command handlers are initialized only once the toolbar view exists, so they can
            // use it.
            var mainPresenter = MainPresenter;
            if (mainPresenter != null)
            {
                mainPresenter.InitializeCommandHandlersAfterView();
            }
        }
    }
}
