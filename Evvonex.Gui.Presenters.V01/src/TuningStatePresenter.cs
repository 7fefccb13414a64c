using System;
using System.Collections.Generic;
using Evvonex.Common;
using Evvonex.Gui.BLFacade.V01;
using Evvonex.Gui.BLFacade.V01.Data;
using Evvonex.Gui.Common;

namespace Evvonex.Gui.Presenters.V01
{
    /// <summary>
    /// Abstract base class for StatePresenters that offer tuning functionality
    /// </summary>
    public abstract class TuningStatePresenter : FrameGraphsProgramsStatePresenter
    {
        private EventHandler _tuningTypeChanging;
        private EventHandler _tuningTypeChanged;

        /// <summary>
        /// Gets the tuning pages index mapping (per tuning type)
        /// </summary>
        protected readonly Dictionary<TuningType, int> TuningPageIndexes =
            new Dictionary<TuningType, int>();

        /// <summary>
        /// Initializes a new instance of the <see cref="TuningStatePresenter" /> class.
        /// </summary>
        /// <param name="showSubNavigation"><see cref="SubNavigationPresenter" />.</param>
        protected TuningStatePresenter(bool showSubNavigation)
            : base(showSubNavigation)
        {
        }

        /// <summary>
        /// Parameterless constructor for configurator.
        /// </summary>
        protected TuningStatePresenter()
        {
        }

        /// <summary>
        /// Occurs before the tuning type changes
        /// </summary>
        public event EventHandler TuningTypeChanging
        {
            add { _tuningTypeChanging += value; }
            remove { _tuningTypeChanging -= value; }
        }

        /// <summary>
        /// Occurs after the tuning type changed
        /// </summary>
        public event EventHandler TuningTypeChanged
        {
            add { _tuningTypeChanged += value; }
            remove { _tuningTypeChanged -= value; }
        }

        /// <summary>
        /// Gets the current audible slot or <see langword="null" />, if there is none
        /// </summary>
        private IAudibleSlot _slot;

        /// <summary>
        /// Gets the current tuning type
        /// </summary>
        private TuningType _tuningType;

        /// <summary>
        /// Gets or sets the current tuning type.
        /// </summary>
        /// <value>
        /// <see cref="TuningType"/>.
        /// </value>
        public TuningType TuningType
        {
            get
            {
                return _tuningType;
            }
            private set
            {
                // Rejects numeric values outside the enum, such as a cast integer, before any page
                // lookup.
                if (!Enum.IsDefined(typeof(TuningType), value))
                {
                    throw new ArgumentException(String.Format("'{0}' is not a valid TuningType.", value));
                }

                int selectedIndex;
                if (TuningPageIndexes.ContainsKey(value))
                {
                    selectedIndex = TuningPageIndexes[value];
                }
                else
                {
                    // A defined type with no registered page is an error. Derived screens must
                    // fill TuningPageIndexes before any type is set, including the NotSet value.
                    var errorMsg = Log.Error("TuningStatePresenter.TuningType: No page for {0}!", value);
                    throw new ArgumentException(errorMsg);
                }
                // The page is selected before the change check, so asking for the current type
                // again still brings its page to the front.
                this.SelectedIndex = selectedIndex;

                if (_tuningType != value)
                {
                    Log.DebugFlow("{0}.TuningType: Set value from '{1}' to '{2}'.",
                        GetType().Name, _tuningType, value);

                    // Changing handlers still read the old TuningType; Changed handlers read the
                    // new one.
                    OnTuningTypeChanging(EventArgs.Empty);
                    _tuningType = value;
                    OnTuningTypeChanged(EventArgs.Empty);
                }

                // Written after the change events fire, so handlers of TuningTypeChanged still see
                // the old shared value. Setting the shared value raises
                // AmplificationTuningTypeChanged, which calls back into this setter with the same
                // value; that call only reselects the page, because the value already matches
                // _tuningType.
                RuntimePreferences.AmplificationTuningType = value;
            }
        }

        /// <summary>
        /// See <see cref="StatePresenterBase.DoInitialize" />.
        /// </summary>
        protected override void DoInitialize()
        {
            // Read before base.DoInitialize, so the slot is set before base initialization, which
            // may request response graphs.
            _slot = Session.Fitting.Slots.Audible;

            base.DoInitialize();
        }

        /// <summary>
        /// Activates the initial page.
        /// </summary>
        protected override void ActivateInitialPage()
        {
            // nothing to do. tuning room should activate the initial page.
        }

        /// <summary>
        /// See <see cref="StatePresenterBase.OnActivate"/>.
        /// </summary>
        protected override void OnActivate()
        {
            // reset trigger an activation sets the current index to -1,
            // in this step we have to check if there is an index
            if (this.SelectedIndex < 0 && TuningType == TuningType.NotSet)
            {
                // The shared setting decides the first type, so a newly opened screen starts in
                // the mode other screens use. If this screen has no page for it, the first of
                // Wizard, Expert and Brand with a page is used. If none has a page, the shared
                // value is kept and the setter throws.
                var initTuningType = RuntimePreferences.AmplificationTuningType;

                if (!TuningPageIndexes.ContainsKey(initTuningType))
                {
                    var tuningTypes = new[]
                    {
                        TuningType.Wizard,
                        TuningType.Expert,
                        TuningType.Brand
                    };

                    foreach (var tuningType in tuningTypes)
                    {
                        if (!TuningPageIndexes.ContainsKey(tuningType))
                        {
                            continue;
                        }

                        initTuningType = tuningType;
                        break;
                    }
                }

                this.TuningType = initTuningType;
            }

            base.OnActivate();

            // Subscribed only while active, and removed in OnDeactivate, so inactive screens
            // neither switch pages nor stay attached to the shared setting. Each activation must
            // be matched by a deactivation, or the handler is attached twice.
            RuntimePreferences.AmplificationTuningTypeChanged +=
                    this.RuntimePreferences_AmplificationTuningTypeChanged;
        }

        /// <summary>
        /// Gets the BL response graph of the current audible slot.
        /// </summary>
        /// <param name="side"><see cref="Side"/>.</param>
        /// <returns><see cref="IResponseGraph"/>.</returns>
        protected override IResponseGraph GetBLResponseGraph(Side side)
        {
            // Throws a NullReferenceException if the fitting had no audible slot when this
            // presenter was initialized.
            return this._slot[side].Graph;
        }

        /// <summary>
        /// See <see cref="StatePresenterBase.OnDeactivate"/>.
        /// </summary>
        protected override void OnDeactivate()
        {
            RuntimePreferences.AmplificationTuningTypeChanged -=
                this.RuntimePreferences_AmplificationTuningTypeChanged;
            base.OnDeactivate();
        }

        /// <summary>
        /// Handles the AmplificationTuningTypeChanged event of the RuntimePreferences control.
        /// Sets the TuningType off all (other) StatePresenter instances
        /// </summary>
        /// <param name="sender">
        /// <see langword="sender"/> parameter.
        /// </param>
        /// <param name="e">
        /// <see langword="e"/> parameter.
        /// </param>
        /// <remarks>
        /// using RuntimePreferences to notify other instances (like in multiscreen) to set
        /// the tuningType
        /// </remarks>
        private void RuntimePreferences_AmplificationTuningTypeChanged(object sender, EventArgs e)
        {
            this.TuningType = RuntimePreferences.AmplificationTuningType;
        }

        /// <summary>
        /// Activates the page for the given index.
        /// </summary>
        /// <param name="index">Index of the page to activate. In range of [0 .. Count).</param>
        /// <param name="forceActivation">Flag, if activation is enforced.</param>
        protected override void ActivatePage(int index, bool forceActivation)
        {
            base.ActivatePage(index, forceActivation);

            // update the tuning type
            foreach (var pageIndex in this.TuningPageIndexes)
            {
                if (pageIndex.Value != index)
                {
                    continue;
                }

                // Setting TuningType selects the page again through SelectedIndex; with an
                // unchanged type it fires no change events. If several types map to this index,
                // the last match in the dictionary's enumeration order wins.
                TuningType = pageIndex.Key;
            }
        }

        /// <summary>
        /// Called before the tuning type changes.
        /// </summary>
        /// <param name="e"><see cref="EventArgs" />.</param>
        protected virtual void OnTuningTypeChanging(EventArgs e)
        {
            if (_tuningTypeChanging == null)
            {
                return;
            }

            // The handler list is read twice, so a handler removed from another thread between the
            // null check and the call could still run, or the call could throw.
            this._tuningTypeChanging(this, e);
        }

        /// <summary>
        /// Called when the tuning type has changed.
        /// </summary>
        /// <param name="e"><see cref="EventArgs" />.</param>
        protected virtual void OnTuningTypeChanged(EventArgs e)
        {
            if (_tuningTypeChanged == null)
            {
                return;
            }

            this._tuningTypeChanged(this, e);
        }
    }
}
