/*
 * Page presenter for one step of a flow. It holds the common flow information and the left and
 * right side information, and keeps up to three child FlowStateInfoPresenter instances (common,
 * left, right) in step with them. Setting one of these properties to a different object unhooks
 * and disposes the old one, hands the new one to the matching child if that child already exists,
 * and hooks its events. Each event is routed to the child whose information is the sender.
 * Children are created lazily by their getters, which throw while the matching information is
 * unset; the first creation runs a fixed setup order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evvonex.Common;
using Evvonex.Gui.BLFacade.V01;
using Evvonex.Gui.BLFacade.V01.Data;
using Evvonex.Gui.Common.Dynamic;
using Evvonex.Gui.Presenters;
using Evvonex.Localization;
using Evvonex.Vcl.Common;

namespace Evvonex.Gui.Presenters.V01
{
    public class FlowControlPagePresenter : BasePagePresenter
    {

        #region State -> GUI_Concept update logic

        /// <summary>
        /// Re-entrancy guard: while an update runs, a nested call (for example from a child
        /// presenter) returns at once. The finally block resets it so an exception does not block
        /// later updates.
        /// </summary>
        private bool _updatingControls;

        /// <summary>
        /// Updates all children information controls and the current flow state information.
        /// 
        /// If StateInformation is not null, the CommonFlowStateInfoPresenter method 
        /// will be called. 
        /// 
        /// If LeftStateSideInformation and LeftFlowStateInfoPresenter are 
        /// both not null, the LeftFlowStateInfoPresenter.UpdateControls() method will 
        /// be called.
        /// 
        /// If RightStateSideInformation and RightFlowStateInfoPresenter are 
        /// both not null, the RightFlowStateInfoPresenter.UpdateControls() method will 
        /// be called.
        /// </summary>
        protected internal virtual void UpdateControls()
        {
            if (_updatingControls) { return; }

            try
            {
                // Each block checks the information before reading the presenter getter, because
                // the getter creates the child lazily and throws when the information is null;
                // this method can therefore create child presenters.
                _updatingControls = true;

                // Common
                if (StateInformation != null
                    && CommonFlowStateInfoPresenter != null)
                {
                    CommonFlowStateInfoPresenter.UpdateControls();
                }

                // Left
                if (LeftStateSideInformation != null
                    && LeftFlowStateInfoPresenter != null)
                {
                    LeftFlowStateInfoPresenter.UpdateControls();
                }

                // Right
                if (RightStateSideInformation != null
                    && RightFlowStateInfoPresenter != null)
                {
                    RightFlowStateInfoPresenter.UpdateControls();
                }
            }
            finally
            {
                _updatingControls = false;
            }
        }
        #endregion

        public ITrigger btnCancel;
        public ITrigger btnRetry;
        public ITrigger btnApply;
        public ITrigger btnNext;
        public ITrigger btnPrevious;
        /// <summary>
        /// Guards creation of child presenters in _infos.
        /// </summary>
        private readonly object _lock = new object();
        private string _stateId;
        /// <summary>
        /// One child per side; Side.None is the key for the common child.
        /// </summary>
        private Dictionary<Side, FlowStateInfoPresenter> _infos = new Dictionary<Side, FlowStateInfoPresenter>();
        private IFlowInformation _stateInformation;
        private IFlowSideInformation _leftStateSideInformation;
        private IFlowSideInformation _rightStateSideInformation;
        private FlowStateInfoPresenter _commonFlowStateInfoPresenter;
        private FlowStateInfoPresenter _leftFlowStateInfoPresenter;
        private FlowStateInfoPresenter _rightFlowStateInfoPresenter;
  

        public FlowControlPagePresenter()
        {
            // Id used to resolve the child presenter type through PresenterProvider; setting it to
            // null or empty makes child creation throw.
            FlowStateInfoPresenterId = "FlowStateInfoPresenter";
        }


        internal void Configure(BaseFlowStatePresenter parent)
        {
            Parent = parent;
        }


        /// <summary>
        /// Child presenters are disposed and the map is cleared before the flow information objects
        /// they display are released.
        /// </summary>
        protected override void DoDisposeManagedResources()
        {
            // Dispose child information presenters
            foreach (FlowStateInfoPresenter presenter in _infos.Values)
            {
                presenter.Dispose();
            }
            _infos.Clear();

            // Dispose flow state information
            DisposeSafely(ref _stateInformation);
            DisposeSafely(ref _leftStateSideInformation);
            DisposeSafely(ref _rightStateSideInformation);
            base.DoDisposeManagedResources();
        }

        public string StateId
        {
            get { return _stateId; }
            set { _stateId = value; }
        }

        public string PageName { get; set; }

        public string FlowStateInfoPresenterId { get; set; }

        public IFlowInformation StateInformation
        {
            get
            {
                return _stateInformation;
            }
            set
            {
                // Only an already existing common child is handed the new value, so assigning here
                // never creates a child; a child created later receives StateInformation from its
                // getter. OnStateInformationChanged runs only when the value actually changed.
                if (ChangeStateInformation(
                    ref _stateInformation,
                    value,
                    HasCommonFlowStateInfoPresenter ? CommonFlowStateInfoPresenter : null))
                {
                    OnStateInformationChanged();
                }
            }
        }

        public IFlowSideInformation LeftStateSideInformation
        {
            get
            {
                return _leftStateSideInformation;
            }
            set
            {
                // Unlike the common setter, side changes raise no OnStateInformationChanged, and
                // the result of the change is not used.
                ChangeStateSideInformation(
                    ref _leftStateSideInformation,
                    value,
                    HasLeftFlowStateInfoPresenter ? LeftFlowStateInfoPresenter : null);
            }
        }

        public IFlowSideInformation RightStateSideInformation
        {
            get
            {
                return _rightStateSideInformation;
            }
            set
            {
                ChangeStateSideInformation(
                    ref _rightStateSideInformation,
                    value,
                    HasRightFlowStateInfoPresenter ? RightFlowStateInfoPresenter : null);
            }
        }

        protected BaseFlowStatePresenter Parent { get; private set; }

        protected virtual void OnProgressChanged()
        {
        }

        protected virtual void OnInformationListChanged_Left()
        {
            if (LeftFlowStateInfoPresenter != null)
            {
                LeftFlowStateInfoPresenter.UpdateDynamicControls();
            }
        }


        protected virtual void OnInformationListChanged_Right()
        {
            if (RightFlowStateInfoPresenter != null)
            {
                RightFlowStateInfoPresenter.UpdateDynamicControls();
            }
        }

        protected virtual void OnInformationListChanged_Common()
        {
            if (CommonFlowStateInfoPresenter != null)
            {
                CommonFlowStateInfoPresenter.UpdateDynamicControls();
            }
        }

        protected virtual void OnStateInformationChanged()
        { }


        protected override void OnDynamicControlChanged(IControl control, Band band, Group group)
        {
            base.OnDynamicControlChanged(control, band, group);
        }


        /// <summary>
        /// Throws ApplicationException when FlowStateInfoPresenterId is null or empty. A created
        /// presenter gets this page's PageName. Overrides may return null, and the callers then
        /// store no child.
        /// </summary>
        protected virtual FlowStateInfoPresenter CreateFlowStateInfoPresenter(string mappingViewName)
        {
            if (String.IsNullOrEmpty(FlowStateInfoPresenterId))
            {
                throw new ApplicationException("Invalid FlowStateInfoPresenterId");
            }

            var presenter = PresenterProvider.CreateAndInitializePresenter<FlowStateInfoPresenter>(
                FlowStateInfoPresenterId, this, mappingViewName);

            if (presenter != null)
            {
                presenter.PageName = PageName;
            }
            return presenter;
        }

        #region Data change management

        #region Setters
        /// <summary>
        /// Equals(object, object) treats the same or an equal object as no change and returns
        /// false. Otherwise the old value is unhooked and disposed, so the page owns every
        /// information object it is given. A non-null new value goes to the existing child, which
        /// updates its controls before the page hooks the events. Setting null only releases the
        /// old value and returns true.
        /// </summary>
        private bool ChangeStateInformation<T>(ref T field, T value, FlowStateInfoPresenter presenter) where T : class, IFlowInformation
        {
            if (!Equals(value, field))
            {
                // Remove old event handler
                if (field != null)
                {
                    field.DecisionChanged -= StateInformation_DecisionChanged;
                    field.ProgressChanged -= StateInformation_ProgressChanged;
                    field.InformationListChanged -= StateInformation_InformationListChanged;
                    field.Dispose();
                }

                // Set new value
                field = value;

                // Add new handler
                if (field != null)
                {
                    if (presenter != null)
                    {
                        presenter.FlowInformation = field;
                        presenter.UpdateControls();
                    }

                    field.DecisionChanged += StateInformation_DecisionChanged;
                    field.ProgressChanged += StateInformation_ProgressChanged;
                    field.InformationListChanged += StateInformation_InformationListChanged;
                }

                return true;
            }
            return false;
        }



        /// <summary>
        /// Uses reference comparison. HIChanged exists only on side information, so it is handled
        /// here, and the field (passed by ref) then goes through ChangeStateInformation for the
        /// shared events and the handoff to the child.
        /// </summary>
        private bool ChangeStateSideInformation(ref IFlowSideInformation field, IFlowSideInformation value, FlowStateInfoPresenter presenter)
        {
            if (value != field)
            {
                // Remove old event handler
                if (field != null)
                {
                    field.HIChanged -= StateSideInformation_HIChanged;
                    field.Dispose();
                }

                ChangeStateInformation(ref field, value, presenter);

                // Add new event handler
                if (field != null)
                {
                    field.HIChanged += StateSideInformation_HIChanged;
                }
                return true;
            }
            return false;
        }
        #endregion

        #region Update event handler
        private void StateInformation_DecisionChanged(object sender, EventArgs e)
        {
            // The sender is matched by reference against the three current information objects; an
            // event from an object that is no longer assigned matches none and is ignored.
            var information = sender as IFlowInformation;
            if (information == null)
            {
                return;
            }

            // --- Common ---
            if (information == StateInformation)
            {
                // Reading the getter can create the common child if it does not exist yet.
                var presenter = CommonFlowStateInfoPresenter;
                Log.DebugFlow("StateInformation_DecisionChanged( common ), {0}", presenter != null);
                if (presenter != null)
                {
                    presenter.UpdateDynamicControls();
                }
            }
            // --- Left ---
            else if (information == LeftStateSideInformation)
            {
                var presenter = LeftFlowStateInfoPresenter;
                Log.DebugFlow("StateInformation_DecisionChanged( left ), {0}", presenter != null);
                if (presenter != null)
                {
                    presenter.UpdateDynamicControls();
                }
            }
            // --- Right ---
            else if (information == RightStateSideInformation)
            {
                var presenter = RightFlowStateInfoPresenter;
                Log.DebugFlow("StateInformation_DecisionChanged( right ), {0}", presenter != null);
                if (presenter != null)
                {
                    presenter.UpdateDynamicControls();
                }
            }
        }


        private void StateInformation_ProgressChanged(object sender, EventArgs e)
        {
            var information = sender as IFlowInformation;

            // Runs for every progress event, including those whose sender is not an
            // IFlowInformation, before the per-side routing.
            OnProgressChanged();

            if (information == null)
            {
                return;
            }

            // --- Common ---
            if (information == StateInformation)
            {
                if (CommonFlowStateInfoPresenter != null)
                {
                    CommonFlowStateInfoPresenter.UpdateProgress();
                }
            }
            // --- Left ---
            else if (information == LeftStateSideInformation)
            {
                if (LeftFlowStateInfoPresenter != null)
                {
                    LeftFlowStateInfoPresenter.UpdateProgress();
                }
            }
            // --- Right ---
            else if (information == RightStateSideInformation)
            {
                if (RightFlowStateInfoPresenter != null)
                {
                    RightFlowStateInfoPresenter.UpdateProgress();
                }
            }
        }


        private void StateInformation_InformationListChanged(object sender, EventArgs e)
        {
            var information = sender as IFlowInformation;
            if (information == null)
            {
                return;
            }


            // --- Common ---
            if (information == StateInformation)
            {
                Log.DebugFlow("Common information list changed");
                // The list changes go through virtual per-side hooks so subclasses can replace the
                // default, which rebuilds the child's dynamic controls.
                OnInformationListChanged_Common();
            }

            // --- Left ---
            else if (information == LeftStateSideInformation)
            {
                Log.DebugFlow("Left information list changed");
                OnInformationListChanged_Left();
            }

            // --- Right ---
            else if (information == RightStateSideInformation)
            {
                Log.DebugFlow("Right information list changed");
                OnInformationListChanged_Right();
            }
        }


        private void StateSideInformation_HIChanged(object sender, EventArgs e)
        {
            // Only side information raises HIChanged, so only left and right are checked, and the
            // matching child refreshes its HI name.
            var information = sender as IFlowSideInformation;
            if (information == null)
            {
                return;
            }

            if (information == LeftStateSideInformation)
            {
                Log.DebugFlow("Left HI changed (Name = '{0}')", LeftStateSideInformation.HINameId);
                var presenter = LeftFlowStateInfoPresenter;
                if (presenter != null)
                {
                    presenter.UpdateHIName();
                }
            }
            else if (information == RightStateSideInformation)
            {
                Log.DebugFlow("Right HI changed (Name = '{0}')", RightStateSideInformation.HINameId);
                var presenter = RightFlowStateInfoPresenter;
                if (presenter != null)
                {
                    presenter.UpdateHIName();
                }
            }
        }
        #endregion

        #endregion


        /// <summary>
        /// Creates the flow state information presenter for the  flow 
        /// information of a particular side (or for the common flow state conceptual
        /// element when side equals Side.None).
        /// 
        /// This method is locked so only 1 presenter per side can be created.
        /// </summary>
        private FlowStateInfoPresenter CreateFlowStateInfoPresenter(Side side, IFlowInformation flowInfo, string mappingViewName)
        {
            // Lock content creation
            if (!_infos.ContainsKey(side))
            {
                // Double-checked creation: the map is checked without the lock, then again inside
                // it, so each side gets at most one child.
                lock (_lock)
                {
                    if (!_infos.ContainsKey(side))
                    {

                        // Creating the child runs other code; if a child for this side was added
                        // meanwhile, the new one is disposed and the stored one is returned.
                        var presenter = CreateFlowStateInfoPresenter(mappingViewName);
                        if (presenter != null)
                        {
                            // More than once: return first element
                            if (_infos.ContainsKey(side))
                            {
                                presenter.Dispose();
                                return _infos[side];
                            }
                            _infos.Add(side, presenter);

                            // The order of the following method calls does matter!

                            // Set information of flow presenter
                            presenter.FlowInformation = flowInfo;

                            // Activate the child presenter: After this call the presenter
                            // is connected to the session event and
                            // the PreferenceEditor (-> If user changes the preferences,
                            // the presenters updates its own view).
                            presenter.Activate();

                            // Create controls of child presenter from the IFlowInformation
                            presenter.CreateControls();

                            // Show the view of the child presenter
                            presenter.Show();

                            return presenter;
                        }
                        // A null presenter is not stored, so the next access for this side tries
                        // to create one again.
                        return null;
                    }
                }
            }
            // Reached when a child for this side already exists.
            return _infos[side];
        }

        #region GUI_Concept events
        #region FlowState -> InformationPresenters
        private FlowStateInfoPresenter CommonFlowStateInfoPresenter
        {
            get
            {
                // The child is cached in the field; if creation returned null the field stays null
                // and the next read retries creation.
                if (_commonFlowStateInfoPresenter == null)
                {
                    if (StateInformation == null)
                    {
                        throw new ApplicationException("Flow information (IFlowInformation) does not exist.");
                    }
                    _commonFlowStateInfoPresenter = CreateFlowStateInfoPresenter(
                        Side.None, StateInformation, "CommonFlowStateInfo");
                }

                return _commonFlowStateInfoPresenter;
            }
        }


        private FlowStateInfoPresenter LeftFlowStateInfoPresenter
        {
            get
            {
                if (_leftFlowStateInfoPresenter == null)
                {
                    if (LeftStateSideInformation == null)
                    {
                        throw new ApplicationException("Left flow side information (IFlowSideInformation) does not exist.");
                    }
                    _leftFlowStateInfoPresenter = CreateFlowStateInfoPresenter(
                        Side.Left, LeftStateSideInformation, "LeftFlowStateInfo");
                }

                return _leftFlowStateInfoPresenter;
            }
        }


        private FlowStateInfoPresenter RightFlowStateInfoPresenter
        {
            get
            {
                if (_rightFlowStateInfoPresenter == null)
                {
                    if (RightStateSideInformation == null)
                    {
                        throw new ApplicationException("Right flow side information (IFlowSideInformation) does not exist.");
                    }
                    _rightFlowStateInfoPresenter = CreateFlowStateInfoPresenter(
                            Side.Right, RightStateSideInformation, "RightFlowStateInfo");
                }

                return _rightFlowStateInfoPresenter;
            }
        }

        private bool HasLeftFlowStateInfoPresenter
        {
            // Reads the field only, so checking never triggers lazy creation or its exception.
            get { return (_leftFlowStateInfoPresenter != null); }
        }

        private bool HasCommonFlowStateInfoPresenter
        {
            get { return (_commonFlowStateInfoPresenter != null); }
        }

        private bool HasRightFlowStateInfoPresenter
        {
            get { return (_rightFlowStateInfoPresenter != null); }
        }
        #endregion
        #endregion
    }
}
