/*
 * Presenter for an in-situ audiometry dialog that lets the user move a tone cursor over a left and
 * a right audiogram, play a stimulus, store or delete points, switch curve and side, and toggle
 * talk-over, all through the in-situ audiometry editor. DoInitialize creates the two graph
 * presenters once, maps side and curve select items by Id, subscribes to the editor's change
 * events and wires the button handlers, then syncs the view through Update,
 * SetupControlsOnActiveSide and UpdateToneSelectionLabels. Input from buttons, keys and graph
 * mouse events changes the editor's Data, and the editor's events flow back into Update, label
 * refreshes and the enabling or disabling of controls. The _graphs dictionary keyed by side and
 * the _isTalkOverPressed flag are the state most handlers read. TearDown and
 * DoDisposeManagedResources undo the subscriptions and dispose both graphs.
 */
using System;
using System.Collections.Generic;
using Evvonex.Common;
using Evvonex.Gui.BLFacade;
using Evvonex.Gui.BLFacade.V01;
using Evvonex.Gui.Common;
using Evvonex.Localization;
using Evvonex.Vcl.Common;
using Evvonex.AudioGraph.Common;
using Evvonex.Gui.Views;
using Evvonex.Gui.Views.V01.Types;
using AudioGraphDisplayState = Evvonex.AudioGraph.Common.DisplayState;

namespace Evvonex.Gui.Presenters.V01
{
    /// <summary>
    /// Dialog to perform an in-situ audiometric test.
    /// </summary>
    public partial class InSituAudiometryDialogPresenter : BaseAudiometryDialogPresenter
    {
        #region constructors
        #endregion constructors
        #region own members
        /// <summary>
        /// Public so they can be assigned from outside; DoInitialize creates both graphs only when
        /// at least one of them is null.
        /// </summary>
        public InSituAudiometryGraphPresenter graphRight;
        public InSituAudiometryGraphPresenter graphLeft;
        public ILabel lblIntensity;
        public ILabel lblFrequency;
        public ITrigger btnStimulus;
        public ITrigger btnUpArrrow;
        public ITrigger btnDownArrow;
        public ITrigger btnRightArrow;
        public ITrigger btnLeftArrow;
        public ITrigger btnDelete;
        public ITrigger btnConfiguration;
        /// <summary>
        /// Toggle whose Selected state starts and stops talk-over in BtnTalkOver_SelectionChanged.
        /// </summary>
        public IBool btnTalkOver;
        public ISelectOne sel1SideSelection;
        /// <summary>
        /// Maps each side to its graph presenter; filled only inside the creation branch of
        /// DoInitialize, and every lookup by ActiveSide throws KeyNotFoundException if that side
        /// was never added.
        /// </summary>
        readonly Dictionary<Evvonex.Common.Side, InSituAudiometryGraphPresenter> _graphs = new Dictionary<Evvonex.Common.Side, InSituAudiometryGraphPresenter>();
        /// <summary>
        /// Filled from sel1SideSelection items with Id "btnLeftSide" or "btnRightSide"; other Ids
        /// are ignored, so a side whose item is missing throws on lookup.
        /// </summary>
        readonly Dictionary<Evvonex.Common.Side, ISelectItem> _sideButtons = new Dictionary<Evvonex.Common.Side, ISelectItem>();
        /// <summary>
        /// Keyed by the curve item Ids "HTL" and "UCL", refilled on every DoInitialize.
        /// </summary>
        Dictionary<String, ISelectItem> _curveButton = new Dictionary<string, ISelectItem>();
        /// <summary>
        /// True while talk-over is switched on; the key, graph click and graph mouse-move handlers
        /// ignore input while it is set, except the Home key.
        /// </summary>
        private bool _isTalkOverPressed = false;

        #endregion  own members
        #region implemenation of IPresenter
        /// <summary>
        /// Initializes the presenter.
        /// </summary>
        protected override void DoInitialize()
        {
            // Indents all log output written during initialization.
            using (Log.GetIndenter("DoInitialize()"))
            {
                btnConfiguration.Enabled = true;

                // Guarded so a repeated initialization keeps the existing graph presenters and the
                // dictionaries built from them.
                if (graphRight == null ||graphLeft == null)
                {
                    graphRight = PresenterProvider.CreatePresenter<InSituAudiometryGraphPresenter>(this, "graphRight");
                    graphLeft = PresenterProvider.CreatePresenter<InSituAudiometryGraphPresenter>(this, "graphLeft");

                    graphRight.Side = Evvonex.Common.Side.Right;
                    graphLeft.Side = Evvonex.Common.Side.Left;

                    graphRight.audioGraph.GraphType = GraphType.Audiogram;
                    graphLeft.audioGraph.GraphType = GraphType.Audiogram;
                    
                    // The side-keyed lookups used by every later handler depend on these two
                    // entries.
                    _graphs[Evvonex.Common.Side.Left] = graphLeft;
                    _graphs[Evvonex.Common.Side.Right] = graphRight;

                    // Side items are matched by Id, so the view must use exactly these Id strings.
                    foreach (var selectItemWrap in sel1SideSelection.Items)
                    {
                        switch (selectItemWrap.Id)
                        {
                            case "btnLeftSide":
                                _sideButtons[Evvonex.Common.Side.Left] = selectItemWrap;
                                break;
                            case "btnRightSide":
                                _sideButtons[Evvonex.Common.Side.Right] = selectItemWrap;
                                break;
                        }
                    }

                    graphRight.audioGraph.VerticalAxisAlignment = VAxisAlign.Right;
                    graphLeft.audioGraph.VerticalAxisAlignment = VAxisAlign.Left;
                    
                    // The view is configured before the graphs are initialized below.
                    if (HasView)
                    {
                        View.Configure();
                    }

                    // Initializes both graphs, whether or not the session has both sides
                    // available.
                    foreach (var activeSide in Evvonex.Common.Sides.Both)
                    {
                        _graphs[activeSide].Initialize();
                    }

                    // Clicking a graph is treated like choosing its side; BtnSideClick ignores the
                    // click when that side is already active.
                    graphRight.Click += (object sender, EventArgs args) => BtnSideClick(Evvonex.Common.Side.Right);
                    graphLeft.Click += (object sender, EventArgs args) => BtnSideClick(Evvonex.Common.Side.Left);

                    // turn off talk over
                    btnTalkOver.Selected = false;
                }

                // Runs after the graphs exist, so the base initialization sees the created graph
                // presenters.
                base.DoInitialize();

                // Every handler below reads _audiometryEditor.Data, so it must be bound before the
                // subscriptions and the Update call.
                _audiometryEditor = Session.Client.Audiometry.Editors.InSitu;

                if (HasView)
                {
                    // EarReceiverLevelThreshold selects the "HTL" item; any other curve type, not
                    // only UncomfortableLoudnessThreshold, selects "UCL".
                    if (_audiometryEditor.Data.ActiveCurveType == AudiogramMeasurement.EarReceiverLevelThreshold)
                    {
                        View.InitializeCurveSelection("HTL");
                    }
                    else
                    {
                        View.InitializeCurveSelection("UCL");
                    }
                }

                // TearDown removes these six editor subscriptions.
                _audiometryEditor.NodeChanged += (InSituAudiometry_Changed);
                _audiometryEditor.CursorChanged += (InSituAudiometry_CursorChanged);
                _audiometryEditor.ToneIsPlayingChanged += InSituAudiometry_ToneIsPlayingChanged;
                _audiometryEditor.TalkOverBusyChanged += InSituAudiometry_TalkOverBusyChanged;
                _audiometryEditor.HasConnectionErrorChanged += InSituAudiometry_HasConnectionErrorChanged;
                _audiometryEditor.CanPrintChanged += InSituAudiometry_CanPrintChanged;

                // Removing before adding keeps exactly one subscription per handler even when
                // DoInitialize runs more than once.
                btnUpArrrow.MouseDown -= BtnUpArrrow_MouseDown;
                btnUpArrrow.MouseDown += BtnUpArrrow_MouseDown;
                btnDownArrow.MouseDown -= BtnDownArrow_MouseDown;
                btnDownArrow.MouseDown += BtnDownArrow_MouseDown;
                btnLeftArrow.MouseDown -= BtnLeftArrow_MouseDown;
                btnLeftArrow.MouseDown += BtnLeftArrow_MouseDown;
                btnRightArrow.MouseDown -= BtnRightArrow_MouseDown;
                btnRightArrow.MouseDown += BtnRightArrow_MouseDown;
                btnStore.Click -= BtnStore_Click;
                btnStore.Click += BtnStore_Click;
                btnStimulus.MouseDown -= BtnStimulus_MouseDown;
                btnStimulus.MouseDown += BtnStimulus_MouseDown;
                btnStimulus.MouseUp -= BtnStimulus_MouseUp;
                btnStimulus.MouseUp += BtnStimulus_MouseUp;
                btnDelete.Click -= BtnDelete_Click;
                btnDelete.Click += BtnDelete_Click;
                btnConfiguration.Click -= BtnConfiguration_Click;
                btnConfiguration.Click += BtnConfiguration_Click;
                sel1CurveSelection.SelectionChanged -= Sel1CurveSelection_SelectionChanged;
                sel1CurveSelection.SelectionChanged += Sel1CurveSelection_SelectionChanged;
                sel1SideSelection.SelectionChanged -= Sel1SideSelection_SelectionChanged;
                sel1SideSelection.SelectionChanged += Sel1SideSelection_SelectionChanged;
                btnTalkOver.SelectionChanged -= BtnTalkOver_SelectionChanged;
                btnTalkOver.SelectionChanged += BtnTalkOver_SelectionChanged;


                foreach (var wrap in sel1CurveSelection.Items)
                {
                    switch (wrap.Id)
                    {
                        case "HTL":
                            _curveButton["HTL"] = wrap;
                            break;
                        case "UCL":
                            _curveButton["UCL"] = wrap;
                            break;
                    }
                }

                // SetupControlsOnActiveSide throws ArgumentOutOfRangeException when the editor's
                // ActiveSide is not among its AvailableSides.
                Update();
                SetupControlsOnActiveSide(_audiometryEditor.Data.ActiveSide);
                UpdateToneSelectionLabels();
            }
        }


        /// <summary>
        /// On every activation sets up the view container and releases the stimulus in the editor.
        /// </summary>
        protected override void OnActivate()
        {
            base.OnActivate();

            if (HasView)
            {
                View.SetupViewContainer();

                // just to make sure
                _audiometryEditor.Data.StimulusPress = false;
            }
        }
        /// <summary>
        /// Detaches the editor events only when an editor was bound, then deregisters graph events
        /// for each side listed in Session.AvailableSides.
        /// </summary>
        protected override void TearDown()
        {
            if (_audiometryEditor != null)
            {
                _audiometryEditor.NodeChanged -= (InSituAudiometry_Changed);
                _audiometryEditor.CursorChanged -= (InSituAudiometry_CursorChanged);
                _audiometryEditor.ToneIsPlayingChanged -= InSituAudiometry_ToneIsPlayingChanged;
                _audiometryEditor.TalkOverBusyChanged -= InSituAudiometry_TalkOverBusyChanged;
                _audiometryEditor.HasConnectionErrorChanged -= InSituAudiometry_HasConnectionErrorChanged;
                _audiometryEditor.CanPrintChanged -= InSituAudiometry_CanPrintChanged;
            }

            foreach (var availableSide in Session.AvailableSides)
            {
                _graphs[availableSide].DeregisterEvents();
            }
        }
        /// <summary>
        /// TearDown runs first so no editor event reaches graphs that are about to be disposed;
        /// base disposal runs last.
        /// </summary>
        protected override void DoDisposeManagedResources()
        {
            TearDown();

            if (HasView)
            {
                View.KeyPressed -= InSituAudiometryDialogPresenter_KeyPressed;
                View.SpaceBarPressed -= InSituAudiometryDialogPresenter_SpaceBarPressed;
                View.SpaceBarReleased -= InSituAudiometryDialogPresenter_SpaceBarReleased;
            }

            DisposeSafely(ref graphLeft);
            DisposeSafely(ref graphRight);

            base.DoDisposeManagedResources();
        }
        #endregion

        #region helper methods


        /// <summary>
        /// Supplies the in-situ specific message token in place of the base class's token.
        /// </summary>
        protected override Token InvalidAudiogramToken
        {
            get { return Common.Tokens.MSG_INSITU_AUDIOGRAM_NOT_VALID; }
        }

        /// <summary>
        /// Shows the playing state on the active side's graph only.
        /// </summary>
        private void InSituAudiometry_ToneIsPlayingChanged(object sender, EventArgs e)
        {
            if (HasView)
            {
                View.IndicateTonePlaying(_audiometryEditor.Data.ActiveSide, _audiometryEditor.Data.ToneIsPlaying);
            }
        }

        /// <summary>
        /// Controls come back here rather than in BtnTalkOver_SelectionChanged: when the editor
        /// reports talk-over no longer busy and the toggle is off, the active graph, the selection
        /// controls and graph focus are restored.
        /// </summary>
        private void InSituAudiometry_TalkOverBusyChanged(object sender, EventArgs e)
        {
            if (!_audiometryEditor.Data.IsTalkOverBusy && !btnTalkOver.Selected)
            {
                EnableAudioGraph(_audiometryEditor.Data.ActiveSide);
                SelectionControlsEnabled(true);
                _graphs[_audiometryEditor.Data.ActiveSide].AudioGraph.Focus();
            }

            // The toggle is usable only while talk-over is not busy; this also re-enables it after
            // BtnTalkOver_SelectionChanged disabled it.
            btnTalkOver.Enabled = !_audiometryEditor.Data.IsTalkOverBusy;
        }

        /// <summary>
        /// The cursor moved in the editor, so the grid selection, arrow and delete buttons and the
        /// frequency and intensity labels follow.
        /// </summary>
        private void InSituAudiometry_CursorChanged(object sender, EventArgs e)
        {
            Log.DebugDetails("InSituAudiometry_CursorChanged: {0},{1}", _audiometryEditor.Data.Frequency, _audiometryEditor.Data.Level);
            Update();
            UpdateToneSelectionLabels();
        }

        private void InSituAudiometry_Changed(object sender, EventArgs e)
        {
            // Node changes refresh the view only when in-situ audiometry can be performed;
            // otherwise only a warning is logged.
            if (_audiometryEditor.Data.CanPerformInSituAudiometry)
            {
                Update();
            }
            else
            {
                Log.Warning("No In-Situ Audiometry Data available!");

            }
        }

        private void InSituAudiometry_CanPrintChanged(object sender, EventArgs e)
        {
            btnPrint.Enabled = _audiometryEditor.Data.CanPrint;
        }

        /// <summary>
        /// Copies the editor's active side to the view and its curve type to _activeCurveType,
        /// moves the grid point selection on the active graph to the current frequency and level,
        /// then refreshes the arrow and delete buttons. Does nothing when Data is null.
        /// </summary>
        private void Update()
        {
            if (_audiometryEditor.Data != null)
            {
                View.ActiveSide = _audiometryEditor.Data.ActiveSide;
                _activeCurveType = _audiometryEditor.Data.ActiveCurveType;
                var frequency = _audiometryEditor.Data.Frequency;
                var intensity = _audiometryEditor.Data.Level;
                _graphs[_audiometryEditor.Data.ActiveSide].AudioGraph.MoveGridPointSelectionTo(frequency, intensity);
                UpdateArrowButtons();
                UpdateDeleteButton();
            }
        }


        /// <summary>
        /// Subscribes the view's key and space-bar handlers and the side's graph handlers with
        /// plain +=, then lets the graph presenter register its own events.
        /// </summary>
        void RegisterGraphEvents(Evvonex.Common.Side side)
        {
            if (HasView)
            {
                View.KeyPressed += InSituAudiometryDialogPresenter_KeyPressed;
                View.SpaceBarPressed += InSituAudiometryDialogPresenter_SpaceBarPressed;
                View.SpaceBarReleased += InSituAudiometryDialogPresenter_SpaceBarReleased;
            }

            _graphs[side].AudioGraph.Click += AudioGraph_Click;
            _graphs[side].AudioGraph.MouseMove += AudioGraph_MouseMove;

            _graphs[side].RegisterEvents();
        }

        /// <summary>
        /// Also removes the view-wide key and space-bar handlers, not only the handlers of this
        /// side's graph.
        /// </summary>
        void DeregisterGraphEvents(Evvonex.Common.Side side)
        {
            if (HasView)
            {
                View.KeyPressed -= InSituAudiometryDialogPresenter_KeyPressed;
                View.SpaceBarPressed -= InSituAudiometryDialogPresenter_SpaceBarPressed;
                View.SpaceBarReleased -= InSituAudiometryDialogPresenter_SpaceBarReleased;
            }
            _graphs[side].AudioGraph.Click -= AudioGraph_Click;
            _graphs[side].AudioGraph.MouseMove -= AudioGraph_MouseMove;

            _graphs[side].DeregisterEvents();

        }


        /// <summary>
        /// The crosshairs move to the current tone before the stimulus is pressed, so the graph
        /// marks the point being played.
        /// </summary>
        void BtnStimulus_MouseDown(Object sender, EventArgs e)
        {
            UpdateCrosshairs();
            _audiometryEditor.Data.StimulusPress = true;
        }

        void BtnStimulus_MouseUp(Object sender, EventArgs e)
        {
            _audiometryEditor.Data.StimulusPress = false;
        }

        /// <summary>
        /// The space bar acts exactly like pressing and releasing the stimulus button.
        /// </summary>
        void InSituAudiometryDialogPresenter_SpaceBarPressed(Object sender, EventArgs e)
        {
            BtnStimulus_MouseDown(this, EventArgs.Empty);
        }

        void InSituAudiometryDialogPresenter_SpaceBarReleased(Object sender, EventArgs e)
        {
            BtnStimulus_MouseUp(this, EventArgs.Empty);
        }
        /// <summary>
        /// Stores the current point, then refreshes the delete button because a stored point can
        /// change what may be deleted.
        /// </summary>
        void BtnStore_Click(object sender, EventArgs e)
        {
            _audiometryEditor.Data.SavePoint();
            UpdateDeleteButton();
        }

        /// <summary>
        /// An item Id other than "HTL" or "UCL" leaves the curve type unchanged but still refreshes
        /// the view, crosshairs and labels.
        /// </summary>
        void Sel1CurveSelection_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.Item.Id == "HTL")
            {
                _activeCurveType = AudiogramMeasurement.EarReceiverLevelThreshold;
                _audiometryEditor.Data.ActiveCurveType = _activeCurveType;
            }
            else if (e.Item.Id == "UCL")
            {
                _activeCurveType = AudiogramMeasurement.UncomfortableLoudnessThreshold;
                _audiometryEditor.Data.ActiveCurveType = _activeCurveType;
            }

            Update();
            UpdateCrosshairs();
            UpdateToneSelectionLabels();
        }

        /// <summary>
        /// Side items are told apart by the same Ids used to fill _sideButtons.
        /// </summary>
        void Sel1SideSelection_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.Item.Id == "btnLeftSide")
            {
                BtnSideClick(Evvonex.Common.Side.Left);
            }
            else if (e.Item.Id == "btnRightSide")
            {
                BtnSideClick(Evvonex.Common.Side.Right);
            }
        }

        /// <summary>
        /// Switches only when the side differs from the active one and the editor has both sides;
        /// with a single side every request is ignored. It reads the same InSitu editor that
        /// DoInitialize bound to _audiometryEditor.
        /// </summary>
        private void BtnSideClick(Evvonex.Common.Side activeSide)
        {

            if (_audiometryEditor.Data.ActiveSide != activeSide)
            {
                if (Session.Client.Audiometry.Editors.InSitu.Data.AvailableSides.HasBoth)
                {
                    _audiometryEditor.Data.ActiveSide = activeSide;
                    _activeCurveType = _audiometryEditor.Data.ActiveCurveType;
                    SetupControlsOnActiveSide(_audiometryEditor.Data.ActiveSide);
                }
            }
        }

        /// <summary>
        /// Makes activeSide the interactive graph and sets the other graph and the side items
        /// according to how many sides are available, then focuses the active graph and refreshes
        /// crosshairs and labels.
        /// </summary>
        private void SetupControlsOnActiveSide(Evvonex.Common.Side activeSide)
        {
            if (_audiometryEditor.Data.AvailableSides.Contains(activeSide))
            {

                // With both sides the other graph stays visible but inert, and both side items
                // remain selectable.
                if (_audiometryEditor.Data.AvailableSides.HasBoth)
                {
                    DeregisterGraphEvents(Evvonex.Common.Sides.Other(activeSide));

                    _graphs[Evvonex.Common.Sides.Other(activeSide)].AudioGraph.DisplayState = AudioGraphDisplayState.none;
                    _graphs[Evvonex.Common.Sides.Other(activeSide)].audioGraph.Enabled = false;
                    _graphs[Evvonex.Common.Sides.Other(activeSide)].audioGraph.IsShowCrosshairs = false;

                    // Re-enables every side item, including any turned off earlier by
                    // SelectionControlsEnabled or DisableControls.
                    foreach (var side in sel1SideSelection.Items)
                    {
                        side.Enabled = true;
                    }
                }
                else
                {
                    // With one side the other graph is hidden and its side item disabled.
                    _graphs[Evvonex.Common.Sides.Other(activeSide)].Hide();
                    _graphs[Evvonex.Common.Sides.Other(activeSide)].audioGraph.Enabled = false;
                    _sideButtons[Evvonex.Common.Sides.Other(activeSide)].Enabled = false;
                    _graphs[Evvonex.Common.Sides.Other(activeSide)].audioGraph.IsShowCrosshairs = false;

                    foreach (var side in sel1SideSelection.Items)
                    {
                        // Assigns right to left: each item is deselected first, then disabled.
                        side.Enabled = side.Selected = false;
                    }
                }

                // Runs after the loop, so the active side's item ends up selected even in the
                // single-side case where it is disabled.
                sel1SideSelection.SelectedItem = _sideButtons[activeSide];

                RegisterGraphEvents(activeSide);

                _graphs[activeSide].AudioGraph.DisplayState = AudioGraphDisplayState.interactive;
                _graphs[activeSide].audioGraph.Enabled = true;
                _graphs[activeSide].audioGraph.IsShowCrosshairs = true;
                _graphs[activeSide].AudioGraph.Focus();
                UpdateCrosshairs();
                UpdateToneSelectionLabels();
            }
            else
            {
                // The message reports the editor's ActiveSide, not the activeSide argument being
                // checked.
                var message = string.Format("{0} is an invalid value. Must be Left or Right!", _audiometryEditor.Data.ActiveSide);
                throw new ArgumentOutOfRangeException("Active Side", message);
            }
        }

        private void UpdateToneSelectionLabels()
        {
            // Each label shows the raw value followed by its unit token, for example the Frequency
            // value then the Hz unit.
            lblFrequency.Token = new Token("{0} {1}", _audiometryEditor.Data.Frequency, Common.Tokens.LBL_UNIT_HZ);
            lblIntensity.Token = new Token("{0} {1}", _audiometryEditor.Data.Level, Common.Tokens.LBL_UNIT_DB);
        }

        /// <summary>
        /// The editor is put on standby while the preferences dialog, opened on the in-situ page,
        /// is shown.
        /// </summary>
        private void BtnConfiguration_Click(Object sender, EventArgs e)
        {
            try
            {
                _audiometryEditor.Data.Standby();

                // The using block disposes the preferences presenter after Show returns; a null
                // result skips the dialog.
                using (var preferencesPresenter = PresenterProvider.CreatePresenter<PreferencesStatePresenter>("PreferencesStatePresenter", this))
                {
                    if (preferencesPresenter != null)
                    {
                        preferencesPresenter.InitialPage = typeof(PreferencesInsituPagePresenter);

                        preferencesPresenter.Initialize();
                        preferencesPresenter.Show();
                    }
                }
            }
            finally
            {
                // In finally so the editor resumes even when creating or showing the preferences
                // throws.
                _audiometryEditor.Data.Resume();
            }
        }

        /// <summary>
        /// Sets the frequency one step to the right of the currently selected one unless no upper limit is reached yet.
        /// </summary>
        /// <param name="sender">not used</param>
        /// <param name="e">not used</param>
        void BtnRightArrow_MouseDown(Object sender, EventArgs e)
        {
            // The crosshairs move here; the labels and grid selection are refreshed when the
            // editor raises CursorChanged.
            if (_audiometryEditor.Data.CanIncreaseFrequency)
            {
                _audiometryEditor.Data.Frequency += 1;
                UpdateCrosshairs();
            }
        }

        /// <summary>
        /// Sets the frequency one step to the left of the currently selected one unless no lower limit is reached yet.
        /// </summary>
        /// <param name="sender">not used</param>
        /// <param name="e">not used</param>
        void BtnLeftArrow_MouseDown(Object sender, EventArgs e)
        {
            if (_audiometryEditor.Data.CanDecreaseFrequency)
            {
                _audiometryEditor.Data.Frequency -= 1;
                UpdateCrosshairs();
            }
        }

        /// <summary>
        /// Sets the intensity one step above of the currently selected one unless no upper limit is reached yet.
        /// </summary>
        /// <param name="sender">not used</param>
        /// <param name="e">not used</param>
        void BtnUpArrrow_MouseDown(Object sender, EventArgs e)
        {
            // Up lowers Level and Down raises it, matching audiogram axes where greater levels are
            // drawn lower, so the Up arrow is guarded by CanDecreaseLevel.
            if (_audiometryEditor.Data.CanDecreaseLevel)
            {
                _audiometryEditor.Data.Level -= 1;
                UpdateCrosshairs();
            }
        }

        /// <summary>
        /// Sets the intensity one step below of the currently selected one unless no lower limit is reached yet.
        /// </summary>
        /// <param name="sender">not used</param>
        /// <param name="e">not used</param>
        void BtnDownArrow_MouseDown(Object sender, EventArgs e)
        {
            if (_audiometryEditor.Data.CanIncreaseLevel)
            {
                _audiometryEditor.Data.Level += 1;
                UpdateCrosshairs();
            }
        }

        /// <summary>
        /// Crosshairs are moved only on the active side's graph, to the editor's current frequency
        /// and level.
        /// </summary>
        void UpdateCrosshairs()
        {
            _graphs[_audiometryEditor.Data.ActiveSide].AudioGraph.MoveCrosshairsTo(_audiometryEditor.Data.Frequency, _audiometryEditor.Data.Level);
        }

        /// <summary>
        /// Each arrow is enabled by the matching limit check: Down by CanIncreaseLevel, Up by
        /// CanDecreaseLevel, Left and Right by the frequency checks.
        /// </summary>
        void UpdateArrowButtons()
        {
            btnDownArrow.Enabled = _audiometryEditor.Data.CanIncreaseLevel;
            btnUpArrrow.Enabled = _audiometryEditor.Data.CanDecreaseLevel;
            btnLeftArrow.Enabled = _audiometryEditor.Data.CanDecreaseFrequency;
            btnRightArrow.Enabled = _audiometryEditor.Data.CanIncreaseFrequency;
        }

        void UpdateDeleteButton()
        {
            // Delete is available when any of the curve, the point or the whole audiogram can be
            // deleted.
            btnDelete.Enabled = _audiometryEditor.Data.CanDeleteActiveCurve ||
                                _audiometryEditor.Data.CanDeleteActivePoint ||
                                _audiometryEditor.Data.CanDeleteActiveAudiogram;
        }

        /// <summary>
        /// Maps keys to the same handlers as the buttons: arrows move the tone, S stores, H and U
        /// pick the curve, L and R pick the side, and Home toggles talk-over. All keys except Home
        /// are ignored while talk-over is on.
        /// </summary>
        void InSituAudiometryDialogPresenter_KeyPressed(Object sender, KeyPresenterEventArgs e)
        {
            if ((e.KeyData == BfKeys.Up) || (e.KeyData == BfKeys.Down) || (e.KeyData == BfKeys.Left) || (e.KeyData == BfKeys.Right))
            {
                if (!_isTalkOverPressed)
                {
                    switch (e.KeyData)
                    {
                        case BfKeys.Right:
                            BtnRightArrow_MouseDown(this, EventArgs.Empty);
                            break;
                        case BfKeys.Left:
                            BtnLeftArrow_MouseDown(this, EventArgs.Empty);
                            break;
                        case BfKeys.Up:
                            BtnUpArrrow_MouseDown(this, EventArgs.Empty);
                            break;
                        case BfKeys.Down:
                            BtnDownArrow_MouseDown(this, EventArgs.Empty);
                            break;
                    }
                }
            }
            else if ((e.KeyData == BfKeys.S && e.Modifiers == BfModifierKeys.Control) || e.KeyData == BfKeys.S)
            {
                if (!_isTalkOverPressed)
                {
                    BtnStore_Click(this, EventArgs.Empty);
                }
            }
            else if ((e.KeyData == BfKeys.H && e.Modifiers == BfModifierKeys.Control) || e.KeyData == BfKeys.H)
            {
                if (!_isTalkOverPressed)
                {
                    // Sets the editor's curve type directly, then moves the curve selector to the
                    // matching item.
                    _activeCurveType = AudiogramMeasurement.EarReceiverLevelThreshold;
                    _audiometryEditor.Data.ActiveCurveType = _activeCurveType;
                    sel1CurveSelection.SelectedItemId = "HTL";
                }
            }
            else if ((e.KeyData == BfKeys.U && e.Modifiers == BfModifierKeys.Control) || e.KeyData == BfKeys.U)
            {
                if (!_isTalkOverPressed)
                {
                    _activeCurveType = AudiogramMeasurement.UncomfortableLoudnessThreshold;
                    _audiometryEditor.Data.ActiveCurveType = _activeCurveType;
                    sel1CurveSelection.SelectedItemId = "UCL";
                }
            }
            else if ((e.KeyData == BfKeys.L && e.Modifiers == BfModifierKeys.Control) || e.KeyData == BfKeys.L)
            {
                if (!_isTalkOverPressed)
                {
                    BtnSideClick(Evvonex.Common.Side.Left);
                }
            }
            else if ((e.KeyData == BfKeys.R && e.Modifiers == BfModifierKeys.Control) || e.KeyData == BfKeys.R)
            {
                if (!_isTalkOverPressed)
                {
                    BtnSideClick(Evvonex.Common.Side.Right);
                }
            }
            else if (e.KeyData == BfKeys.Home && btnTalkOver.Enabled)
            {
                // Flips the toggle and then runs its handler directly.
                btnTalkOver.Selected = !btnTalkOver.Selected;
                BtnTalkOver_SelectionChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Applies enabling or disabling to whichever side is active at the moment of the call.
        /// </summary>
        private void AudioGraphEnabled(bool enabled)
        {
            var activeSide = _audiometryEditor.Data.ActiveSide;

            if (enabled)
            {
                EnableAudioGraph(activeSide);
            }
            else
            {
                DisableAudioGraph(activeSide);
            }
        }



        /// <summary>
        /// Each handler is removed before being added, so repeated calls leave one subscription
        /// each; the view's key and space-bar handlers come back together with the graph's
        /// handlers.
        /// </summary>
        private void EnableAudioGraph(Evvonex.Common.Side side)
        {
            if (HasView)
            {
                View.KeyPressed -= InSituAudiometryDialogPresenter_KeyPressed;
                View.KeyPressed += InSituAudiometryDialogPresenter_KeyPressed;

                View.SpaceBarPressed -= InSituAudiometryDialogPresenter_SpaceBarPressed;
                View.SpaceBarPressed += InSituAudiometryDialogPresenter_SpaceBarPressed;

                View.SpaceBarReleased -= InSituAudiometryDialogPresenter_SpaceBarReleased;
                View.SpaceBarReleased += InSituAudiometryDialogPresenter_SpaceBarReleased;
            }

            _graphs[side].AudioGraph.Enabled = true;
            _graphs[side].AudioGraph.IsShowCrosshairs = true;
            _graphs[side].AudioGraph.DisplayState = AudioGraphDisplayState.interactive;

            _graphs[side].AudioGraph.Click -= AudioGraph_Click;
            _graphs[side].AudioGraph.Click += AudioGraph_Click;

            _graphs[side].AudioGraph.MouseMove -= AudioGraph_MouseMove;
            _graphs[side].AudioGraph.MouseMove += AudioGraph_MouseMove;

            _graphs[side].RegisterEvents();
        }

        /// <summary>
        /// KeyPressed stays subscribed, so shortcuts still reach the key handler, where
        /// _isTalkOverPressed and btnTalkOver.Enabled decide which keys act.
        /// </summary>
        private void DisableAudioGraph(Evvonex.Common.Side side)
        {
            if (HasView)
            {
                View.SpaceBarPressed -= InSituAudiometryDialogPresenter_SpaceBarPressed;
                View.SpaceBarReleased -= InSituAudiometryDialogPresenter_SpaceBarReleased;
            }

            _graphs[side].AudioGraph.Enabled = false;
            _graphs[side].AudioGraph.IsShowCrosshairs = false;
            _graphs[side].DeregisterEvents();

            _graphs[side].AudioGraph.Click -= AudioGraph_Click;
            _graphs[side].AudioGraph.MouseMove -= AudioGraph_MouseMove;
            _graphs[side].AudioGraph.DisplayState = AudioGraphDisplayState.none;
        }

        /// <summary>
        /// Configuration, print, cancel and save are always enabled whatever the argument; the
        /// tone, stimulus, store, delete and curve controls follow it.
        /// </summary>
        private void SelectionControlsEnabled(bool enabled)
        {
            btnConfiguration.Enabled = true;
            btnPrint.Enabled = true;
            btnCancel.Enabled = true;
            btnSave.Enabled = true;

            btnLeftArrow.Enabled = enabled;
            btnRightArrow.Enabled = enabled;
            btnUpArrrow.Enabled = enabled;
            btnDownArrow.Enabled = enabled;

            btnStimulus.Enabled = enabled;

            btnDelete.Enabled = enabled;
            btnStore.Enabled = enabled;

            // Only the other side's item is changed, and only when both sides exist; the active
            // side's item keeps its state.
            if (_audiometryEditor.Data.AvailableSides.HasBoth)
            {
                _sideButtons[Evvonex.Common.Sides.Other(_audiometryEditor.Data.ActiveSide)].Enabled = enabled;
            }

            foreach (var curveButton in sel1CurveSelection.Items)
            {
                curveButton.Enabled = enabled;
            }
            sel1CurveSelection.Enabled = enabled;
        }

        /// <summary>
        /// A click snaps the pointer position to the nearest grid tone through the editor and sets
        /// the point there; ignored while talk-over is on or when the sender is not an IAudioGraph.
        /// </summary>
        void AudioGraph_Click(object sender, MouseClickPresenterEventArgs e)
        {
            var graphControl = sender as IAudioGraph;
            if (graphControl != null)
            {
                if (!_isTalkOverPressed)
                {
                    var toneToMap = _audiometryEditor.Data.SnapToGrid(e.X, e.Y);

                    _audiometryEditor.Data.SetPoint(toneToMap.X, toneToMap.Y);
                }
            }
        }

        /// <summary>
        /// Mouse movement only moves the crosshairs and does not change the editor's tone; outside
        /// the grid area nothing moves.
        /// </summary>
        void AudioGraph_MouseMove(object sender, MouseMovePresenterEventArgs e)
        {
            var graphControl = sender as IAudioGraph;
            if (graphControl != null)
            {
                if (!_isTalkOverPressed)
                {
                    var toneToMap = _audiometryEditor.Data.SnapToGrid(e.X, e.Y);

                    if (graphControl.IsMouseInGridArea)
                    {
                        graphControl.MoveCrosshairsTo(toneToMap.X, toneToMap.Y);
                    }
                }
            }
        }

        /// <summary>
        /// Switching on disables the toggle itself, sets the flag, disables the selection controls
        /// and the active graph, and only then tells the editor.
        /// </summary>
        private void BtnTalkOver_SelectionChanged(object sender, EventArgs e)
        {
            if (btnTalkOver.Selected)
            {
                btnTalkOver.Enabled = false;
                _isTalkOverPressed = true;
                SelectionControlsEnabled(false);
                DisableAudioGraph(_audiometryEditor.Data.ActiveSide);
                _audiometryEditor.Data.TalkOverPress = true;
            }
            else
            {
                // Switching off clears the flag and the editor's talk-over press; the controls are
                // restored later in InSituAudiometry_TalkOverBusyChanged.
                _audiometryEditor.Data.TalkOverPress = _isTalkOverPressed = false;
            }
        }

        /// <summary>
        /// The connection error state switches all dialog controls between DisableControls and
        /// EnableControls.
        /// </summary>
        void InSituAudiometry_HasConnectionErrorChanged(object sender, EventArgs e)
        {
            if (_audiometryEditor.Data.HasConnectionError)
            {
                DisableControls();
            }
            else
            {
                EnableControls();
            }
        }

        /// <summary>
        /// Save and cancel stay enabled so the dialog can still be closed; the stimulus is released
        /// in both the editor and the view.
        /// </summary>
        void DisableControls()
        {
            btnSave.Enabled = true;
            btnCancel.Enabled = true;
            btnPrint.Enabled = false;
            btnConfiguration.Enabled = false;
            btnLeftArrow.Enabled = false;
            btnRightArrow.Enabled = false;
            btnUpArrrow.Enabled = false;
            btnDownArrow.Enabled = false;
            btnStimulus.Enabled = false;
            _audiometryEditor.Data.StimulusPress = false;
            if (HasView)
            {
                View.ReleaseStimulusButton();
            }
            btnDelete.Enabled = false;
            btnTalkOver.Enabled = false;
            btnStore.Enabled = false;
            sel1CurveSelection.Enabled = false;

            foreach (ISelectItem curveButton in sel1CurveSelection.Items)
            {
                curveButton.Enabled = false;
            }

            sel1SideSelection.Enabled = false;

            foreach (ISelectItem side in sel1SideSelection.Items)
            {
                side.Enabled = false;
            }

            AudioGraphEnabled(false);
        }

        /// <summary>
        /// Enables every control and every side and curve item without checking the editor's
        /// limits, the number of available sides or CanPrint, then re-enables the active graph.
        /// </summary>
        void EnableControls()
        {
            btnSave.Enabled = true;
            btnCancel.Enabled = true;
            btnPrint.Enabled = true;
            btnConfiguration.Enabled = true;
            btnLeftArrow.Enabled = true;
            btnRightArrow.Enabled = true;
            btnUpArrrow.Enabled = true;
            btnDownArrow.Enabled = true;
            btnStimulus.Enabled = true;
            _audiometryEditor.Data.StimulusPress = false;
            if (HasView)
            {
                View.ReleaseStimulusButton();
            }
            btnDelete.Enabled = true;
            btnTalkOver.Enabled = true;
            btnStore.Enabled = true;
            sel1CurveSelection.Enabled = true;

            foreach (ISelectItem curveButton in sel1CurveSelection.Items)
            {
                curveButton.Enabled = true;
            }

            sel1SideSelection.Enabled = true;

            foreach (ISelectItem side in sel1SideSelection.Items)
            {
                side.Enabled = true;
            }

            AudioGraphEnabled(true);
        }
        #endregion
    }
}
