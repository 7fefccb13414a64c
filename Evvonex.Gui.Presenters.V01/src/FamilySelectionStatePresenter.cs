using Tokens = Evvonex.Gui.Common.Tokens;

namespace Evvonex.Gui.Presenters.V01
{
    /// <summary>
    /// The state of the family selection module: one page without tabs, on which the family is
    /// chosen or detected and the fitting module is started.
    /// </summary>
    public class FamilySelectionStatePresenter : FrameStatePresenter
    {
        private FamilySelectionPagePresenter _familySelectionPage;

        public FamilySelectionStatePresenter()
            : base(false)
        {
        }

        protected override void DoInitialize()
        {
            base.DoInitialize();

            _familySelectionPage = AddPage<FamilySelectionPagePresenter>(Tokens.DLT_SELECTION, true);
            _familySelectionPage.ParentStatePresenter = this;
            ActivatePage(0, true);
        }

        /// <summary>
        /// The one page may activate: without tabs no selected page is remembered for the state.
        /// </summary>
        protected override bool MayActivate(IPresenter presenter)
        {
            return presenter == _familySelectionPage || base.MayActivate(presenter);
        }
    }
}
