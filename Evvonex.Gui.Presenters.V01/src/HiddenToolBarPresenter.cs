using Evvonex.Gui.Views.V01.Types;

namespace Evvonex.Gui.Presenters.V01
{
    /// <summary>
    /// ReadOnly Data - toolbar is not visible
    /// </summary>
    public class HiddenToolBarPresenter : BaseToolBarPresenter
    {
        /// <summary>
        /// Hide toolbar for hearing instrument fitting write protected.
        /// </summary>
        protected override void OnActivate()
        {
            // The toolbar is hidden after base activation, so activation cannot show it again.
            base.OnActivate();
            ((IToolBarView)View).Visible = false;
        }
    }
}
