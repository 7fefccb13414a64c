/*
 * Frame state presenter for the options pages, whose child pages do not share one undo stack. On
 * initialization it adds a local-controls page when the fitting has any control ids or a pairing.
 * It then adds an indicators page for each of the two indicator tokens that
 * OptionsIndicatorsPagePresenter reports visible, and activates the initial page.
 */
using Evvonex.Gui.Common;

namespace Evvonex.Gui.Presenters.V01
{
   /// <summary>
    /// OptionsStatePresenter
    /// </summary>
    public class OptionsStatePresenter : FrameStatePresenter
    {
        #region Properties
        public override bool AllChildrenUseSameUndoStack
        {
            get
            {
                return false;
            }
        }
        #endregion

        #region Internal Members

        /// <summary>
        /// When activate set the selected state back to INITIAL state
        /// </summary>
        protected override void OnActivate()
        {
            base.OnActivate();
            // A negative index means no page is selected; any selection already made is kept as it
            // is.
            if (SelectedIndex < 0)
            {
                SelectedIndex = 0;
            }
        }
        /// <summary>
        /// Register presenters for each of the panels in the navigation control
        /// </summary>
        protected override void DoInitialize()
        {
            base.DoInitialize();

            if (Session.Fitting.Controls.Data.IdList.Count > 0 || Session.Fitting.Controls.Pairing.Data.HasPairing)
            {
                AddPage<OptionsControlsPagePresenter>(Tokens.NAV_SUB_LOCAL_CONTROLS);
            }

			foreach (Localization.Token indicatorsToken in new[] { Tokens.NAV_SUB_INDICATORS, Tokens.NAV_SUB_VISUAL_INDICATORS })
            {
                if (OptionsIndicatorsPagePresenter.IsPageVisible(Session, indicatorsToken))
                {
                    AddPage<OptionsIndicatorsPagePresenter>(indicatorsToken);
                }
            }

            ActivateInitialPage();
        }

        #endregion
    }
}
