/*
 * Frame state presenter with one page, the save-and-quit pre-fitting page, which it adds after
 * base initialization before activating the initial page.
 */
using Tokens = Evvonex.Gui.Common.Tokens;

namespace Evvonex.Gui.Presenters.V01
{
    /// <summary>
    /// SaveAndQuitPrefittingStatePresenter
    /// </summary>
    public  class SaveAndQuitPrefittingStatePresenter : FrameStatePresenter
    {
        #region Internal members
        protected override void DoInitialize()
        {
            base.DoInitialize();

            AddPage<SaveAndQuitPrefittingPagePresenter>(Tokens.NAV_SAVE_QUIT);
            ActivateInitialPage();
        }

        #endregion
    }
}
