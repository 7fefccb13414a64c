namespace Evvonex.Gui.Presenters.V01 {
    using System;
    using System.Collections.Generic;
    using System.Threading;
    using Evvonex.Common;
    using Evvonex.Gui.Common;
    using Evvonex.Gui.BLFacade.V01;
    using Evvonex.Gui.BLFacade.V01.Data;
    using Evvonex.Gui.Presenters;
    using Evvonex.Gui.Views;
    using Evvonex.Gui.Views.V01.Types;
    using Evvonex.Localization;
    using Evvonex.Vcl.Common;

    /// <summary>
    ///     A presenter for states that show new content in a part of the screen, such as a tab control.
    /// </summary>
    public abstract class FrameStatePresenter : BaseStatePresenter {
        #region Fields

        private EventHandler<PageChangingEventArgs> _pageChanging;
        private EventHandler<PageChangedEventArgs> _pageChanged;
        private SubNavigationPresenter _subNavigation;
        
        /// <summary>
        /// The three page lists run in parallel: one entry per page at the same index in each, so
        /// every add and remove must touch all three.
        /// </summary>
        private readonly List<Type> _presenterDefinition = new List<Type>();
        /// <summary>
        /// An entry stays null until its page presenter is created on demand, and goes back to null
        /// when the page is uninitialized.
        /// </summary>
        private readonly List<BasePagePresenter> _pagePresenters = new List<BasePagePresenter>();
        /// <summary>
        /// Kept so a page title can be set on a lazily created presenter and so the matching tab
        /// can be found again on removal.
        /// </summary>
        private readonly List<Token> _pageTitles = new List<Token>();
        private readonly bool _showSubNavigation;

        #endregion

        /// <summary>
        ///     Initializes a new instance of the State class.
        /// </summary>
        protected FrameStatePresenter() {
            _showSubNavigation = true;
        }

        /// <summary>
        ///     Initializes a new instance of the State class.
        /// </summary>
        /// <param name="showSubNavigation">
        ///     Whether the sub-navigation tab-control is shown.
        /// </param>
        protected FrameStatePresenter(bool showSubNavigation) {
            _showSubNavigation = showSubNavigation;
        }

        #region Properties

        /// <summary>
        ///     Gets whether the sub-navigation tab-control is shown.
        /// </summary>
        public bool ShowSubNavigation {
            get { return _showSubNavigation; }
        }
        
        /// <summary>
        ///     Gets or sets the sub-navigation.
        /// </summary>
        public virtual SubNavigationPresenter SubNavigation {
            get { return _subNavigation; }
            set { _subNavigation = value; }
        }

        /// <summary>
        ///     Gets or sets the index of the selected page.
        /// </summary>
        public int SelectedIndex {
            get {
                // With a state id the remembered tab wins over the live control, so the index
                // survives between sessions of the same state.
                if (!String.IsNullOrEmpty(StateId))
                    return Session.Preferences.Data.LastTab[StateId];
                return _subNavigation != null ? _subNavigation.SelectedIndex : -1;
            }

            set {
                if (_subNavigation != null) {
                    if (!String.IsNullOrEmpty(StateId)) {
                        // The preference is only written while a sub-navigation exists; without
                        // one the setter changes nothing.
                        Session.Preferences.Data.LastTab[StateId] = value;
                    }
                    _subNavigation.SelectedIndex = value;
                }
            }
        }

        /// <summary>
        ///     Gets the presenter of the currently selected page.
        /// </summary>
        public BasePagePresenter SelectedPagePresenter {
            get {
                if (SelectedIndex < 0 || SelectedIndex >= PagePresenters.Count)
                    return null;
                return PagePresenters[SelectedIndex];
            }
        }

        /// <inheritdoc />
        public override Boolean CanClose {
            get {
                if (!base.CanClose)
                    return false;

                // An out-of-range index or an uncreated page never blocks closing; only a created,
                // selected page can veto it.
                return SelectedIndex < 0 || SelectedIndex >= PagePresenters.Count || PagePresenters[SelectedIndex] == null || PagePresenters[SelectedIndex].CanClose;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        ///     Adds the given page.
        /// </summary>
        /// <param name="textToken">`
        ///     The text for the page/tab.
        /// </param>
        protected TPagePresenter AddPage<TPagePresenter>(Token textToken) where TPagePresenter : BasePagePresenter {
            return AddPage<TPagePresenter>(textToken, null);
        }

        /// <summary>
        ///     Adds the given page.
        /// </summary>
        /// <param name="textToken">`
        ///     The token for the page/tab.
        /// </param>
        protected TPagePresenter AddPage<TPagePresenter>(Token textToken, bool createPresenter) where TPagePresenter : BasePagePresenter {
            return AddPage<TPagePresenter>(textToken, null, createPresenter);
        }

        /// <summary>
        ///     Adds the given page.
        /// </summary>
        /// <param name="textToken">`
        ///     The token for the page/tab.
        /// </param>
        /// <param name="toolTipToken">
        ///     The token for the tool tip of page/tab.
        /// </param>
        protected TPagePresenter AddPage<TPagePresenter>(Token textToken, Token? toolTipToken) where TPagePresenter : BasePagePresenter {
            return AddPage<TPagePresenter>(textToken, toolTipToken, false);
        }

        /// <summary>
        ///     Adds the given page.
        /// </summary>
        /// <param name="textToken">`
        ///     The token for the page/tab.
        /// </param>
        /// <param name="toolTipToken">
        ///     The token for the tool tip of page/tab.
        /// </param>
        protected TPagePresenter AddPage<TPagePresenter>(Token textToken, Token? toolTipToken, bool createPresenter) where TPagePresenter : BasePagePresenter {
            // The double cast lets the non-generic result be returned as the generic type; it is
            // null when no presenter was created yet.
            return (TPagePresenter) (object) InternalAddPage(typeof(TPagePresenter), textToken, toolTipToken, createPresenter);
        }

        /// <summary>
        ///     Removes the currently selected page.
        /// </summary>
        protected void RemovePage() {
            RemovePage(SelectedIndex);
        }

        /// <summary>
        ///     Removes the page at the specified <paramref name="index"/>.
        /// </summary>
        /// <param name="index">
        ///     The index of the page to remove.
        /// </param>
        protected void RemovePage(Int32 index) {
            using (var logIndent = Log.GetIndenter("{0}.RemovePage({1})", GetType().Name, index)) {
                if (index < 0 || index >= PagePresenters.Count)
                    return;

                var pagePresenter = PagePresenters[index];
                // The tab must be removed while the title at this index is still in the list,
                // before the lists are shrunk below.
                if (SubNavigation != null)
                    SubNavigation.RemovePage(_pageTitles[index]);
                if (pagePresenter != null) {
                    IFrame viewFrame = View as IFrame;
                    if (viewFrame != null && pagePresenter.View != null) {
                        viewFrame.RemoveChild(pagePresenter.View);
                    }

                    pagePresenter.Dispose();
                }

                // Removing shifts later pages down by one, so any stored selected index above this
                // one now points one page further on.
                _pagePresenters.RemoveAt(index);
                _presenterDefinition.RemoveAt(index);
                _pageTitles.RemoveAt(index);
            }
        }

        /// <summary>
        ///     Uninitializes the page at the specified <paramref name="index"/>.
        /// </summary>
        /// <param name="index">
        ///     The index of the page to unintialize.
        /// </param>
        protected void UnintializePage(Int32 index) {
            using (var logIndent = Log.GetIndenter("{0}.UnintializePage({1})", GetType().Name, index)) {
                if (index < 0 || index >= PagePresenters.Count)
                    return;

                var pagePresenter = PagePresenters[index];
                if (pagePresenter != null) {
                    IFrame viewFrame = View as IFrame;
                    if (viewFrame != null && pagePresenter.View != null) {
                        viewFrame.RemoveChild(pagePresenter.View);
                    }

                    pagePresenter.Dispose();
                    // The slot is kept but emptied, so indexes stay valid and the page is rebuilt
                    // by InitializePage when next needed.
                    PagePresenters[index] = null;
                }
            }
        }

        /// <summary>
        ///     Is called when the selected page is beeing changed.
        /// </summary>
        public event EventHandler<PageChangingEventArgs> PageChanging {
            add {
                EventHandler<PageChangingEventArgs> handler;
                EventHandler<PageChangingEventArgs> localHandler = _pageChanging;
                // Lock-free add: the combined delegate is only stored if the field still holds the
                // value it was built from, otherwise it retries.
                do {
                    handler = localHandler;
                    EventHandler<PageChangingEventArgs> newHandler = (EventHandler<PageChangingEventArgs>) Delegate.Combine(handler, value);
                    localHandler = Interlocked.CompareExchange(ref _pageChanging, newHandler, handler);
                } while (localHandler != handler);
            }

            remove {
                EventHandler<PageChangingEventArgs> handler;
                EventHandler<PageChangingEventArgs> localHandler = _pageChanging;
                do {
                    handler = localHandler;
                    EventHandler<PageChangingEventArgs> newHandler = (EventHandler<PageChangingEventArgs>) Delegate.Remove(handler, value);
                    localHandler = Interlocked.CompareExchange(ref _pageChanging, newHandler, handler);
                } while (localHandler != handler);
            }
        }

        /// <summary>
        ///     Raises the <see cref="PageChanging" /> event.
        /// </summary>
        /// <param name="e">
        ///     A <see cref="PageChangingEventArgs" /> that contains the event data.
        /// </param>
        protected void OnPageChanging(PageChangingEventArgs e) {
            // The field is read twice here, so a handler removed on another thread in between can
            // leave a null to invoke.
            if (_pageChanging != null)
                _pageChanging(this, e);
        }

        /// <summary>
        ///     Is called when the selected page changed.
        /// </summary>
        public event EventHandler<PageChangedEventArgs> PageChanged {
            add {
                EventHandler<PageChangedEventArgs> handler;
                EventHandler<PageChangedEventArgs> localHandler = _pageChanged;
                do {
                    handler = localHandler;
                    EventHandler<PageChangedEventArgs> newHandler = (EventHandler<PageChangedEventArgs>) Delegate.Combine(handler, value);
                    localHandler = Interlocked.CompareExchange(ref _pageChanged, newHandler, handler);
                } while (localHandler != handler);
            }

            remove {
                EventHandler<PageChangedEventArgs> handler;
                EventHandler<PageChangedEventArgs> localHandler = _pageChanged;
                do {
                    handler = localHandler;
                    EventHandler<PageChangedEventArgs> newHandler = (EventHandler<PageChangedEventArgs>) Delegate.Remove(handler, value);
                    localHandler = Interlocked.CompareExchange(ref _pageChanged, newHandler, handler);
                } while (localHandler != handler);
            }
        }

        /// <summary>
        ///     Raises the <see cref="PageChanged" /> event.
        /// </summary>
        /// <param name="e">
        ///     A <see cref="PageChangedEventArgs" /> that contains the event data.
        /// </param>
        protected void OnPageChanged(PageChangedEventArgs e) {
            if (_pageChanged != null)
                _pageChanged(this, e);
        }

        #endregion

        #region BasePresenter Overrides

        protected override void DoInitialize() {
            base.DoInitialize();

            InitializeSubNavigation();
        }

        /// <inheritdoc />
        protected override void DoDisposeManagedResources() {
            // Unhooked first so disposing pages below cannot raise a selection change back into
            // this presenter.
            if (_subNavigation != null) {
                _subNavigation.SelectedIndexChanged -= SubNavigation_SelectedIndexChanged;
            }

            foreach (var pagePresenter in _pagePresenters) {
                if (pagePresenter != null)
                    pagePresenter.Dispose();
            }

            DisposeSafely(ref _subNavigation);

            base.DoDisposeManagedResources();
        }

        /// <inheritdoc />
        protected override void OnActivate() {
            base.OnActivate();

            ActivatePage(SelectedIndex);
        }

        /// <inheritdoc />
        protected override Boolean MayActivate(IPresenter presenter) {
            // Only the selected page presenter may activate; any other page of this frame is
            // refused, all other presenters fall to the base rule.
            for (int i = PagePresenters.Count - 1; i >= 0; i--) {
                if (presenter == PagePresenters[i])
                    return i == SelectedIndex;
            }

            return base.MayActivate(presenter);
        }

        #endregion

        #region Methods

        protected virtual void InitializeAndSelectPage(int index) {
            using (var logIndent = Log.GetIndenter("{0}.InitializeAndSelectPage({1})", GetType().Name, index)) {
                InitializePage(index);
                // Set without raising the selection event, so the tab moves without calling
                // ActivatePage again.
                SelectedIndexInitial = index;
            }
        }
        
        protected virtual void InitializePage(int index) {
            using (var logIndent = Log.GetIndenter("{0}.InitializePage({1})", GetType().Name, index)) {
                if (index < 0 || index >= PagePresenters.Count)
                    return;

                BasePresenter pagePresenter = PagePresenters[index];
                if (pagePresenter == null) {
                    pagePresenter = CreatePagePresenter(index);
                    // A page registered with no presenter type has no presenter to create here;
                    // the caller must supply it.
                    if (pagePresenter == null)
                        return; // is case of anonymous presenter instances
                    pagePresenter.Initialize();

                }
                else if (!pagePresenter.IsInitialized) {
                    pagePresenter.Initialize();
                }
            }
        }

        /// <summary>
        ///     Actives page by page presenter type.
        /// </summary>
        protected void ActivatePage(Type pagePresenterType) {
            // Falls back to page 0 when the type is not found; with duplicates the last matching
            // page wins.
            Int32 index = 0;
            for (int i = 0; i < _presenterDefinition.Count; i++) {
                if (_presenterDefinition[i] == pagePresenterType)
                    index = i;
            }

            ActivatePage(index, true);
        }

        /// <summary>
        ///     Activates the initial page.
        /// </summary>
        /// <remarks>
        ///     Will activate the last selected page, so it can be called after <see cref="ActivatePage(int)"/>
        ///     has been called in the constructor.
        /// </remarks>
        protected virtual void ActivateInitialPage() {
            if (SelectedIndex >= 0) {
                ActivatePage(SelectedIndex, true);
            }
            else {
                ActivatePage(0, true);
            }
        }

        /// <summary>
        ///     Activates the tab on the specified <paramref name="index"/>.
        /// </summary>
        /// <param name="index">
        ///     The index of the tab to activate.
        /// </param>
        protected void ActivatePage(int index) {
            ActivatePage(index, false);
        }

        /// <summary>
        ///     Activates the page.
        /// </summary>
        /// <param name="index">
        ///     The index of the page to activate.
        /// </param>
        /// <param name="forceActivation">
        ///     Whether the page is activated even if it is already selected.
        /// </param>
        protected virtual void ActivatePage(int index, Boolean forceActivation) {
            using (var logIndent = Log.GetIndenter("{0}.ActivatePage({1})", GetType().Name, index)) {
                // Out-of-range indexes are ignored. An already selected, created page is only
                // re-activated when forced.
                if ((index < 0 || index >= PagePresenters.Count) || (SelectedIndex == index && PagePresenters[index] != null && !forceActivation)) {
                    Log.DebugFlow("{0}.ActivatePage({1}) - IGNORED, page already active", GetType().Name, index);
                    return;
                }

                using (new LayoutLock(this)) {
                    BasePagePresenter oldPagePresenter = SelectedPagePresenter;

                    // Selecting before the changing event lets handlers see the new tab; a cancel
                    // below restores the old one.
                    InitializeAndSelectPage(index);

                    // create and initialize the new selected page
                    BasePagePresenter newPagePresenter = PagePresenters[index];
                    PageChangingEventArgs pageChanging = new PageChangingEventArgs(this, newPagePresenter, oldPagePresenter, SubNavigation == null ? -1 : SubNavigation.SelectedIndex);
                    OnPageChanging(pageChanging);
                    if (pageChanging.Cancel || newPagePresenter == null) {
                        if (!IsDisposed) {
                            if (newPagePresenter == null) {
                                SelectedIndexInitial = index;
                            }
                            else {
                                // On cancel the tab goes back to the old page; IndexOf gives -1
                                // when there was no old page.
                                SelectedIndexInitial = PagePresenters.IndexOf(oldPagePresenter);
                            }
                        }
                        return;
                    }

                    PresenterProvider.ShowPresenter(newPagePresenter, this, "CurrentPage");
                    newPagePresenter.Show();

                    // hide all other pages
                    for (int i = 0; i < PagePresenters.Count; i++) {
                        if (i != index) {
                            var presenter = PagePresenters[i];
                            if (presenter != null) {
                                presenter.Hide();
                            }
                        }
                    }

                    SelectedIndexInitial = index;

                    OnPageChanged(new PageChangedEventArgs(newPagePresenter, oldPagePresenter));
                }
            }
        }

        /// <summary>
        ///     Creates the <see cref="BasePagePresenter" /> for the specified page <paramref name="index" />.
        /// </summary>
        /// <param name="index">
        ///     The index of the page which the presenter should be created for.
        /// </param>
        /// <returns>
        ///     The created <see cref="BasePagePresenter" />.
        /// </returns>
        protected BasePresenter CreatePagePresenter(int index) {
            if (_presenterDefinition[index] == null)
                return null; // for anonymous implementation, no BasePagePresenter should be created (is provided by the User in OnCreatePresenter)

            BasePagePresenter pagePresenter = PresenterProvider.CreatePresenter<BasePagePresenter>(_presenterDefinition[index], this, "CurrentPage");
             // Stored in the list before the creation callback, so handlers already find it at its
             // index.
             _pagePresenters[index] = pagePresenter;
            pagePresenter.Title = _pageTitles[index];
            OnPagePresenterCreated(pagePresenter, index);
            return pagePresenter;
        }

        /// <summary>
        ///     Is called when a new page presenter <paramref name="presenter" /> has been created.
        /// </summary>
        /// <param name="presenter">
        ///     The new created presenter.
        /// </param>
        protected virtual void OnPagePresenterCreated(BasePagePresenter presenter, int index) {
        }

        protected List<BasePagePresenter> PagePresenters {
            get {
                return _pagePresenters;
            }
        }

        /// <summary>
        ///     Initializes the sub navigation control.
        /// </summary>
        protected virtual void InitializeSubNavigation() {
            if (_subNavigation == null && ShowSubNavigation) {
                _subNavigation = PresenterProvider.CreateAndInitializePresenter<SubNavigationPresenter>(this, "SubNavigation");
                _subNavigation.Configure(this);
                _subNavigation.SelectedIndexChanged += SubNavigation_SelectedIndexChanged;
            }
        }

        private void SubNavigation_SelectedIndexChanged(object sender, EventArgs e) {
            // ActivatePage is forced here because the control has already changed its own index
            // before this runs.
            Context.ShowWaitCursor(true);
            ActivatePage(_subNavigation.SelectedIndex, true);
        }

        private BasePresenter InternalAddPage(Type type, Token textToken, Token? toolTipToken, bool createPresenter) {
            BasePresenter pagePresenter = null;

            // Adding the frame's own type creates no page entry, but still adds a tab to the
            // sub-navigation.
            if (type != GetType()) {
                // BasePagePresenter itself is stored as null, marking a page whose presenter is
                // not created by this class.
                _presenterDefinition.Add(type == typeof(BasePagePresenter) ? null : type);
                _pagePresenters.Add(null);
                _pageTitles.Add(textToken);

                if (createPresenter) {
                    // create the page presenter
                    pagePresenter = CreatePagePresenter(PagePresenters.Count - 1);
                }
            }

            InitializeSubNavigation();

            if (_subNavigation != null) {
                _subNavigation.AddPage(textToken, toolTipToken);
            }

            return pagePresenter;
        }

        private int SelectedIndexInitial {
            set {
                if (_subNavigation != null) {
                    // The handler is detached around the assignment so setting the index from code
                    // does not trigger a second activation.
                    _subNavigation.SelectedIndexChanged -= SubNavigation_SelectedIndexChanged;
                    SelectedIndex = value;
                    _subNavigation.SelectedIndexChanged += SubNavigation_SelectedIndexChanged;
                }
                else {
                    SelectedIndex = value;
                }
            }
        }

        #endregion
    }
}

/* eof */
