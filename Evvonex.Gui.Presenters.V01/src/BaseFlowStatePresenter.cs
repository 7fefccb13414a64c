/*
 * Runs a flow controller's steps as a series of page presenters, one at a time, inside this frame.
 * A subclass supplies the controller through GetFlowController, and RetrieveFlowController stores
 * it. RegisterFlowControllerEvents hooks the controller's four events, and
 * UpdateControlsOnCurrentPage then builds the first page. On every StateChanged event the old page
 * is detached and disposed, and a new page is created for the controller's StateId. Its buttons
 * are then mapped to flow actions in _buttonMap and refreshed. Finished and Canceled are passed to
 * OnFlowControllerClosed as the OK or Cancel token. Teardown unregisters the events before
 * disposing the page and the controller.
 */
namespace Evvonex.Gui.Presenters.V01 {
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using Evvonex.Common;
    using Evvonex.Gui.BLFacade.V01;
    using Evvonex.Gui.BLFacade.V01.Data;
    using Evvonex.Gui.Common;
    using Evvonex.Gui.Presenters;
    using Evvonex.Gui.Views;
    using Evvonex.Gui.Views.V01.Types;
    using Evvonex.Localization;
    using Evvonex.Vcl.Common;

    public abstract partial class BaseFlowStatePresenter : FrameStatePresenter {
        /// <summary>
        /// Thrown by RetrieveFlowController when GetFlowController returns null, after the session
        /// has already been discarded.
        /// </summary>
        public class CannotStartException : ApplicationException {
            public CannotStartException(String msg)
                : base(msg) {
            }
        }

        /// <summary>
        /// Links a page button to one flow action. A button can hold several of these, and
        /// RefreshButtons rewrites Enabled so that only the first usable action drives the button.
        /// </summary>
        protected class ButtonProps {
            public Token? Caption {
                get;
                set;
            }
            public Token? DialogResult {
                get;
                set;
            }
            public String Action {
                get;
                set;
            }
            public Callback Callback {
                get;
                set;
            }
            public Boolean Enabled {
                get;
                set;
            }
        }

        protected delegate void Callback();

        /// <summary>
        ///     Gets or sets whether the message <see cref="MessageToken" /> is an error or not.
        /// </summary>
        public Boolean FlowHasError {
            get;
            protected set;
        }

        /// <summary>
        ///     Gets or sets the message to be displayed.
        /// </summary>
        public Token MessageToken {
            get;
            protected set;
        }

        /// <summary>
        ///     Gets or sets the view token 
        /// </summary>
        public Token ViewToken {
            get;
            protected set;
        }

        /// <summary>
        ///     Gets or sets the icon that shows the message type.
        /// </summary>
        public MessageBoxIcon MessageIcon {
            get;
            protected set;
        }

        public const String DefaultFlowPagePresenterId = "FlowControlPagePresenter";
        public const String DefaultDynamicPageName = "Default";

        private Token? _dialogResult;
        private IFlowController _flowController;
        private FlowControlPagePresenter _currentPage;

        /// <summary>
        /// Maps each button to its ButtonProps in the order MapButton was called, and that order is
        /// the priority RefreshButtons uses. MapButtons clears it every time it runs.
        /// </summary>
        private readonly Dictionary<ITrigger, List<ButtonProps>> _buttonMap = new Dictionary<ITrigger, List<ButtonProps>>();

        protected abstract IFlowController GetFlowController(ISession session);
        protected abstract void OnFlowControllerClosed(Token dialogResult);

        /// <summary>
        /// Passing false makes FrameStatePresenter skip creating its sub-navigation tab control.
        /// </summary>
        protected BaseFlowStatePresenter()
            : base(false) {
        }

        #region BasePresenter

        /// <summary>
        /// Detaches this presenter from the controller's events so a disposed presenter receives no
        /// more callbacks.
        /// </summary>
        protected override void DoDisposeManagedResources() {
            UnregisterFlowControllerEvents();

            base.DoDisposeManagedResources();
        }

        #endregion

        #region BaseStatePresenter

        /// <summary>
        /// While a controller is present, the base checks (including the selected page's CanClose)
        /// are skipped. Closing is then allowed only when the flow has a cancel step and that step
        /// is currently allowed.
        /// </summary>
        public override Boolean CanClose {
            get {
                if (_flowController != null) {
                    return _flowController.HasCancel && _flowController.CanCancel;
                }

                return base.CanClose;
            }
        }

        #endregion

        #region IFlowPresenter

        /// <inheritdoc />
        public override Token? DialogResult {
            get { return _dialogResult; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Hides the base Show rather than overriding it, so this runs only through a reference of
        /// this type. After the frame is shown, an error flag adds a modal, OK-only message box
        /// built from ViewToken, MessageToken and MessageIcon, which is disposed once it is closed.
        /// </summary>
        public new void Show() {
            base.Show();

            if (FlowHasError) {
                using (var messageBoxModalPresenter = PresenterProvider.CreateAndInitializePresenter<MessageBoxDialogPresenter>("MessageBoxDialogPresenter", BasePresenter.MainPresenter)) {
                    messageBoxModalPresenter.View.Token = ViewToken;
                    messageBoxModalPresenter.btnCancel.Visible = false;
                    messageBoxModalPresenter.lblMessage.Token = MessageToken;
                    messageBoxModalPresenter.Icon = MessageIcon;
                    messageBoxModalPresenter.Show();
                }
            }
        }

        /// <summary>
        /// Must run before RegisterFlowControllerEvents, which does nothing while no controller is
        /// stored.
        /// </summary>
        protected void RetrieveFlowController() {
            using (Log.GetIndenter("RetrieveFlowController()")) {
                _flowController = GetFlowController(Session);
                if (_flowController == null) {
                    DiscardSession();
                    throw new CannotStartException(GetType().Name + ": BLFlowController cannot start or is not available!");
                }
            }
        }

        protected void RegisterFlowControllerEvents() {
            if (_flowController != null) {
                _flowController.StateChanged += FlowController_StateChanged;
                _flowController.ControlChanged += FlowController_ControlChanged;
                _flowController.Canceled += FlowController_Canceled;
                _flowController.Finished += FlowController_Finished;
            }
        }

        /// <summary>
        ///     Updates the control on the current presenter and resume layout.
        /// </summary>
        protected void UpdateControlsOnCurrentPage() {
            // With no page yet, the full state-change path runs to create one. Otherwise only the
            // buttons and side information of the existing page are refreshed.
            if (_currentPage == null) {
                // FlowController_StateChanged event will be triggered when binding to FlowController, which then sets CurrentPage
                FlowControllerStateChanged();
            }
            else {
                UpdateControls();
            }

            // update common toolbar button
            Context.ActionManager.GetCommand<SimpleCommand>(Constants.Commands.UpdateNavigationControl.ToString()).Execute();

            ResumeLayoutRecursively();
        }

        /// <summary>
        /// Called on deactivation and on disposal, so it may run more than once for the same
        /// controller.
        /// </summary>
        protected void UnregisterFlowControllerEvents() {
            if (_flowController != null) {
                _flowController.Finished -= FlowController_Finished;
                _flowController.Canceled -= FlowController_Canceled;
                _flowController.StateChanged -= FlowController_StateChanged;
                _flowController.ControlChanged -= FlowController_ControlChanged;
            }
        }

        /// <summary>
        /// Events are unhooked first so the controller no longer reaches this presenter while the
        /// page and the controller are being disposed.
        /// </summary>
        protected void DisposeFlowControllerAndPage() {
            UnregisterFlowControllerEvents();
            DisposeSafely(ref _currentPage);
            DisposeSafely(ref _flowController);
        }

        protected override void OnButtonClicked(ButtonClickedEventArgs e) {
            base.OnButtonClicked(e);
            // A "DialogClosing" click is vetoed whenever CanClose is false.
            if (e.Item == "DialogClosing") {
                e.Cancel = !CanClose;
            }
        }

        /// <summary>
        ///     Creates the concrete flow control page presenter.
        /// </summary>
        /// <returns>
        ///     The <see cref="FlowControlPagePresenter" />.
        /// </returns>
        protected virtual FlowControlPagePresenter DoCreateFlowPagePresenter(string state, Presenter owner) {
            // A null or empty state returns null, which means no page is shown.
            // DoFlowControllerStateChanged accepts that case.
            if (owner == null)
                throw new ArgumentNullException("owner");

            if (String.IsNullOrEmpty(state))
                return null;

            var pagePresenterId = DefaultFlowPagePresenterId;
            string stateInfoPresenterId = null;
            var dynamicPageName = DefaultDynamicPageName;

            // With an override that changes nothing, this creates a "FlowControlPagePresenter"
            // with page name "Default" and no state-info presenter id.
            DoConfigureFlowPagePresenter(state, ref pagePresenterId, ref stateInfoPresenterId, ref dynamicPageName);

            return CreateFlowPagePresenter(owner, state, pagePresenterId, stateInfoPresenterId, dynamicPageName);
        }

        protected virtual void DoConfigureFlowPagePresenter(string state, ref string pagePresenterId, ref string stateInfoPresenterId, ref string dynamicPageName) {
        }

        /// <summary>
        /// The page is created but not configured or initialized; the caller must do both, as
        /// DoFlowControllerStateChanged does. An empty name or id leaves the page's own value in
        /// place.
        /// </summary>
        protected static FlowControlPagePresenter CreateFlowPagePresenter(Presenter owner, string state, string pagePresenterId, string stateInfoPresenterId, string dynamicPageName) {
            var currentPage = PresenterProvider.CreatePresenter<FlowControlPagePresenter>(pagePresenterId, owner, "CurrentPage");
            currentPage.StateId = state;

            if (!String.IsNullOrEmpty(dynamicPageName)) {
                currentPage.PageName = dynamicPageName;
            }

            if (!String.IsNullOrEmpty(stateInfoPresenterId)) {
                currentPage.FlowStateInfoPresenterId = stateInfoPresenterId;
            }

            return currentPage;
        }

        #endregion

        #region Properties

        /// <summary>
        ///     Gets the flow controller.
        /// </summary>
        protected IFlowController FlowController {
            get { return _flowController; }
        }

        /// <summary>
        ///     Gets the current page presenter.
        /// </summary>
        protected FlowControlPagePresenter CurrentPage {
            get { return _currentPage; }
        }

        #endregion

        #region Event Handling

        private void FlowController_StateChanged(object sender, EventArgs e) {
			// The scope label reads "UNKNOWN" when no controller is stored.
			using(Performance.GetScope(String.Format("FlowController_StateChanged, CurrentState={0}", _flowController == null ? "UNKNOWN" : _flowController.StateId))) {
                FlowControllerStateChanged();
			}
        }

        private void FlowController_ControlChanged(object sender, EventArgs e) {
			using(Performance.GetScope(String.Format("FlowController_ControlChanged, CurrentState={0}", _flowController == null ? "UNKNOWN" : _flowController.StateId))) {
				FlowControllerControlChanged();
			}
        }

        private void FlowController_Finished(object sender, EventArgs e) {
            // A flow that finishes reports BTN_OK, and a canceled flow reports BTN_CANCEL.
            OnFlowControllerClosed(Common.Tokens.BTN_OK);
        }

        private void FlowController_Canceled(object sender, EventArgs e) {
            OnFlowControllerClosed(Common.Tokens.BTN_CANCEL);
        }

        #endregion

        #region Control Updating & Mapping

        /// <summary>
        ///     Is called when the flow controller enters a new state.
        /// </summary>
        private void FlowControllerStateChanged() {
            // Turns the wait cursor on; nothing in this method turns it off.
            Context.ShowWaitCursor(true);
            DoFlowControllerStateChanged();
        }

        /// <summary>
        /// All work runs under a LayoutLock. The old page is torn down in order: suspend its
        /// layout, remove its view, unhook its button clicks, then dispose it. A new page is built
        /// only when DoCreateFlowPagePresenter returns one, and it is configured and initialized
        /// before its buttons are mapped and updated.
        /// </summary>
        protected virtual void DoFlowControllerStateChanged() {
            using (new LayoutLock(this)) {
                if (_currentPage != null) {
                    _currentPage.SuspendLayoutRecursively();
                    View.RemoveChild(_currentPage.View);
                    MapButtons(false);
                    DisposeSafely(ref _currentPage);
                }

                // Assumes RetrieveFlowController has already stored a controller.
                string stateType = _flowController.StateId;
                Log.DetailedFlow("Flow control state changed. New state is: '{0}'.", stateType);

                _currentPage = DoCreateFlowPagePresenter(stateType, this);
                if (_currentPage != null) {
                    _currentPage.Configure(this);
                    _currentPage.Initialize();

                    MapButtons(true);
                    UpdateControls();
                }
            }
        }

        /// <summary>
        /// The subclass hook runs first, then the buttons are refreshed so they show the
        /// controller's current action availability.
        /// </summary>
        private void FlowControllerControlChanged() {
            DoFlowControllerControlChanged();
            RefreshButtons();
        }

        protected virtual void DoFlowControllerControlChanged() {
        }

        /// <summary>
        /// Either call clears the map, so deactivating leaves no entries behind. The default
        /// mapping sets no captions, so the page's own button texts stay. Apply runs DoApply, and
        /// Next and Previous carry no dialog result.
        /// </summary>
        protected virtual void MapButtons(bool activate) {
            _buttonMap.Clear();

            MapButton(activate, _currentPage.btnApply, null, Common.Tokens.BTN_APPLY, "accept", DoApply);
            MapButton(activate, _currentPage.btnRetry, null, Common.Tokens.BTN_RETRY, "retry", null);
            MapButton(activate, _currentPage.btnCancel, null, Common.Tokens.BTN_CANCEL, "abort", null);
            MapButton(activate, _currentPage.btnNext, null, null, "next", null);
            MapButton(activate, _currentPage.btnPrevious, null, null, "previous", null);
        }

        /// <summary>
        /// Removing Button_Click before adding it keeps a button that is mapped several times to a
        /// single subscription. A non-null caption replaces the button's text straight away.
        /// </summary>
        protected void MapButton(bool activate, ITrigger button, Token? caption, Token? dialogResult, string action, Callback callback) {
            if (activate) {
                if (caption != null) {
                    button.Token = (Token) caption;
                }

                // The first mapping for a button creates its list, and later mappings are appended
                // behind it.
                if (!_buttonMap.ContainsKey(button)) {
                    _buttonMap[button] = new List<ButtonProps>();
                }
                _buttonMap[button].Add(new ButtonProps {
                    Caption = caption,
                    DialogResult = dialogResult,
                    Action = action,
                    Callback = callback,
                    Enabled = true
                });

                button.Click -= Button_Click;
                button.Click += Button_Click;
            }
            else {
                button.Click -= Button_Click;
            }
        }

        protected Dictionary<ITrigger, List<ButtonProps>> ButtonMap {
            get { return _buttonMap; }
        }

        protected virtual void DoApply() {
            _flowController.Apply();
        }

        /// <summary>
        /// Buttons with no mapping are hidden. For example, with props [accept, retry] where only
        /// "retry" exists and is available, the retry props become Enabled, their caption is
        /// applied, and the button's visibility and enablement follow "retry".
        /// </summary>
        private void RefreshButtons() {
            if (_currentPage != null) {
                var buttons = new List<ITrigger> {
                    CurrentPage.btnApply,
                    CurrentPage.btnRetry,
                    CurrentPage.btnCancel,
                    CurrentPage.btnNext,
                    CurrentPage.btnPrevious
                };

                foreach (var button in buttons) {
                    if (!ButtonMap.ContainsKey(button)) {
                        button.Visible = false;

                        continue;
                    }

                    var buttonProps = ButtonMap[button];

                    // With a single mapping, an empty action both hides and disables the button.
                    if (buttonProps.Count == 1) {
                        var action = buttonProps[0].Action;
                        button.Visible = !String.IsNullOrEmpty(action) && _flowController.ActionExists(action);
                        button.Enabled = !String.IsNullOrEmpty(action) && _flowController.ActionAvailable(action);
                    }
                    else {
                        // Finds the first action that exists and is available. If none qualifies,
                        // the Enabled flags keep their earlier values, which start as true.
                        ButtonProps firstEnabledButtonProp = null;
                        for (int i = 0; i < buttonProps.Count; i++) {
                            var action = buttonProps[i].Action;
                            if (_flowController.ActionExists(action) && _flowController.ActionAvailable(action)) {
                                firstEnabledButtonProp = buttonProps[i];
                                break;
                            }
                        }

                        // First Match Wins
                        if (firstEnabledButtonProp != null) {
                            foreach (var buttonProp in buttonProps) {
                                buttonProp.Enabled = buttonProp == firstEnabledButtonProp;
                            }
                        }

                        // Every prop still marked Enabled is applied in turn, so when the flags
                        // were left unchanged the last one sets the button's final state.
                        foreach (var buttonProp in buttonProps) {
                            if (buttonProp.Enabled) {
                                var action = buttonProp.Action;
                                if (buttonProp.Caption != null) {
                                    button.Token = (Token) buttonProp.Caption;
                                }
                                button.Visible = _flowController.ActionExists(action);
                                button.Enabled = _flowController.ActionAvailable(action);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Every call in this class uses the default, so the page's own UpdateControls always runs.
        /// </summary>
        [SuppressMessage("ReSharper", "UnusedParameter.Local")]
        private void UpdateControls(bool updateChildren = true) {
            RefreshButtons();

            if (_currentPage != null) {
                // Each information slot gets null when the controller reports no information for
                // it.
                _currentPage.StateInformation = _flowController.HasStateInformation ? _flowController.GetDisposableStateInformation() : null;
                _currentPage.LeftStateSideInformation = _flowController.HasStateSideInformation(Side.Left) ? _flowController.GetDisposableStateSideInformation(Side.Left) : null;
                _currentPage.RightStateSideInformation = _flowController.HasStateSideInformation(Side.Right) ? _flowController.GetDisposableStateSideInformation(Side.Right) : null;

                if (updateChildren)
                    _currentPage.UpdateControls();
            }
        }
        #endregion
    }
}
