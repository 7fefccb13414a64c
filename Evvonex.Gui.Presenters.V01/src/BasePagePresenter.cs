/*
 * Base for V01 page presenters that adds a localized title and hooks for reporting and committing
 * pending edits.
 */
using Evvonex.Localization;
using Evvonex.Gui.BLFacade.V01;
using Evvonex.Gui.Views.V01;


namespace Evvonex.Gui.Presenters.V01
{
    public abstract class BasePagePresenter : BasePresenter
    {
        #region Properties

        /// <summary>
        /// Nullable, so the title is empty until it has been assigned.
        /// </summary>
        private Token? _title;

        public Token Title 
        {
            // Reading Title before it has been set throws InvalidOperationException.
            get { return _title.Value; }
            set { _title = value; }
        }

        /// <summary>
        /// By default a page reports that nothing is pending.
        /// </summary>
        public virtual bool HasUncommittedChanges { get { return false; } }

        /// <summary>
        /// By default there is nothing to save, so the commit reports success.
        /// </summary>
        public virtual bool CommitChanges()
        {
            return true;
        }

        #endregion
    }
}
