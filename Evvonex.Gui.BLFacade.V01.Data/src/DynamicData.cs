/*
 * Gives the GUI access to one named BL features control, bound to no slot, to the active slot or
 * to one specific slot. GetBlFeaturesControl creates the control on first use from a binaural
 * target over the slot names involved, and SetUp then copies the session's side-coupling choice
 * into it and subscribes to its change events. An active-slot change, a side-coupling change, a
 * feature change or FeatureChanged each run TearDown and RaiseChanged. This disposes the per-id
 * Dynamic wrappers and the control, so the next access builds them again. ControlsData is the
 * slotless variant and uses "DeviceControl" as its default control name.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics;
using Evvonex.Common;
using Evvonex.Bl.Fitting.Slotconceptcontrol;
using Evvonex.Bl.Fitting.Slotconceptcontrol.Featurescontrol;

namespace Evvonex.Gui.BLFacade.V01.Data
{
    #region class DynamicData

    public class DynamicData : BaseData, IDynamicData
    {
        #region construction / destruction

        public DynamicData(SessionNode session, SlotId slotId, string controlName) 
            : this(session, slotId, controlName, false)
        {
        }
        public DynamicData(SessionNode session, string controlName) 
            : this(session, SlotId.NoSlot, controlName, false)
        {
        }
        /// <summary>
        /// Slot events drive rebuilds: an Active binding listens to ActiveSlotChanged and
        /// SidesAreCoupledChanged, any other slot only to SidesAreCoupledChanged, and NoSlot to
        /// neither. The program-linking flag only matters for Active, where it widens the target to
        /// every affected slot.
        /// </summary>
        protected internal DynamicData(SessionNode session, SlotId slotId, string controlName, bool supportsProgramLinking)
            : base(session)
        {
            _slotsData = (SlotsData)session.Fitting.Slots.Data;
            _slotId = slotId;
            _controlName = controlName;
            _supportsProgramLinking = supportsProgramLinking;

            if (_slotId != SlotId.NoSlot)
            {
                if (_slotId == SlotId.Active)
                {
                    _slotsData.ActiveSlotChanged += this.SlotsData_ActiveSlotOrSidesAreCoupledChanged;
                }
                _slotsData.SidesAreCoupledChanged += this.SlotsData_ActiveSlotOrSidesAreCoupledChanged;
            }
        }

        /// <summary>
        /// Called only right after a control was created. The control's coupling is overwritten
        /// only when it can be set and differs from SlotsData.SidesAreCoupled. SideCouplingChanged
        /// is subscribed only when the control supports coupling.
        /// </summary>
        [DebuggerStepThrough]
        protected virtual void SetUp()
        {
            using (GetUpdater())
            {
                if (BlFeaturesControl.HasSideCoupling())
                {
                    if (BlFeaturesControl.CanSetSideCoupling() && BlFeaturesControl.GetSideCoupling() != _slotsData.SidesAreCoupled)
                    {
                        BlFeaturesControl.SetSideCoupling(_slotsData.SidesAreCoupled);
                    }
                    BlFeaturesControl.SideCouplingChanged += this.BlFeaturesControl_Changed;
                }
            }
            BlFeaturesControl.FeatureListChanged += this.BlFeaturesControl_Changed;
            BlFeaturesControl.FeaturesChanged    += this.BlFeaturesControl_Changed;
        }
        /// <summary>
        /// The wrapper cache is emptied, so the indexer creates new Dynamic objects afterwards. All
        /// three handlers are removed even if SideCouplingChanged was never added.
        /// </summary>
        [DebuggerStepThrough]
        private void TearDown()
        {
            foreach (KeyValuePair<string, Dynamic> dynamic in _dynamics)
            {
                dynamic.Value.Dispose();
            }
            _dynamics.Clear();

            if (_blFeaturesControl != null)
            {
                _blFeaturesControl.FeaturesChanged          -= this.BlFeaturesControl_Changed;
                _blFeaturesControl.FeatureListChanged       -= this.BlFeaturesControl_Changed;
                _blFeaturesControl.SideCouplingChanged      -= this.BlFeaturesControl_Changed;
                DisposeSafely(ref _blFeaturesControl);
            }
        }

        protected override void DoDisposeManagedResources()
        {
            _slotsData.ActiveSlotChanged              -= this.SlotsData_ActiveSlotOrSidesAreCoupledChanged;
            _slotsData.SidesAreCoupledChanged         -= this.SlotsData_ActiveSlotOrSidesAreCoupledChanged;

            TearDown();

            base.DoDisposeManagedResources();
        }

        #endregion


        #region IDynamicData members

        public SlotId SlotId
        {
            [DebuggerStepThrough]
            get { return _slotId; }
        }
        /// <summary>
        /// Uses the non-throwing path, so reading this property may create the control and run
        /// SetUp as a side effect.
        /// </summary>
        public virtual bool IsAvailable
        {
            get { return GetBlFeaturesControl(false) != null; }
        }

        public StringCollection IdList
        {
            [DebuggerStepThrough]
            get { return BlFeaturesControl.GetFeatureIdList(); }
        }
        /// <summary>
        /// Creates one Dynamic per id on first request and caches it until the next TearDown. The
        /// id is not checked against IdList, so any string produces a wrapper.
        /// </summary>
        public Common.ISidesBand this[string id]
        {
            [DebuggerStepThrough]
            get
            {
                if (!_dynamics.ContainsKey(id))
                {
                    _dynamics.Add(id, new Dynamic(SessionData, this, id));
                }
                return _dynamics[id];
            }
        }

        /// <summary>
        /// Walks IdList as it is when enumeration starts and yields the wrappers through the
        /// indexer, caching each of them.
        /// </summary>
        [DebuggerStepThrough]
        public IEnumerator<Common.ISidesBand> GetEnumerator()
        {
            foreach (string id in IdList)
            {
                yield return this[id];
            }
        }

        [DebuggerStepThrough]
        public bool Has(string id)
        {
            return IdList.Contains(id);
        }

        public bool SideCouplingVisible
        {
            [DebuggerStepThrough]
            get { return BlFeaturesControl.HasSideCoupling(); }
        }
        public bool SideCouplingEnabled
        {
            [DebuggerStepThrough]
            get { return BlFeaturesControl.CanSetSideCoupling(); }
        }
        /// <summary>
        /// The getter goes through the throwing BlFeaturesControl path. The setter does nothing
        /// unless the session has both sides. A missing, disabled or rejected coupling is only
        /// logged and never throws.
        /// </summary>
        public bool SideCouplingChecked
        {
            [DebuggerStepThrough]
            get { return BlFeaturesControl.GetSideCoupling(); }
            [DebuggerStepThrough]
            set
            {
                if (SessionData.AvailableSides.HasBoth)
                {
                    if (!SideCouplingVisible)
                    {
                        Log.DebugFlow("DynamicData.set_SideCouplingChecked: no SideCoupling in {0}.", SlotId);
                    }
                    else if (!SideCouplingEnabled)
                    {
                        Log.DebugFlow("DynamicData.set_SideCouplingChecked: SideCoupling disabled in {0}.", SlotId);
                    }
                    else if (!BlFeaturesControl.SetSideCoupling(value))
                    {
                        Log.Error("DynamicData.set_SideCouplingChecked: failed to SetSideCoupling({0}) on BL's {1}!",
                            value, _controlName);
                    }
                }
            }
        }

        #endregion


        #region internal members

        /// <summary>
        /// False in this class; derived classes can override it to force binaural handling.
        /// </summary>
        internal virtual bool ForceToBinaural
        {
            get { return false; }
        }

        internal IFeaturesControl BlFeaturesControl
        {
            [DebuggerStepThrough]
            get { return GetBlFeaturesControl(true); }
        }

        /// <summary>
        /// Rebuilds when no control exists or the BL has invalidated it; in the latter case
        /// TearDown first drops the stale control and its wrappers. Slot names come from the
        /// binding: NoSlot gives an empty list, Active gives either the affected-slot list (with
        /// program linking) or just the active slot's name, and a specific slot gives its single
        /// name. A null target always throws. A null control throws only when throwOnFailure is set
        /// and otherwise is returned as null.
        /// </summary>
        private IFeaturesControl GetBlFeaturesControl(bool throwOnFailure)
        {
            if (_blFeaturesControl == null || !_blFeaturesControl.IsObjectValid())
            {
                if (_blFeaturesControl != null)
                {
                    Log.Warning("DynamicData.BlFeaturesControl: BlFeaturesControl '{0}'/active was disposed by BL, refreshing...", _controlName);
                    TearDown();
                }

                StringCollection appliesToTheseSlotsBlNames = new StringCollection();

                switch (_slotId)
                {
                    case SlotId.NoSlot:
                        break;

                    case SlotId.Active:
                        if (_supportsProgramLinking) 
                        {
                            appliesToTheseSlotsBlNames = _slotsData.AffectedSlotNames;
                        }
                        else
                        {
                            appliesToTheseSlotsBlNames.Add(_slotsData.ActiveSlotName);
                        }
                        break;

                    default: // a specific slot
                        appliesToTheseSlotsBlNames.Add(_slotsData.GetSlotName(_slotId));
                        break;
                }

                // The target is disposed when this block ends, after the control has been created
                // from it.
                using (IControlTarget controlTarget = BlControlFactory.CreateBinauralTarget(appliesToTheseSlotsBlNames))
                {
                    if (controlTarget == null)
                    {
                        Log.Error("DynamicData.BlFeaturesControl failed to CreateBinauralTarget()!");
                        throw new ApplicationException("DynamicData.BlFeaturesControl failed to CreateBinauralTarget()!");
                    }
                    _blFeaturesControl = (IFeaturesControl)BlControlFactory.CreateControl(_controlName, controlTarget);
                    if (throwOnFailure && _blFeaturesControl == null)
                    {
                        string details = string.Format("DynamicData.BlFeaturesControl failed to CreateControl('{0}')!", _controlName);
                        Log.Error(details);
                        throw new ApplicationException(details);
                    }
                }

                if (_blFeaturesControl != null)
                {
                    SetUp();
                }
            }
            return _blFeaturesControl;
        }

        /// <summary>
        /// Internal hook that other objects can subscribe; it has the same effect as the BL and
        /// slot handlers below.
        /// </summary>
        internal void FeatureChanged(object sender, EventArgs e)
        {
            TearDown();
            RaiseChanged();
        }

        #endregion


        #region private members

        /// <summary>
        /// The slot binding may now point at different slots, so the control is discarded and
        /// rebuilt lazily on next use.
        /// </summary>
        private void SlotsData_ActiveSlotOrSidesAreCoupledChanged(object sender, EventArgs e)
        {
            TearDown();
            RaiseChanged();
        }

        private void BlFeaturesControl_Changed(object sender, EventArgs e)
        {
            TearDown();
            RaiseChanged();
        }

        #endregion


        #region private data

        /// <summary>
        /// Taken from the session's fitting in the constructor; it supplies slot names and the
        /// coupling state.
        /// </summary>
        private readonly SlotsData _slotsData;

        private readonly Dictionary<string, Dynamic> _dynamics = new Dictionary<string, Dynamic>();
        private readonly SlotId      _slotId;
        private readonly string      _controlName;
        private readonly bool        _supportsProgramLinking;

        /// <summary>
        /// Null until first use and after each TearDown; the BL can also invalidate it, which
        /// GetBlFeaturesControl detects.
        /// </summary>
        private IFeaturesControl _blFeaturesControl;

        #endregion
    }

    #endregion


    #region class ControlsData

    /// <summary>
    /// Always bound to NoSlot, so it never subscribes to slot events and its control targets an
    /// empty slot-name list.
    /// </summary>
    internal class ControlsData : DynamicData, IControlsData
    {
        internal ControlsData(SessionNode session)
            : base(session, SlotId.NoSlot, "DeviceControl", false)
        {
        }
        internal ControlsData(SessionNode session, string controlName)
            : base(session, SlotId.NoSlot, controlName, false)
        {
        }
    }

    #endregion
}
