/*
 * Wraps eight view buttons in private trigger adapters once the view exists, so each click and
 * hover reaches the presenter tagged with a control type and a direction. There is an up/down or
 * left/right pair for each of MPO, own voice, sound and volume. On activation it takes the tuning
 * node for its Side from the session's active slot, subscribes to its change events, and enables
 * each button from that node's CanIncrease/CanDecrease flags. A click looks up the control's data,
 * opens an undoable action scope labelled with a per-button token, and calls Increase or Decrease
 * inside it. Hovering raises SelectionChanged with the control's selection bounds on enter and
 * null bounds on leave.
 */
using System;
using System.Linq;
using Evvonex.Gui.BLFacade.V01;
using Evvonex.Gui.BLFacade.V01.Data;
using Evvonex.Common;
using Evvonex.Vcl.Common;
using Evvonex.Localization;
using Evvonex.Gui.Common;

namespace Evvonex.Gui.Presenters.V01
{
    public class Tuning1ControlsPresenter : BasePresenter, ISideAware
    {
        #region --- Fields & Enums ---

        /// <summary>
        /// GetTuningControlData uses the member name from ToString() as the child key in the tuning
        /// node, so renaming a member changes which child is looked up.
        /// </summary>
        public enum Tuning1ControlType
        {
            Mpo = 0,
            OwnVoice,
            Sound,
            Volume
        }

        /// <summary>
        /// Sound has no up/down pair: its left button is wired as Decrease and its right button as
        /// Increase.
        /// </summary>
        public enum TuningAction
        {
            Increase = 0,
            Decrease,
        }

        /// <summary>
        /// Forwards state such as Enabled, Visible, Tag, Token and Text to the wrapped button. It
        /// re-raises the button's Click, MouseEnter and MouseLeave with itself as sender, so
        /// presenter handlers can read Tuning1ControlType and TuningAction. MouseUp and MouseDown
        /// handlers are attached directly to the wrapped button, so their sender is that button,
        /// not the adapter.
        /// </summary>
        private class Tuning1Trigger : ITrigger
        {
            #region --- Ctor ---

            public Tuning1Trigger(ITrigger button, Tuning1ControlType tuning1ControlType, TuningAction tuningAction, Tuning1ControlsPresenter parent)
            {
                Button = button;
                Tuning1ControlType = tuning1ControlType;
                TuningAction = tuningAction;
                // The lambdas discard the button's sender and pass this adapter instead. The
                // handler fields they invoke already hold empty delegates, because field
                // initializers run before the constructor body.
                Button.Click += (sender, e) => OnClick(this, e);
                Button.MouseEnter += (sender, e) => OnMouseEnter(this, e);
                Button.MouseLeave += (sender, e) => OnMouseLeave(this, e);

                // The adapter subscribes the parent's private handlers to its own events, so these
                // handlers receive the adapter as sender.
                this.Click += parent.Tuning1TriggerPresenter_Click;
                this.MouseEnter += parent.Tuning1TriggerPresenter_MouseEnter;
                this.MouseLeave += parent.Tuning1TriggerPresenter_MouseLeave;
            }

            #endregion

            #region --- Properties ---

            private ITrigger Button
            {
                get;
                set;
            }

            public Tuning1ControlType Tuning1ControlType
            {
                get;
                private set;
            }

            public TuningAction TuningAction
            {
                get;
                private set;
            }

            #endregion
            
            #region --- Methods ---

            public bool Focus()
            {
                return Button.Focus();
            }

            public String Role
            {
                get;
                set;
            }

            #endregion

            #region --- Events ---
            public event EventHandler Click
            {
                add { OnClick += value; }
                remove { OnClick -= value; }
            }

            /// <summary>
            /// Starting with an empty delegate lets the forwarding lambdas call it with no null
            /// check, even when nothing has subscribed.
            /// </summary>
            private EventHandler OnClick = delegate { };

            public event EventHandler MouseEnter
            {
                add { OnMouseEnter += value; }
                remove { OnMouseEnter -= value; }
            }

            private EventHandler OnMouseEnter = delegate { };

            public event EventHandler MouseLeave
            {
                add { OnMouseLeave += value; }
                remove { OnMouseLeave -= value; }
            }

            private EventHandler OnMouseLeave = delegate { };

            /// <summary>
            /// Always false for this adapter, whatever the wrapped button reports.
            /// </summary>
            public bool IsOverHotTrackArea
            {
                get { return false; }
            }


            public event EventHandler<Evvonex.Common.EventArgs<MouseEventData>> MouseUp
            {
                add { Button.MouseUp += value; }
                remove { Button.MouseUp -= value; }
            }

            public event EventHandler<Evvonex.Common.EventArgs<MouseEventData>> MouseDown
            {
                add { Button.MouseDown += value; }
                remove { Button.MouseDown -= value; }
            }

            #endregion

            #region IControl Members

            public bool Enabled
            {
                get
                {
                    return Button.Enabled;
                }
                set
                {
                    // Raises EnabledChanged only on an actual change; assigning the current value
                    // does nothing.
                    if (Button.Enabled != value)
                    {
                        Button.Enabled = value;
                        OnEnabledChanged(System.EventArgs.Empty);
                    }
                }
            }

            public bool Visible
            {
                get
                {
                    return Button.Visible;
                }
                set
                {
                    Button.Visible = value;
                }
            }

            public object Tag
            {
                get
                {
                    return Button.Tag;
                }
                set
                {
                    Button.Tag = value;
                }
            }

            /// <summary>
            /// Raised by the adapter's own Enabled setter, not forwarded from the wrapped button.
            /// </summary>
            public event EventHandler EnabledChanged;

            #endregion

            public void Dispose()
            {
            }

            public Token? Token
            {
                get
                {
                    return Button.Token;
                }
                set
                {
                    Button.Token = value;
                }
            }

            public string Text
            {
                get
                {
                    return Button.Text;
                }
                set
                {
                    Button.Text = value;
                }
            }

            private void OnEnabledChanged(System.EventArgs e)
            {
                if (EnabledChanged != null)
                {
                    EnabledChanged(this, e);
                }
            }

        }

        /// <summary>
        /// The view assigns these as plain triggers, then DoInitializeAfterView replaces each with
        /// an adapter wrapping it. After that, GetTooltipToken compares click senders against these
        /// fields by reference.
        /// </summary>
        public ITrigger btnUpMPO;
        public ITrigger btnDownMPO;
        public ITrigger btnUpOwnVoice;
        public ITrigger btnDownOwnVoice;
        public ITrigger btnLeftSound;
        public ITrigger btnRightSound;
        public ITrigger btnUpVolume;
        public ITrigger btnDownVolume;

        /// <summary>
        /// Defaults to Both; OnActivate and GetTuningControlData choose the Both node or a
        /// single-side node from it.
        /// </summary>
        private Side _side = Side.Both;

        /// <summary>
        /// Subscribers get the hovered control's selection bounds and the current sides.
        /// </summary>
        internal event EventHandler<CurveSelectionChangedEventArgs> SelectionChanged;

        /// <summary>
        /// Assigned in OnActivate; UpdateControls and OnDeactivate read it, so OnDeactivate relies
        /// on an earlier OnActivate.
        /// </summary>
        ITuning1Side _tuning1 = null;

        #endregion

        #region --- Ctor ---

        public Tuning1ControlsPresenter()
            : base()
        {

        }

        #endregion

        protected override void DoInitializeAfterView()
        {
            base.DoInitializeAfterView();

            // Each field is read as the wrapped button before it is overwritten with the adapter.
            // This must run after base initialization so that the view has already filled the
            // fields.
            btnUpMPO = new Tuning1Trigger(btnUpMPO, Tuning1ControlType.Mpo, TuningAction.Increase, this);
            btnDownMPO = new Tuning1Trigger(btnDownMPO, Tuning1ControlType.Mpo, TuningAction.Decrease, this);
            btnUpOwnVoice = new Tuning1Trigger(btnUpOwnVoice, Tuning1ControlType.OwnVoice, TuningAction.Increase, this);
            btnDownOwnVoice = new Tuning1Trigger(btnDownOwnVoice, Tuning1ControlType.OwnVoice, TuningAction.Decrease, this);
            btnLeftSound = new Tuning1Trigger(btnLeftSound, Tuning1ControlType.Sound, TuningAction.Decrease, this);
            btnRightSound = new Tuning1Trigger(btnRightSound, Tuning1ControlType.Sound, TuningAction.Increase, this);
            btnUpVolume = new Tuning1Trigger(btnUpVolume, Tuning1ControlType.Volume, TuningAction.Increase, this);
            btnDownVolume = new Tuning1Trigger(btnDownVolume, Tuning1ControlType.Volume, TuningAction.Decrease, this);

        }

        #region --- Do Methods ---

        /// <summary>
        /// Side property setter.
        /// See <see cref="Evvonex.Common.ISideAware"/>
        /// </summary>
        public Side Side
        {
            get
            {
                return _side;
            }
            set
            {
                _side = value;
            }
        }

        protected override void OnActivate()
        {
            base.OnActivate();

            InitializeTuningNode();

            // One handler covers both events, so any child or node change refreshes every button's
            // enabled state.
            _tuning1.ChildChanged += Tuning_Changed;
            _tuning1.NodeChanged += Tuning_Changed;

            // Refreshes only when Side is Both or the active slot offers that side. Otherwise the
            // buttons keep their current enabled state.
            if (Side == Side.Both ||
                Session.Fitting.Slots.Active.AvailableSides.Contains((Sides)Side))
            {
                UpdateControls();
            }
        }

        protected override void OnDeactivate()
        {
            _tuning1.ChildChanged -= Tuning_Changed;
            _tuning1.NodeChanged -= Tuning_Changed;

            base.OnDeactivate();
        }

        #endregion

        #region --- Events ---

        private void Tuning1TriggerPresenter_Click(object sender, EventArgs e)
        {
            if (sender != null && sender is Tuning1Trigger)
            {
                Tuning1Trigger triggerPresenter = sender as Tuning1Trigger;
                ITuningControlData controlData = GetTuningControlData(triggerPresenter);

                // The undo scope is labelled with this button's token and the current sides, and
                // 750 is passed as its second argument. It is opened before the null check, so a
                // scope is created even when no control data is found. It is disposed after
                // Increase or Decrease returns.
                using (((VclContext)Context).ActionManager.GetUndoableActionScope(UpdateHelper.GetUndoActionToken(GetTooltipToken(triggerPresenter), Session, GetCurrentSides()), 750))
                {
                    if (controlData != null)
                    {
                        // Only the two defined actions are handled; any other value changes
                        // nothing.
                        switch (triggerPresenter.TuningAction)
                        {
                            case TuningAction.Increase:
                                controlData.Increase();
                                break;
                            case TuningAction.Decrease:
                                controlData.Decrease();
                                break;
                        }
                    }

                }
            }
        }

        private void Tuning1TriggerPresenter_MouseEnter(object sender, EventArgs e)
        {
            if (sender != null && sender is Tuning1Trigger)
            {
                OnHover(sender as Tuning1Trigger, true);
            }
        }


        private void Tuning1TriggerPresenter_MouseLeave(object sender, EventArgs e)
        {
            if (sender != null && sender is Tuning1Trigger)
            {
                OnHover(sender as Tuning1Trigger, false);
            }
        }

        private void Tuning_Changed(object sender, EventArgs e)
        {
            UpdateControls();
        }

        private void OnHover(Tuning1Trigger triggerPresenter, bool isEnter)
        {
            // With no subscribers, the control data lookup is skipped entirely.
            if (SelectionChanged != null)
            {
                ITuningControlData controlData = GetTuningControlData(triggerPresenter);
                if (controlData != null)
                {
                    SelectionBounds controlSelectionBounds = null;
                    if (isEnter)
                    {
                        controlSelectionBounds = controlData.ControlSelectionBounds;
                    }
                    // On leave, controlSelectionBounds stays null, so subscribers receive null
                    // bounds.
                    SelectionChanged(this, new CurveSelectionChangedEventArgs(controlSelectionBounds, GetCurrentSides()));
                }
            }
        }

        #endregion

        #region --- Private Methods ---

        private void UpdateControls()
        {
            // The whole block depends only on MPO availability. When MPO is unavailable, no button
            // is updated, including the volume, sound and own-voice buttons.
            if (_tuning1.Mpo.Data.IsAvailable)
            {
                btnUpMPO.Enabled = _tuning1.Mpo.Data.CanIncrease;
                btnDownMPO.Enabled = _tuning1.Mpo.Data.CanDecrease;
                btnUpOwnVoice.Enabled = _tuning1.OwnVoice.Data.CanIncrease;
                btnDownOwnVoice.Enabled = _tuning1.OwnVoice.Data.CanDecrease;
                btnLeftSound.Enabled = _tuning1.Sound.Data.CanDecrease;
                btnRightSound.Enabled = _tuning1.Sound.Data.CanIncrease;
                btnUpVolume.Enabled = _tuning1.Volume.Data.CanIncrease;
                btnDownVolume.Enabled = _tuning1.Volume.Data.CanDecrease;
            }
        }

        /// <summary>
        /// Maps Side to Sides by name. Any Side other than Left or Right, including Both, yields
        /// Sides.Both.
        /// </summary>
        private Sides GetCurrentSides()
        {
            Sides sides = Sides.Both;
            if (Side == Side.Left)
            {
                sides = Sides.Left;
            }
            else if (Side == Side.Right)
            {
                sides = Sides.Right;
            }
            return sides;
        }

        /// <summary>
        /// Resolves the node from the session on every call instead of using the cached _tuning1.
        /// For example, with Side Left and the sound buttons, it reads Tuning1[Sides.Left]["Sound"]
        /// and returns its Data. It returns null if no node was resolved.
        /// </summary>
        private ITuningControlData GetTuningControlData(Tuning1Trigger triggerPresenter)
        {
            ITuning1Side tuning1 = null;
            ITuningControlData controlData = null;

            switch (Side)
            {
                case Side.Left:
                case Side.Right:
                    tuning1 = Session.Fitting.Slots.Active.Tuning1[GetCurrentSides()];
                    break;
                case Side.Both:
                    tuning1 = Session.Fitting.Slots.Active.Tuning1.Both;
                    break;
            }

            if (tuning1 != null)
            {
                // The cast throws if the named child does not implement ITuningControl.
                controlData = ((ITuningControl)tuning1[triggerPresenter.Tuning1ControlType.ToString()]).Data;
            }

            return controlData;
        }

        /// <summary>
        /// For Left and Right this casts Side to Sides directly, so it depends on the two enums
        /// sharing underlying values, whereas GetCurrentSides maps them by name.
        /// </summary>
        private void InitializeTuningNode()
        {
            if (Side == Side.Both)
            {
                _tuning1 = Session.Fitting.Slots.Active.Tuning1.Both;
            }
            else
            {
                _tuning1 = Session.Fitting.Slots.Active.Tuning1[(Sides)Side];
            }
        }

        /// <summary>
        /// Matches the sender against the adapter fields by reference; for example, the right sound
        /// button yields UNDO_SOUND_BRIGHTER. Any other trigger gets a formatted token built from
        /// its ToString().
        /// </summary>
        private Token GetTooltipToken(Tuning1Trigger triggerPresenter)
        {
            if (triggerPresenter == btnUpMPO)
                return Tokens.UNDO_INCREASE_MPO;

            if (triggerPresenter == btnDownMPO)
                return Tokens.UNDO_DECREASE_MPO;

            if (triggerPresenter == btnUpOwnVoice)
                return Tokens.UNDO_OWN_VOICE_UP;

            if (triggerPresenter == btnDownOwnVoice)
                return Tokens.UNDO_OWN_VOICE_DOWN;

            if (triggerPresenter == btnLeftSound)
                return Tokens.UNDO_SOUND_FULLER;

            if (triggerPresenter == btnRightSound)
                return Tokens.UNDO_SOUND_BRIGHTER;

            if (triggerPresenter == btnUpVolume)
                return Tokens.UNDO_VOLUME_UP;

            if (triggerPresenter == btnDownVolume)
                return Tokens.UNDO_VOLUME_DOWN;

            return new Token("Unknown token for {0}", new object[] { triggerPresenter.ToString() });
        }

        #endregion

    }
}
