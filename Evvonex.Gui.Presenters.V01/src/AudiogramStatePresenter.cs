/*
 * Holds three pages, the audiogram page at index 0 and two REM pages at 1 and 2, and commits their
 * pending changes when the user leaves the state or switches pages. The HasUncommittedChanges
 * getter caches which group has changes in two flags, and CommitChanges acts only on those flags,
 * so the property has to be read first. While the state is active, a page change is cancelled as
 * soon as one page fails to commit, and later pages are then not committed.
 */
using Evvonex.Gui.BLFacade.V01.Data;
using Evvonex.Gui.Common;
using Evvonex.Gui.Views;

namespace Evvonex.Gui.Presenters.V01
{
    public class AudiogramStatePresenter : PreFittingStatePresenter
    {
        /// <summary>
        /// Written only by the HasUncommittedChanges getter; covers page 0.
        /// </summary>
        private bool _hasUncommittedInsituChanges;
        /// <summary>
        /// Written only by the getter; true when either REM page has changes.
        /// </summary>
        private bool _hasUncommittedRemDataChanges;
        
        // - Since we need the functionality to save changes when deliberately leaving the current tab, we require a HasUncommittedChanges property and CommitChanges function
        public override bool HasUncommittedChanges
        {
            get
            {
                _hasUncommittedInsituChanges = PagePresenters[0] != null && PagePresenters[0].HasUncommittedChanges;

                _hasUncommittedRemDataChanges = false;
                if (PagePresenters[1] != null)
                {
                    _hasUncommittedRemDataChanges |= PagePresenters[1].HasUncommittedChanges;
                }
                if (PagePresenters[2] != null)
                {
                    _hasUncommittedRemDataChanges |= PagePresenters[2].HasUncommittedChanges;
                }

                return _hasUncommittedInsituChanges || _hasUncommittedRemDataChanges;
            }
        }
        
        /// <summary>
        /// Returns false when neither flag is set. For example, with only audiogram changes, the
        /// result is that page's commit result; if the audiogram commit fails, REM successes still
        /// give false.
        /// </summary>
        public override bool CommitChanges()
        {
            bool result = false;

            if (_hasUncommittedInsituChanges)
            {
                result = PagePresenters[0].CommitChanges();
            }

            if (_hasUncommittedRemDataChanges)
            {
                // Commits every REM page that has changes; the result is true only if all commits,
                // including the audiogram one, succeed.
                bool remResult = true;
                if (PagePresenters[1] != null && PagePresenters[1].HasUncommittedChanges)
                {
                     remResult = PagePresenters[1].CommitChanges() && remResult;
                }
                if (PagePresenters[2] != null && PagePresenters[2].HasUncommittedChanges)
                {
                     remResult = PagePresenters[2].CommitChanges() && remResult;
                }
                result = (_hasUncommittedInsituChanges ? result : true) && remResult;
            }

            return result;
        }

        protected override void DoInitialize()
        {
            base.DoInitialize();

            // This order fixes indexes 0, 1 and 2, which are used throughout.
            AddPage<AudiogramPagePresenter>(Tokens.NAV_AUDIOGRAM);
            AddPage<RemPagePresenter>(Tokens.NAV_SUB_RECD);
            AddPage<RemPagePresenter>(Tokens.NAV_SUB_REUG);

            ActivateInitialPage();
        }

        protected override void OnActivate()
        {
            base.OnActivate();

            PageChanging += AudiogramStatePresenter_PageChanging;
        }

        protected override void OnDeactivate()
        {
            PageChanging -= AudiogramStatePresenter_PageChanging;

            base.OnDeactivate();
        }

        private void AudiogramStatePresenter_PageChanging(object sender, PageChangingEventArgs e)
        {
            // Pages commit in index order, and each check after the first is skipped once e.Cancel
            // is set.
            if (PagePresenters[0] != null && PagePresenters[0].HasUncommittedChanges)
            {
                e.Cancel |= !PagePresenters[0].CommitChanges();
            }
            if (!e.Cancel && PagePresenters[1] != null && PagePresenters[1].HasUncommittedChanges)
            {
                e.Cancel |= !PagePresenters[1].CommitChanges();
            }
            if (!e.Cancel && PagePresenters[2] != null && PagePresenters[2].HasUncommittedChanges)
            {
                e.Cancel |= !PagePresenters[2].CommitChanges();
            }
        }
    }
}
