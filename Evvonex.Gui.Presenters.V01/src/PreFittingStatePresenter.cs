using System;
using Evvonex.Gui.BLFacade.V01.Data;

namespace Evvonex.Gui.Presenters.V01
{
    /// <summary>
    /// Base of the pre-fitting states (personal data, audiogram, lifestyle, instrument type): a
    /// frame of pages whose state is recorded as visited when it is shown, and whose selected page
    /// decides about uncommitted changes.
    /// </summary>
    public abstract class PreFittingStatePresenter : FrameStatePresenter
    {
        protected PreFittingStatePresenter()
        {
        }

        protected PreFittingStatePresenter(bool showSubNavigation)
            : base(showSubNavigation)
        {
        }

        /// <inheritdoc />
        public override bool HasUncommittedChanges
        {
            get { return SelectedPagePresenter != null && SelectedPagePresenter.HasUncommittedChanges; }
        }

        /// <inheritdoc />
        public override bool CommitChanges()
        {
            return SelectedPagePresenter == null || SelectedPagePresenter.CommitChanges();
        }

        protected override void OnActivate()
        {
            base.OnActivate();

            if (!String.IsNullOrEmpty(StateId))
            {
                RuntimePreferences.RecordVisitedState(StateId);
            }
        }
    }
}
