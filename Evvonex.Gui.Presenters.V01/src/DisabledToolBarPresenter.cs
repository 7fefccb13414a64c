using Evvonex.Gui.Views.V01.Types;

namespace Evvonex.Gui.Presenters.V01
{
    /// <summary>
    /// Toolbar for easyfit custom screens where selection of ambience and reset program is disabled
    /// </summary>
    public class DisabledToolBarPresenter : ToolBarPresenter
    {
        /// <summary>
        /// Do initialization.
        /// </summary>
        protected override void OnActivate()
        {
            // The toolbar is disabled after base activation, so activation cannot enable it again.
            base.OnActivate();
            ((IToolBarView)View).Enabled = false;
        }
    }
}
