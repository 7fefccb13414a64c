/*
 * Runs a modal, multi-page wizard whose pages are registered with AddPage and whose presenters are
 * only created when first shown. Three lists share one index per page: the page type, its title
 * token and its presenter, which stays null until the page is shown. StartWizard, Next and Back
 * all change CurrentPageIndex, whose setter builds or reactivates the page, sets the title and
 * Back/Next state, and hides the other pages, and then call the UpdateWizardButtons hook. Pages
 * must be added before StartWizard, and DoInitialize wires the four buttons to these moves.
 */
using Evvonex.Gui.Views;
using System;
using System.Collections.Generic;
using Evvonex.Vcl.Common;
using Evvonex.Localization;
using Evvonex.Gui.Presenters;


namespace Evvonex.Gui.Presenters.V01
{
    /// <summary>
    /// Wizard Presenter
    /// </summary>
    public abstract class WizardPresenter : BaseStatePresenter
    {
        #region Properties
        /// <summary>
        /// Back and Next are enabled or disabled by the CurrentPageIndex setter on every page
        /// change.
        /// </summary>
        public ITrigger btnNext;
        public ITrigger btnBack;
        public ITrigger btnAccept;
        public ITrigger btnCancel;

        public int CurrentPageIndex
        {
            get
            {
                return _currentPageIndex;
            }
            set
            {
                // The using block releases the lock even if creating, initializing or activating a
                // page throws.
                using (new LayoutLock(this))
                {
                    // Out-of-range values are ignored, so Back on page 0 and Next on the last page
                    // do nothing.
                    if (value >= 0 && value < _presenters.Count)
                    {
                        ((VclContext)Context).ShowWaitCursor(true);

                        _currentPageIndex = value;
                        BasePresenter presenter = _presenters[_currentPageIndex];

                        // Pages are created on first visit only; later visits reactivate the
                        // cached presenter.
                        if (presenter == null)
                        {
                            presenter = DoCreatePagePresenter(_currentPageIndex);
                            presenter.Initialize();
                            // The cast throws if a page presenter does not implement
                            // IWizardPagePresenter.
                            IWizardPagePresenter wizardpPresenter = (IWizardPagePresenter)presenter;
                            // The handler is added only when the page is created, so revisiting a
                            // page does not subscribe it again.
                            wizardpPresenter.ContentChanged += UpdateWizardButtons;
                            // Storing the presenter replaces the null placeholder, which sends
                            // later visits to this page through the reactivate branch.
                            _presenters[_currentPageIndex] = presenter;
                        }
                        else
                        {
                            PresenterProvider.ShowPresenter(presenter, this, "CurrentPage");
                            presenter.Activate();
                        }

                        // The title comes from the token given to AddPage, passed through the
                        // overridable GetPageTitle.
                        View.Text = GetPageTitle(_presenterTokens[_currentPageIndex]);
                        presenter.Show();
                        // With 3 pages, index 0 gives Back off and Next on, and index 2 gives Back
                        // on and Next off.
                        btnBack.Enabled = _currentPageIndex > 0;
                        btnNext.Enabled = _currentPageIndex < _presenters.Count - 1;
                        
                        // Every other created page is hidden, so only the current one stays
                        // visible.
                        for (int i = 0; i < _presenters.Count; i++)
                        {
                            if (i != _currentPageIndex)
                            {
                                presenter = _presenters[i];
                                if (presenter != null)
                                {
                                    presenter.Hide();
                                }
                            }
                        }
                    }
                }
            }
        }

        public BasePresenter CurrentPagePresenter
        {
            get
            {
                // Before StartWizard runs, CurrentPageIndex is -1 and indexing the list throws.
                return _presenters[CurrentPageIndex];
            }
        }
        #endregion

        #region Public Members

        public override bool IsModalDialog(IViewContainer viewContainer)
        {
            return true;
        }
        #endregion

        #region Protected Members

        protected override void DoInitialize()
        {
            base.DoInitialize();

            btnAccept.Click += BtnAccept_Click;
            btnNext.Click += BtnNext_Click;
            btnBack.Click += BtnBack_Click;
            btnCancel.Click += BtnCancel_Click;
        }

        protected override void DoDisposeManagedResources()
        {
            // Only pages that have been shown hold presenters, so the null placeholders are
            // skipped.
            foreach (var presenter in _presenters)
            {
                if (presenter != null)
                {
                    presenter.Dispose();
                }
            }

            _presenterDefinition.Clear();
            _presenters.Clear();
            _presenterTokens.Clear();

            base.DoDisposeManagedResources();
        }

        protected void AddPage<T>(Token token) where T : BasePresenter
        {
            InternalAddPage(typeof(T), token);
        }

        protected virtual BasePresenter DoCreatePagePresenter(int page)
        {
            // This uses _currentPageIndex, not the page argument; the setter assigns the index
            // before calling this method.
            return PresenterProvider.CreatePresenter<BasePresenter>(_presenterDefinition[_currentPageIndex], this, "CurrentPage");
        }

        /// <summary>
        /// This empty hook runs after each page move and on each created page's ContentChanged;
        /// after a move the sender is this wizard.
        /// </summary>
        protected virtual void UpdateWizardButtons(object sender, EventArgs e)
        {
        }
        /// <summary>
        /// At least one page must be added first; with no pages, index 0 is out of range, the
        /// setter does nothing and the index stays -1.
        /// </summary>
        protected void StartWizard()
        {
            CurrentPageIndex = 0;
            UpdateWizardButtons(this, EventArgs.Empty);
        }
        /// <summary>
        /// UpdateWizardButtons runs even when the new index is out of range and the page did not
        /// change.
        /// </summary>
        protected virtual void Next()
        {
            CurrentPageIndex = CurrentPageIndex + 1;
            UpdateWizardButtons(this, EventArgs.Empty);
        }

        protected virtual void Back()
        {
            CurrentPageIndex = CurrentPageIndex - 1;
            UpdateWizardButtons(this, EventArgs.Empty);
        }

        protected bool IsOnLastPage
        {
            // Before StartWizard with no pages this is true, because both the index and Count - 1
            // are -1.
            get
            {
                return _currentPageIndex == _presenters.Count - 1;
            }
        }
        #endregion

        #region Private Members

        private void InternalAddPage(Type type, Token token)
        {
            // A wizard cannot add itself as one of its own pages; such a call is ignored.
            if (type != GetType())
            {
                _presenterDefinition.Add(type);
                _presenterTokens.Add(token);
                // The null placeholder keeps all three lists index-aligned until the page is
                // created.
                _presenters.Add(null);
            }
        }

        /// <summary>
        /// By default the title is the token's text; subclasses can override this to build a
        /// different title.
        /// </summary>
        protected virtual string GetPageTitle(Token token)
        {
            return token.Text;
        }

        #region Event Handlers

        private void BtnAccept_Click(object sender, EventArgs e)
        {
           
        }

        private void BtnCancel_Click(object sender, EventArgs e)
        {
            // Cancel is handed to the base TriggerClicked with the trigger itself, and the current
            // page is left as it is.
            TriggerClicked(btnCancel);
        }

        private void BtnNext_Click(object sender, EventArgs e)
        {
            Next();
        }

        private void BtnBack_Click(object sender, EventArgs e)
        {
            Back();
        }

        #endregion
        #endregion

        #region Fields
        
        /// <summary>
        /// The value -1 means no page has been shown yet; the setter moves it into the range 0 to
        /// Count - 1.
        /// </summary>
        private int _currentPageIndex = -1;
        private readonly List<Type> _presenterDefinition = new List<Type>();
        private readonly List<BasePresenter> _presenters = new List<BasePresenter>();
        private readonly List<Token> _presenterTokens = new List<Token>();
        #endregion
    }
}
