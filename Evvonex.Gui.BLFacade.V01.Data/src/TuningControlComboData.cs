/*
 * Combines an MPO tuning control and a response tuning control for one slot and side set into a
 * single tuning control that forwards to whichever of the two is active. The object is built empty
 * and must receive both controls through Configure exactly once; from then on it re-raises their
 * Changed events as its own. The nested selection wrappers let a grid address one of the two
 * controls. Setting a non-null selection through a wrapper makes that wrapper's control the active
 * one, and Increase, Decrease, Level, Target and the selection properties then use it.
 */
using System;
using Evvonex.Gui.Common;
using Evvonex.Common;

namespace Evvonex.Gui.BLFacade.V01.Data
{
    /// <see cref="BF.Gui.BLFacade.TuningControlData"/>
    internal class TuningControlComboData: BaseData, ITuningControlData, IBaseData, IDisposable
    {
        #region Interface

        internal TuningControlComboData( SessionNode session, SlotId slotId, Sides sides, TuningType tuningType )
            : base( session )
        {
            _slotsData = (SlotsData)session.Fitting.Slots.Data;
            _tuningType = tuningType;
            _slotId = slotId;
            _sides = sides;
        }

        internal bool NeedsConfiguring
        {
            [System.Diagnostics.DebuggerStepThrough]
            get
            {
              return _mpoControl == null || _responseControl == null;
            }
        }

        internal void Configure( TuningControlData mpoControlData, TuningControlData responseControlData )
        {
            // A second call throws instead of replacing the pair, so the Changed subscriptions on
            // the stored controls are never orphaned by a later call.
            if( !NeedsConfiguring )
            {
                throw new InvalidOperationException( string.Format( "{0}: has already been configured!", this ) );
            }

            _mpoControl = mpoControlData;
            _responseControl = responseControlData;
            // Changes in either control, active or not, are re-raised as a change of this combined
            // object.
            _mpoControl.Changed += RaiseChanged;
            _responseControl.Changed += RaiseChanged;
            Log.DebugFlow( "{0} configured", this );
        }

        protected override void DoDisposeManagedResources()
        {
            // The null checks cover disposal of an object that was never configured.
            if( _mpoControl != null ) _mpoControl.Changed -= RaiseChanged;
            if( _responseControl != null ) _responseControl.Changed -= RaiseChanged;
            base.DoDisposeManagedResources();
        }

        #endregion

        #region ITuningControlData implementation

        public override string ToString()
        {
            return string.Format( "{0}_{6}( {1}, {2}, {3}, _mpoControl_{4}{5}, _responseControl_{6}{7}_{8} )", base.ToString(), ActualSlot, _sides, _tuningType,
                                  _mpoControl == null ? 0 : _mpoControl.GetHashCode(), _activeControl == _mpoControl ? "*" : "",
                                  _responseControl == null ? 0 : _responseControl.GetHashCode(), _activeControl == _responseControl ? "*" : "",
                                  GetHashCode() );
        }

        public bool IsAvailable
        {
            // Available when the sides the slot currently offers include this object's sides
            // value.
            get { return _slotsData.GetSides( _slotId ).Contains( _sides ); }
        }

        public bool CanIncrease
        {
            // Guarded against the state before any selection was made. Increase, Decrease, Level
            // and Target have no such guard and need an active control, which exists only after a
            // non-null selection was set through a selection wrapper.
            get { return ActiveControl != null && ActiveControl.CanIncrease; }
        }

        public bool CanDecrease
        {
            get { return ActiveControl != null && ActiveControl.CanDecrease; }
        }

        public void Increase()
        {
            ActiveControl.Increase();
        }

        public void Decrease()
        {
            ActiveControl.Decrease();
        }
        
        public Matrix<bool> ControlSelection
        {
            get { return ActiveControl != null ? ActiveControl.ControlSelection : null; }
        }

        public SelectionBounds ControlSelectionBounds
        {
            get { return ActiveControl != null ? ActiveControl.ControlSelectionBounds : null; }
        }

        public int Level
        {
            get { return ActiveControl.Level; }
        }

        public int Target
        {
            get { return ActiveControl.Target; }
        }

        #endregion

        /// <summary>
        /// Stateless view onto one of the owner's two controls; the subclass picks which one. The
        /// control is looked up on each call, so the owner must be configured before any member is
        /// used.
        /// </summary>
        abstract internal class TuningSelectionControl
        {
            protected TuningSelectionControl( TuningControlComboData impl )
            {
            _impl = impl;
            }
#region ISimpleTuningControl implementation

            public bool IsValidSelection( Matrix<bool> selection )
            {
return TuningControlData.IsValidSelection( selection );
            }

            public Matrix<bool> Selection
            {
                get
                {
return TuningControlData.Selection;
                }

                set
                {
// A non-null selection switches the owner's active control to this wrapper's control before the
// selection is applied. Null clears the selection but leaves the active control as it was.
if( value != null ) _impl.ActiveControl = TuningControlData;
        TuningControlData.Selection = value;
                }
            }

            /// <summary>
            /// Handlers are attached directly to the underlying control, so a handler added through
            /// one wrapper instance can be removed through another wrapper for the same control.
            /// </summary>
            public event EventHandler SelectionChanged
            {
                add
                {
TuningControlData.SelectionChanged += value;
                }

                remove
                {
TuningControlData.SelectionChanged -= value;
                }
            }

            #endregion

            protected abstract TuningControlData TuningControlData
            {
                get;
            }

            public string ActualSlot
            {
                get
                {
                return TuningControlData.ActualSlot;
                }
            }

            protected readonly TuningControlComboData _impl;
        }
        private class _MpoSelectionControl: TuningSelectionControl
        {
            public _MpoSelectionControl( TuningControlComboData impl )
                : base( impl )
            {
            }

            protected override TuningControlData TuningControlData
            {
                get { return _impl._mpoControl; }
            }

            public override string ToString()
            {
                return string.Format( "MpoSelection of {0}", _impl );
            }
        }

        private class _ResponseSelectionControl: TuningSelectionControl
        {
            public _ResponseSelectionControl( TuningControlComboData impl )
                : base( impl )
            {
            }

            protected override TuningControlData TuningControlData
            {
                get { return _impl._responseControl; }
            }

            public override string ToString()
            {
                return string.Format( "ResponseSelection of {0}", _impl );
            }
        }

        /// <summary>
        /// Each access builds a new wrapper. Wrappers keep only the owner reference, so distinct
        /// instances behave the same.
        /// </summary>
        internal TuningSelectionControl MpoSelectionControl
        {
            get { return new _MpoSelectionControl( this ); }
        }

        internal TuningSelectionControl ResponseSelectionControl
        {
            get { return new _ResponseSelectionControl( this ); }
        }

        private string ActualSlot
        {
            // Uses the active control's slot name. Falls back to the slot id text when no control
            // is active or the active one is neither of the pair.
            get { return _activeControl == null ? _slotId.ToString() : _activeControl == _mpoControl ? _mpoControl.ActualSlot : _activeControl == _responseControl ? _responseControl.ActualSlot : _slotId.ToString(); }
        }

        private TuningControlData ActiveControl
        {
            get
            {
              return _activeControl;
            }

            set
            {
              if( _activeControl != value )
              {
                Log.DebugFlow( "{0}._activeControl set to {1}", this, value );
              }
              _activeControl = value;
            }
        }

        private readonly SlotsData _slotsData;
        private readonly TuningType _tuningType;
        private readonly SlotId _slotId;
        private readonly Evvonex.Common.Sides _sides;
        /// <summary>
        /// _activeControl is either null or one of the other two references; it starts null and is
        /// set only through the selection wrappers.
        /// </summary>
        private TuningControlData _mpoControl, _responseControl, _activeControl;
    }
}
