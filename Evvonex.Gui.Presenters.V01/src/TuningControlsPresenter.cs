using System;
using System.Collections.Generic;
using Evvonex.Common;
using Evvonex.Gui.BLFacade.V01;
using Evvonex.Gui.BLFacade.V01.Data;
using Evvonex.Gui.Common;
using Evvonex.Gui.Views.V01.Types;
using Evvonex.Localization;
using Evvonex.Vcl.Common;

namespace Evvonex.Gui.Presenters.V01
{
    /// <summary>
    /// The following trigger naming convention applies:<br/>
    /// TrigLeft / Right ? => compression ratio changes for the specified side<br/>
    /// TrigCommon* ? respectively a combined up and down click, depending on the state (enabled
    /// or disabled) returned from the backend.<br/>
    /// TrigLeftDown / TrigLeftUp etc. ? responsible for only chaging the gain for a distinct side.
    /// </summary>
    public partial class TuningControlsPresenter : BasePresenter
    {
        public IBool boolSidesAreCoupled;
        public ITrigger trigCommonUp;
        public ITrigger trigCommonDown;
        private readonly Dictionary<Side, ITrigger> _trigCompression = new Dictionary<Side, ITrigger>();
        /// <summary>
        /// The right trigger for changing the compression ratio (CR) which affects the gain. There
        /// are two different gains, at 65 dB (minimal CR) and at 90 dB (maximal CR). To have a
        /// constant loudness the gain is changed accordingly.
        /// </summary>
        public ITrigger trigCompressionRight
        {
            get { return _trigCompression[Side.Right]; }
            set { _trigCompression[Side.Right] = value; }
        }

        /// <summary>
        /// The left trigger for changing the compression ratio (CR) which affects the gain. There
        /// are two different gains, at 65 dB (minimal CR) and at 90 dB (maximal CR). To have a
        /// constant loudness the gain is changed accordingly.
        /// </summary>
        public ITrigger trigCompressionLeft
        {
            get { return _trigCompression[Side.Left]; }
            set { _trigCompression[Side.Left] = value; }
        }

        private readonly Dictionary<Side, ITrigger> _trigUp = new Dictionary<Side, ITrigger>();
        /// <summary>
        /// The right trigger for changing the the gain of the right side.
        /// </summary>
        public ITrigger trigRightUp
        {
            get { return _trigUp[Side.Right]; }
            set { _trigUp[Side.Right] = value; }
        }

        /// <summary>
        /// The left trigger for changing the the gain of the left side.
        /// </summary>
        public ITrigger trigLeftUp
        {
            get { return _trigUp[Side.Left]; }
            set { _trigUp[Side.Left] = value; }
        }
        
        private readonly Dictionary<Side, ITrigger> _trigDown = new Dictionary<Side, ITrigger>();
        
        /// <summary>
        /// The right trigger for changing the the gain of the right side.
        /// </summary>
        public ITrigger trigRightDown
        {
            get { return _trigDown[Side.Right]; }
            set { _trigDown[Side.Right] = value; }
        }

        /// <summary>
        /// The left trigger for changing the the gain of the left side.
        /// </summary>
        public ITrigger trigLeftDown
        {
            get { return _trigDown[Side.Left]; }
            set { _trigDown[Side.Left] = value; }
        }

        internal TuningType TuningType
        {
            set { _tuningType = value; }
        }

        private readonly Dictionary<Sides, ITuningControl> _blResponse = new Dictionary<Sides, ITuningControl>();

        EventHandler _compressionRatioVisibleChanged;
        /// <summary>
        /// This event is raised if a CR trigger has been used. 
        /// </summary>
        public event EventHandler CompressionRatioVisibleChanged
        {
            add { _compressionRatioVisibleChanged += value; }
            remove { _compressionRatioVisibleChanged -= value; }
        }

        /// <summary>
        /// Call this to explicitly raise the <see cref="CompressionRatioVisibleChanged"/> event.
        /// </summary>
        /// <param name="sender">
        /// The sender being passed along with the event.
        /// </param>
        public void RaiseCompressionRatioVisibleChanged(object sender)
        {
            if (_compressionRatioVisibleChanged != null)
                _compressionRatioVisibleChanged(sender, new EventArgs());
        }

        private TuningType _tuningType;
        private ITuning _blTuning;

        /// <summary>
        /// Dictionary containing the side triggers e.g. for configuration purposes.
        /// </summary>
        public IDictionary<Side, ITrigger> TrigCompression
        {
            get { return _trigCompression; }
        }

        /// <summary>
        /// Dictionary containing the side triggers e.g. for configuration purposes.
        /// </summary>
        public IDictionary<Side, ITrigger> TrigUp
        {
            get { return _trigUp; }
        }

        /// <summary>
        /// Dictionary containing the side triggers e.g. for configuration purposes.
        /// </summary>
        public IDictionary<Side, ITrigger> TrigDown
        {
            get { return _trigDown; }
        }

        /// <summary>
        /// Sets the corresponding tooltip texts for the visible buttons.
        /// </summary>
        /// <param name="tuning">
        /// The tuning to consider, legal values are: <see cref="Evvonex.Gui.Common.TuningType.Tuning2"/>
        /// and <see cref="Evvonex.Gui.Common.TuningType.Tuning3"/>. Any other will result in no
        /// tooltips being attached.
        /// </param>
        /// <param name="grid">
        /// The grid to consider, legal values are: <see cref="AmplificationStatePresenter.GridType.Response"/>
        /// and <see cref="AmplificationStatePresenter.GridType.Mpo"/>. Any other will result in no
        /// tooltips being attached.
        /// </param>
        /// <param name="side">
        /// The side on which the tooltips should be attached.
        /// </param>
        public void AttachToolTip(TuningType tuning, AmplificationStatePresenter.GridType grid, Side side)
        {
            switch (grid)
            {
                case AmplificationStatePresenter.GridType.Response:
                    switch (tuning)
                    {
                        case TuningType.Tuning2:
                            ((ITuningControls)View).AttachToolTips(Common.Tokens.TT_BUTTON_INCREASE_GAIN_2DB, Common.Tokens.TT_BUTTON_DECREASE_GAIN_2DB, side);
                            break;
                        case TuningType.Tuning3:
                            ((ITuningControls)View).AttachToolTips(Common.Tokens.TT_BUTTON_INCREASE_GAIN_1DB, Common.Tokens.TT_BUTTON_DECREASE_GAIN_1DB, side);
                            break;
                    }
                    break;
                case AmplificationStatePresenter.GridType.Mpo:
                    switch (tuning)
                    {
                        case TuningType.Tuning2:
                            ((ITuningControls)View).AttachToolTips(Common.Tokens.TT_BUTTON_INCREASE_MPO_2DB, Common.Tokens.TT_BUTTON_DECREASE_MPO_2DB, side);
                            break;
                        case TuningType.Tuning3:
                            ((ITuningControls)View).AttachToolTips(Common.Tokens.TT_BUTTON_INCREASE_MPO_1DB, Common.Tokens.TT_BUTTON_DECREASE_MPO_1DB, side);
                            break;
                    }
                    break;
            }
        }

        /// <summary>
        /// When initializing a views the undo meta data is set using this method, since the data is
        /// not available by then.
        /// </summary>
        /// <param name="grid">
        /// With this parameter the grid type can be set to distinguish between MPO and Response Copy changes.
        /// Pass no argument for the response curve.
        /// </param>
        public void SetUndoableActionTokens(AmplificationStatePresenter.GridType grid = AmplificationStatePresenter.GridType.Response)
        {
            var tokenCommonUp = Common.Tokens.UNDO_INCREASE_GAIN;
            var tokenCommonDown = Common.Tokens.UNDO_DECREASE_GAIN;
            switch (grid)
            {
                case AmplificationStatePresenter.GridType.Mpo:
                    tokenCommonUp = Common.Tokens.UNDO_INCREASE_MPO;
                    tokenCommonDown = Common.Tokens.UNDO_DECREASE_MPO;
                    break;
                case AmplificationStatePresenter.GridType.Response:
                    break;
            }
            // Tags are rebuilt with the current Session, so call this again whenever the grid type
            // changes between Response and MPO.
            trigCommonUp.Tag = UpdateHelper.GetUndoActionToken(tokenCommonUp, Session, Sides.Both);
            trigCommonDown.Tag = UpdateHelper.GetUndoActionToken(tokenCommonDown, Session, Sides.Both);

            trigLeftUp.Tag = UpdateHelper.GetUndoActionToken(tokenCommonUp, Session, Sides.Left);
            trigLeftDown.Tag = UpdateHelper.GetUndoActionToken(tokenCommonDown, Session, Sides.Left);

            trigRightUp.Tag = UpdateHelper.GetUndoActionToken(tokenCommonUp, Session, Sides.Right);
            trigRightDown.Tag = UpdateHelper.GetUndoActionToken(tokenCommonDown, Session, Sides.Right);
        }

        protected override void DoInitialize()
        {
            base.DoInitialize();
            // Every trigger field is dereferenced here, so all eight triggers and
            // boolSidesAreCoupled must be assigned before initialization, or this throws a
            // NullReferenceException.
            boolSidesAreCoupled.SelectionChanged += BoolSidesAreCoupled_SelectionChanged;
            trigCommonUp.Click += TrigCommonUp_Click;
            trigCommonDown.Click += TrigCommonDown_Click;
            trigLeftUp.Click += TrigLeftUp_Click;
            trigLeftDown.Click += TrigLeftDown_Click;
            trigRightUp.Click += TrigRightUp_Click;
            trigRightDown.Click += TrigRightDown_Click;
            // Both compression triggers share one handler, which only forwards the sender to the
            // CompressionRatioVisibleChanged event and changes no data itself.
            trigCompressionLeft.Click += TrigCompression_Click;
            trigCompressionRight.Click += TrigCompression_Click;
        }

        protected override void OnActivate()
        {
            base.OnActivate();
            // Any tuning type other than Tuning2 falls through to Tuning3, so an unexpected value
            // silently binds the Tuning3 data.
            _blTuning = _tuningType == TuningType.Tuning2 ? Session.Fitting.Slots.Active.Tuning2 : Session.Fitting.Slots.Active.Tuning3;
            // A side that the session lacks is stored as null rather than left out, so HasSides
            // can index the dictionary without a KeyNotFoundException.
            _blResponse[Sides.Left] = Session.AvailableSides.HasLeft ? _blTuning[Side.Left].TuningControl : null;
            _blResponse[Sides.Right] = Session.AvailableSides.HasRight ? _blTuning[Side.Right].TuningControl : null;
            _blResponse[Sides.Both] = Session.AvailableSides.HasBoth ? _blTuning.Both.TuningControl : null;
            // The same handler is hooked to several sources, so one backend change can call
            // DoUpdate more than once; each run recomputes all state and is harmless to repeat.
            _blTuning.ChildChanged += Tuning_Changed;
            _blTuning.NodeChanged += Tuning_Changed;
            Session.NodeChanged += Tuning_Changed;
            foreach (var side in Session.AvailableSides)
            {
                _blTuning[side].MpoGrid.NodeChanged += Tuning_Changed;
                _blTuning[side].ResponseGrid.NodeChanged += Tuning_Changed;
            }
            // Runs once after subscribing, so the buttons show the current backend state before
            // any change event arrives.
            DoUpdate();
        }

        /// <summary>
        /// Takes the session's sides again, as activation takes them, when they changed since (a detection).
        /// </summary>
        public void UpdateSides()
        {
            if (IsActive && (HasSides(Sides.Left) != Session.AvailableSides.HasLeft || HasSides(Sides.Right) != Session.AvailableSides.HasRight))
            {
                Deactivate();
                Activate();
            }
        }

        protected override void OnDeactivate()
        {
            // Deactivation can happen without a matching activation or after the session is gone,
            // so each unsubscribe is guarded and the cached state is still reset afterwards.
            if (Session != null)
            {
                Session.NodeChanged -= Tuning_Changed;
                if (_blTuning != null)
                {
                    _blTuning.ChildChanged -= Tuning_Changed;
                    _blTuning.NodeChanged -= Tuning_Changed;
                    foreach (var side in Session.AvailableSides)
                    {
                        _blTuning[side].MpoGrid.NodeChanged -= Tuning_Changed;
                        _blTuning[side].ResponseGrid.NodeChanged -= Tuning_Changed;
                    }
                }
            }
            _blTuning = null;
            // Clearing leaves no keys at all, so HasSides and DoUpdate would throw
            // KeyNotFoundException until OnActivate runs again.
            _blResponse.Clear();
            base.OnDeactivate();
        }
        
        protected void DoUpdate()
        {
            // Coupling takes effect only if it is both selected for the slots and allowed by the
            // active slot; otherwise the per-side buttons are shown even while the coupled toggle
            // stays selected.
            var coupled = Session.Fitting.Slots.Data.SidesAreCoupled && Session.Fitting.Slots.Active.Data.SidesCanBeCoupled;
            trigCommonDown.Visible = coupled;
            trigCommonUp.Visible = coupled;
            trigLeftDown.Visible = HasSides(Sides.Left) && !coupled;
            trigLeftUp.Visible = HasSides(Sides.Left) && !coupled;
            trigRightDown.Visible = HasSides(Sides.Right) && !coupled;
            trigRightUp.Visible = HasSides(Sides.Right) && !coupled;
            
            if (coupled)
            {
                // The enabled state comes from the backend Both control, so a limit reached on the
                // combined data disables the button instead of clamping per side.
                UpdateEnabled(trigCommonDown,_blResponse[Sides.Both].Data.CanDecrease, checkPassWordExpiry:true);
                UpdateEnabled(trigCommonUp, _blResponse[Sides.Both].Data.CanIncrease, checkPassWordExpiry: true);
            }
            else
            {
                // Visibility set above only tests the session sides; this also demands that the
                // active slot have the side, and it overrides the earlier values.
                if (HasSides(Sides.Left) && Session.Fitting.Slots.Active.AvailableSides.Contains(Sides.Left))
                {
                    trigLeftDown.Visible = true;
                    UpdateEnabled(trigLeftDown, _blResponse[Sides.Left].Data.CanDecrease, checkPassWordExpiry: true);
                    trigLeftUp.Visible = true;
                    UpdateEnabled(trigLeftUp, _blResponse[Sides.Left].Data.CanIncrease, checkPassWordExpiry: true);
                }
                else
                {
                    trigLeftDown.Visible = false;
                    trigLeftUp.Visible = false;
                }
                if (HasSides(Sides.Right) && Session.Fitting.Slots.Active.AvailableSides.Contains(Sides.Right))
                {
                    trigRightDown.Visible = true;
                    UpdateEnabled(trigRightDown, _blResponse[Sides.Right].Data.CanDecrease, checkPassWordExpiry: true);
                    trigRightUp.Visible = true;
                    UpdateEnabled(trigRightUp, _blResponse[Sides.Right].Data.CanIncrease, checkPassWordExpiry: true);
                }
                else
                {
                    trigRightDown.Visible = false;
                    trigRightUp.Visible = false;
                }
            }
            // This mirrors the backend value into the toggle, and the guard in
            // BoolSidesAreCoupled_SelectionChanged keeps that write from echoing back into the
            // backend.
            boolSidesAreCoupled.Selected = Session.Fitting.Slots.Data.SidesAreCoupled;
            boolSidesAreCoupled.Visible = Session.Fitting.Slots.Active.AvailableSides.HasBoth;
            trigCompressionLeft.Visible = Session.Fitting.Slots.Active.AvailableSides.HasLeft;
            trigCompressionRight.Visible = Session.Fitting.Slots.Active.AvailableSides.HasRight;
        }

        protected override void DoDisposeManagedResources()
        {
            // Only the session subscription is removed here; the tuning and grid subscriptions are
            // left to OnDeactivate.
            Session.NodeChanged -= Tuning_Changed;
            base.DoDisposeManagedResources();
        }

        #region Event handlers

        void Tuning_Changed(object sender, EventArgs e)
        {
            // Session changes come in with other senders too, so only events raised by an ITuning
            // trigger a refresh; sides that a detection added or removed are taken first.
            if (sender is ITuning)
            {
                UpdateSides();
                DoUpdate();
            }
        }

		private void BoolSidesAreCoupled_SelectionChanged(object sender, EventArgs e)
		{
			// Writes only on a real difference, so setting Selected from DoUpdate does not open an
			// updater or log a press.
			if (Session.Fitting.Slots.Data.SidesAreCoupled != boolSidesAreCoupled.Selected)
			{
				using (Log.GetIndenter("TuningControlsPresenter.SidesAreCoupled {0}.", boolSidesAreCoupled.Selected ? "pressed" : "released"))
				{
					using (Session.GetUpdater())
					{
						Session.Fitting.Slots.Data.SidesAreCoupled = boolSidesAreCoupled.Selected;
					}
				}
			}
		}
		
        private void TrigCompression_Click(object sender, EventArgs eventArgs)
        {
			RaiseCompressionRatioVisibleChanged(sender);
        }

        private void TrigRightUp_Click(object sender, EventArgs e)
        {
            // When undo is not allowed the using block receives null, which C# accepts and skips
            // disposing, so the change runs with no undo scope. The Tag must hold the token set by
            // SetUndoableActionTokens; otherwise the scope gets null.
            using (((VclContext)Context).ActionManager.IsUndoAllowed ? ((VclContext)Context).ActionManager.GetUndoableActionScope((sender as IControl).Tag as Token?) : null)
            {
                _blResponse[Sides.Right].Data.Increase();
            }
        }

        private void TrigRightDown_Click(object sender, EventArgs e)
        {
            using (((VclContext)Context).ActionManager.IsUndoAllowed ? ((VclContext)Context).ActionManager.GetUndoableActionScope((sender as IControl).Tag as Token?) : null)
            {
                _blResponse[Sides.Right].Data.Decrease();
            }
        }

        private void TrigLeftUp_Click(object sender, EventArgs e)
        {
            using (((VclContext)Context).ActionManager.IsUndoAllowed ? ((VclContext)Context).ActionManager.GetUndoableActionScope((sender as IControl).Tag as Token?) : null)
            {
                _blResponse[Sides.Left].Data.Increase();
            }
        }

        private void TrigLeftDown_Click(object sender, EventArgs e)
        {
            using (((VclContext)Context).ActionManager.IsUndoAllowed ? ((VclContext)Context).ActionManager.GetUndoableActionScope((sender as IControl).Tag as Token?) : null)
            {
                _blResponse[Sides.Left].Data.Decrease();
            }
        }

        private void TrigCommonUp_Click(object sender, EventArgs e)
        {
            using (((VclContext)Context).ActionManager.IsUndoAllowed ? ((VclContext)Context).ActionManager.GetUndoableActionScope((sender as IControl).Tag as Token?) : null)
            {
                _blResponse[Sides.Both].Data.Increase();
            }
        }
        
        private void TrigCommonDown_Click(object sender, EventArgs e)
        {
            using (((VclContext)Context).ActionManager.IsUndoAllowed ? ((VclContext)Context).ActionManager.GetUndoableActionScope((sender as IControl).Tag as Token?) : null)
            {
                _blResponse[Sides.Both].Data.Decrease();
            }
        }
        #endregion Event handlers

        private bool HasSides(Sides sides)
        {
            // Throws KeyNotFoundException before OnActivate or after OnDeactivate, because the
            // dictionary is empty then.
            return _blResponse[sides] != null;
        }
    }
}
