/*
 * Exposes the session's business-layer connection controller to the GUI and re-raises its
 * write-failure, battery, connection, communication and programming-channel events as this
 * object's own events. Each forwarded event is dropped with a warning when the controller reports
 * itself invalid; otherwise it is raised inside a GetUpdater scope. Programming-channel lists are
 * fetched lazily and cached twice, as raw strings and as parsed enum values, until a
 * configuration-change event clears both. The write-failed flow service and its flow-controller
 * wrapper are also created lazily, and TearDown disposes them on every write failure and on
 * disposal. The next access then builds fresh ones.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using Evvonex.Bl.Connectioncontroller;
using Evvonex.Bl.Sessionmanager;
using Evvonex.Common;
using Evvonex.Gui.Common;
    
namespace Evvonex.Gui.BLFacade.V01.Data
{
    #region class ConnectionData

    /// <summary>
    /// Facade over the controller reached through SessionData; it holds no connection state of its
    /// own beyond the caches and the flow objects in the private data region.
    /// </summary>
    public class ConnectionData : BaseData, IConnectionDataInternal
    {
        #region construction / destruction

        /// <summary>
        /// Subscribes to five controller events; DoDisposeManagedResources removes exactly these
        /// five, so any handler added here must also be removed there.
        /// </summary>
        internal ConnectionData(SessionNode session) : base(session)
        {
            BlConnectionController.WritingToHIFailed              += this.ConnectionController_WritingToHIFailed;
            BlConnectionController.HiBatteryStateChanged          += this.ConnectionController_HiBatteryStateChanged;
            BlConnectionController.HiConnectionStateChanged       += this.ConnectionController_HiConnectionStateChanged;
            BlConnectionController.ProgrammingChannelConfigurationChanged += this.ConnectionController_ProgrammingChannelConfigurationChanged;
            BlConnectionController.HiCommunicationChanged         += this.ConnectionController_HiCommunicationChanged;
        }

        /// <summary>
        /// Unsubscribes before TearDown so that no controller event can re-enter the handlers while
        /// the flow objects are being disposed; the base class runs last.
        /// </summary>
        protected override void DoDisposeManagedResources()
        {
            BlConnectionController.WritingToHIFailed              -= this.ConnectionController_WritingToHIFailed;
            BlConnectionController.HiBatteryStateChanged          -= this.ConnectionController_HiBatteryStateChanged;
            BlConnectionController.HiConnectionStateChanged       -= this.ConnectionController_HiConnectionStateChanged;
            BlConnectionController.ProgrammingChannelConfigurationChanged -= this.ConnectionController_ProgrammingChannelConfigurationChanged;
            BlConnectionController.HiCommunicationChanged         -= this.ConnectionController_HiCommunicationChanged;

            TearDown();

            base.DoDisposeManagedResources();
        }

        #endregion


        #region IConnectionData, IConnectionDataInternal members

        #region events

        public event EventHandler WritingToHIFailed;
        public event EventHandler HiBatteryStateChanged;
        public event EventHandler HiConnectionStateChanged;
        public event EventHandler CommunicationStateChanged;
        public event EventHandler ProgrammingChannelConfigurationChanged;

        #endregion


        #region ConnectionFailedFlow

        /// <summary>
        /// Reading WritingToHIFailedFlowService throws InvalidOperationException when the
        /// controller has no write-failed flow, so callers should only start the flow after a write
        /// failure was signalled. The boolean result is appended to the log indenter's context.
        /// </summary>
        public bool StartConnectionFailedFlow()
        {
            using (Log.Indenter indenter = Log.GetIndenter("ConnectionData.Start()"))
            {
                bool ret = WritingToHIFailedFlowService.Start();
                indenter.Context += string.Format("  => {0}", ret);
                return ret;
            }
        }
        /// <summary>
        /// Like StatusInformation below, this creates the flow service on first read and therefore
        /// throws under the same condition as StartConnectionFailedFlow.
        /// </summary>
        public string Status
        {
            get
            {
                string status = WritingToHIFailedFlowService.GetStatus();
                Log.DebugFlow("ConnectionData.Status  => '{0}'", status);
                return status;
            }
        }
        public string StatusInformation
        {
            get
            {
                string status = WritingToHIFailedFlowService.GetStatusInformation();
                Log.DebugFlow("ConnectionData.StatusInformation  => '{0}'", status);
                return status;
            }
        }
        /// <summary>
        /// Returns null when the flow service has no flow controller. Otherwise it reuses the
        /// cached wrapper while that wrapper is not disposed, and builds a new one around the
        /// service's flow controller when it is. TearDown also disposes the cached wrapper, so the
        /// first call after a write failure yields a new instance.
        /// </summary>
        public IFlowController GetDisposableConnectionFailedFlowController()
        {
            if (WritingToHIFailedFlowService.HasFlowController())
            {
                if (_flowController != null && _flowController.IsDisposed)
                {
                    _flowController = null;
                }
                if (_flowController == null)
                {
                    _flowController = new FlowController(this.SessionData, WritingToHIFailedFlowService.GetFlowController());
                }
                return _flowController;
            }
            return null;
        }

        #endregion


        #region ProgrammingChannel

        /// <summary>
        /// Caches the controller's string list on first read;
        /// ConnectionController_ProgrammingChannelConfigurationChanged sets it back to null so the
        /// next read asks the controller again.
        /// </summary>
        private StringCollection BlAvailableProgrammingChannels
        {
            get
            {
                if (_blAvailableProgrammingChannels == null)
                {
                    _blAvailableProgrammingChannels = BlConnectionController.GetAvailableProgrammingChannels();
                }
                return _blAvailableProgrammingChannels;
            }
        }

        /// <summary>
        /// Each BL name is parsed with case-sensitive Enum.Parse, so a name that is not a
        /// ProgrammingChannel member throws ArgumentException on first read. The cached list
        /// instance itself is returned, and it stays in use until the next configuration change.
        /// </summary>
        public IList<Gui.Common.ProgrammingChannel> AvailableProgrammingChannels
        {
            get
            {
                if (_availableProgrammingChannels == null)
                {
                    _availableProgrammingChannels = new List<Gui.Common.ProgrammingChannel>();
                    foreach (string blProgrammingChannelName in BlAvailableProgrammingChannels)
                    {
                        _availableProgrammingChannels.Add((Gui.Common.ProgrammingChannel)Enum.Parse(typeof(Gui.Common.ProgrammingChannel), blProgrammingChannelName));
                    }
                }
                return _availableProgrammingChannels;
            }
        }
        /// <summary>
        /// Not cached: every get queries the controller and parses its string, and the setter hands
        /// the enum member's name back to the controller as a string.
        /// </summary>
        public Gui.Common.ProgrammingChannel SelectedProgrammingChannel
        {
            get { return (Gui.Common.ProgrammingChannel)Enum.Parse(typeof(Gui.Common.ProgrammingChannel), BlConnectionController.GetSelectedProgrammingChannel()); }
            set { BlConnectionController.SetSelectedProgrammingChannel(value.ToString()); }
        }

        public Gui.Common.ProgrammingChannel ActiveProgrammingChannel
        {
            get { return (Gui.Common.ProgrammingChannel)Enum.Parse(typeof(Gui.Common.ProgrammingChannel), BlConnectionController.GetActiveProgrammingChannel()); }
        }
        
        /// <summary>
        /// Translates the controller's raw channel string directly, without parsing it into the
        /// enum first.
        /// </summary>
        public Evvonex.Localization.Token ActiveProgrammingChannelName
        {
            get { return BLFacade.TranslationHelper.GetToken(BlConnectionController.GetActiveProgrammingChannel()); }
        }

        #endregion


        #region Connection-, Battery-, Communication-State

        /// <summary>
        /// Battery, connection and communication state are plain pass-throughs of the controller's
        /// values and are never cached here.
        /// </summary>
        public BLFacade.BatteryState GetHIBatteryState(Side side)
        {
            return BlConnectionController.GetHIBatteryState(side);
        }
        public BLFacade.ConnectionState GetHIConnectionState(Side side)
        {
            return BlConnectionController.GetHIConnectionState(side);
        }
        public BLFacade.CommunicationState GetCommunicationState()
        {
            return BlConnectionController.GetCommunicationState();
        }

        /// <summary>
        /// Suspend and resume are forwarded to the controller unchanged; this class keeps no record
        /// of whether communication is suspended.
        /// </summary>
        public void SuspendCommunication()
        {
            BlConnectionController.SuspendCommunication();
        }

        public void ResumeCommunication()
        {
            BlConnectionController.ResumeCommunication();
        }
        
        #endregion


        #region other services

        public bool HasPassword(Side side)
        {
            return BlConnectionController.HasPassword(side);
        }

        /// <summary>
        /// Runs the write-failed handler synchronously when the controller already holds a pending
        /// flow, so callers can catch that condition without waiting for the controller's event.
        /// The sender is passed as null.
        /// </summary>
        public void CheckForConnectionFailedCondition()
        {
            if (BlConnectionController.HasWritingToHIFailedFlow())
            {
                ConnectionController_WritingToHIFailed(null, EventArgs.Empty);
            }
        }

        #endregion
        
        #endregion


        #region input/output services with low level datatypes

        /// <summary>
        /// Passes the controller's product info object through without wrapping it in a GUI type.
        /// </summary>
        internal IProductInfo GetDisposableBlProductInfo(Side side)
        {
            return BlConnectionController.GetProductInfo(side);
        }

        #endregion


        #region event proxies

        /// <summary>
        /// The null check skips creating an updater when nobody has subscribed; when there are
        /// subscribers, all of them run inside a single GetUpdater scope.
        /// </summary>
        protected virtual void OnWritingToHIFailed(EventArgs e)
        {
            if (WritingToHIFailed != null)
            {
                using (GetUpdater())
                {
                    WritingToHIFailed(this, e);
                }
            }
        }
        protected virtual void OnHiBatteryStateChanged(EventArgs e)
        {
            if (HiBatteryStateChanged != null)
            {
                using (GetUpdater())
                {
                    HiBatteryStateChanged(this, e);
                }
            }
        }
        protected virtual void OnHiConnectionStateChanged(EventArgs e)
        {
            if (HiConnectionStateChanged != null)
            {
                using (GetUpdater())
                {
                    HiConnectionStateChanged(this, e);
                }
            }
        }
        protected virtual void OnCommunicationStateChanged(EventArgs e)
        {
            if (CommunicationStateChanged != null)
            {
                using (GetUpdater())
                {
                    CommunicationStateChanged(this, e);
                }
            }
        }
        protected virtual void OnProgrammingChannelConfigurationChanged(EventArgs e)
        {
            if (ProgrammingChannelConfigurationChanged != null)
            {
                using (GetUpdater())
                {
                    ProgrammingChannelConfigurationChanged(this, e);
                }
            }
        }

        #endregion
        

        #region private members

        /// <summary>
        /// Read from SessionData on every access, never stored in a field of this class.
        /// </summary>
        private IConnectionController BlConnectionController
        {
            get { return SessionData.BlConnectionController; }
        }
        /// <summary>
        /// When the service is created, StatusChanged is subscribed exactly once. If the controller
        /// reports no flow, the getter throws and leaves the field null, so a later access tries
        /// again.
        /// </summary>
        private IWritingToHIFailedFlow WritingToHIFailedFlowService
        {
            get
            {
                if (_writingToHIFailedFlowService == null)
                {
                    if (!BlConnectionController.HasWritingToHIFailedFlow())
                    {
                        throw new InvalidOperationException("The connection controller has no WritingToHIFailedFlow!");
                    }
                    _writingToHIFailedFlowService = BlConnectionController.GetWritingToHIFailedFlow();
                    _writingToHIFailedFlowService.StatusChanged += this.WritingToHIFailedFlowService_StatusChanged;
                }
                return _writingToHIFailedFlowService;
            }
        }

        /// <summary>
        /// TearDown comes before the event, so handlers that read Status or request a flow
        /// controller get a newly created service and wrapper instead of the previous ones.
        /// </summary>
        private void ConnectionController_WritingToHIFailed(object sender, EventArgs e)
        {
            if (BlConnectionController.IsObjectValid())
            {
                using (Log.GetIndenter("ConnectionController_WritingToHIFailed"))
                {
                    TearDown();
                    OnWritingToHIFailed(EventArgs.Empty);
                }
            }
            else
            {
                Log.Warning("ConnectionController_WritingToHIFailed ignored because CC is disposed!");
            }
        }

        /// <summary>
        /// Both sides' battery states are read only to fill the log text, which means the
        /// controller is queried once more before the event is raised.
        /// </summary>
        private void ConnectionController_HiBatteryStateChanged(object sender, EventArgs e)
        {
            if (BlConnectionController.IsObjectValid())
            {
                using (Log.GetIndenter("ConnectionController_HiBatteryStateChanged - R: {0}, L: {1}",
                    GetHIBatteryState(Side.Right), GetHIBatteryState(Side.Left)))
                {
                    OnHiBatteryStateChanged(EventArgs.Empty);
                }
            }
            else
            {
                Log.Warning("ConnectionController_HiBatteryStateChanged ignored because CC is disposed!");
            }
        }

        /// <summary>
        /// The connection state of both sides is read for the log text only; listeners must query
        /// it themselves.
        /// </summary>
        private void ConnectionController_HiConnectionStateChanged(object sender, EventArgs e)
        {
            if (BlConnectionController.IsObjectValid())
            {
                using (Log.GetIndenter("ConnectionController_HiConnectionStateChanged - R: {0}, L: {1}",
                    GetHIConnectionState(Side.Right), GetHIConnectionState(Side.Left)))
                {
                    OnHiConnectionStateChanged(EventArgs.Empty);
                }
            }
            else
            {
                Log.Warning("ConnectionController_HiConnectionStateChanged ignored because CC is disposed!");
            }
        }

        /// <summary>
        /// The communication state is fetched only to be logged; the forwarded event carries
        /// EventArgs.Empty.
        /// </summary>
        private void ConnectionController_HiCommunicationChanged(object sender, EventArgs e)
        {
            if (BlConnectionController.IsObjectValid())
            {
                using (Log.GetIndenter("ConnectionController_HiCommunicationChanged: {0}", GetCommunicationState()))
                {
                    OnCommunicationStateChanged(EventArgs.Empty);
                }
            }
            else
            {
                Log.Warning("ConnectionController_HiCommunicationChanged ignored because CC is disposed!");
            }
        }

        /// <summary>
        /// Both caches are cleared before the validity check, so even an ignored event forces a
        /// fresh fetch on the next read. The log arguments parse the selected and active channels,
        /// so an unknown channel name throws here.
        /// </summary>
        private void ConnectionController_ProgrammingChannelConfigurationChanged(object sender, EventArgs e)
        {
            _blAvailableProgrammingChannels = null;
            _availableProgrammingChannels = null;

            if (BlConnectionController.IsObjectValid())
            {
                using (Log.GetIndenter("ConnectionController_ProgrammingChannelConfigurationChanged - Selected: {0}, Active: {1}",
                    SelectedProgrammingChannel, ActiveProgrammingChannel))
                {
                    OnProgrammingChannelConfigurationChanged(EventArgs.Empty);
                }
            }
            else
            {
                Log.Warning("ConnectionController_ProgrammingDeviceConfigurationChanged ignored because CC is disposed!");
            }
        }

        /// <summary>
        /// Flow status changes are mapped to the generic change notification and do not trigger a
        /// TearDown.
        /// </summary>
        private void WritingToHIFailedFlowService_StatusChanged(object sender, EventArgs e)
        {
            RaiseChanged();
        }

        /// <summary>
        /// The flow-controller wrapper is disposed before the service it was built from. The
        /// StatusChanged handler is detached before the service itself is disposed.
        /// </summary>
        private void TearDown()
        {
            DisposeSafely(ref _flowController);
            if (_writingToHIFailedFlowService != null)
            {
                _writingToHIFailedFlowService.StatusChanged -= this.WritingToHIFailedFlowService_StatusChanged;
                DisposeSafely(ref _writingToHIFailedFlowService);
            }
        }

        #endregion


        #region private data

        /// <summary>
        /// Raw channel names from the controller; null means they have not been fetched yet.
        /// </summary>
        private StringCollection _blAvailableProgrammingChannels;
        /// <summary>
        /// Parsed form of the raw channel names, built from them and cleared at the same time.
        /// </summary>
        private List<Gui.Common.ProgrammingChannel> _availableProgrammingChannels;

        private IWritingToHIFailedFlow _writingToHIFailedFlowService;
        private IFlowController _flowController;

        #endregion
    }

    #endregion
}
