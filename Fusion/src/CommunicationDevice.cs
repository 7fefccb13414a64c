/*
 * Manages one link to a programming medium and the left and right chips behind it, through one of
 * two paths. The ConnectLink path gets its login count from service events and shares its flags
 * across instances. The generic path covers HIPRO, NOAHLINK, WAM, HIIF, EXPRESSLINK, SIMUL and
 * AUTO, and counts logins itself. Public calls such as ConnectHI, DisconnectHI,
 * HasCommunicationError and the status check switch on the current medium and pass control to the
 * matching path. All instances share static service state (initialised flag, login counter,
 * wireless IDs, detected wireless list) and a system-wide named mutex. A timer lets AutoConnect
 * reconnect and read both chip identities without a caller. For WAM, a side logs in only after
 * SetWirelessChipSides has stored a non-zero ID for it.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Timers;
using System.Linq;
using System.Linq.Expressions;
using System.Diagnostics;

using Evvonex.Common;

using Belmerex.BaseTypes;
using Belmerex.Lego2mm2;
using Belmerex.Lego2mm2.Connection;

using Belmerex.Lego2mm2.MediumDescriptions;
using Belmerex.Lego2mm2.Core;
using Belmerex.Lego2mm2.Core.Types.Target;

using MediumDescriptions = Belmerex.Lego2mm2.MediumDescriptions;

namespace Fusion
    {
    public class CommunicationDevice : ICommunicationDevice
        {
        /// <summary>
        /// 60000 ms is one minute; it is internal, so other classes in the assembly can read it.
        /// </summary>
        internal const int MAX_COMMUNICATION_TIME_IN_MILLISEC = 60000;

        /// <summary>
        /// Because the mutex is named, every instance, and any process opening the same name, gets
        /// the same operating-system mutex from GetMutex.
        /// </summary>
        const string COMMUNICATION_NAMED_NAMED_MUTEX = "CommunicationNamedMutex";

        /// <summary>
        /// An auto-reset event: each Set releases one WaitOne and then returns to unsignalled. The
        /// ConnectLink login and logout handlers set it, and the ConnectLink connect and disconnect
        /// code waits on it.
        /// </summary>
        static AutoResetEvent _mediumLogChangeEvent = new AutoResetEvent(false);
        /// <summary>
        /// Static, so one lock covers all instances: only one ConnectLink login or logout, together
        /// with its wait on _mediumLogChangeEvent, runs at a time.
        /// </summary>
        static readonly object _syncLock = new object();

        /// <summary>
        /// Set after a platform or system error during a ConnectLink connect.
        /// AssignSerialNumberToMedium then ignores the stored serial number, rescans, and clears
        /// the flag again.
        /// </summary>
        static bool _restartProgMediumsDetect = false;

        /// <summary>
        /// Weak references let SetValue and setConnectedFlag reach every live instance without
        /// keeping disposed ones alive; dead entries are pruned only when a new instance is
        /// constructed.
        /// </summary>
        static HashSet<WeakReference> _allCommunicationDeviceSet = new HashSet<WeakReference>();

        /// <summary>
        /// Per-side flow-control objects. Connect creates them and disconnect sets the whole
        /// container to null, so any code that indexes it must run only after a successful connect.
        /// </summary>
        Sideable<ChipFlowControl> _cfc;
        Sideable<ChipID> _chipID;
        /// <summary>
        /// Filled by GetChipID from the ID segment named in the chip ID. The HIIdentification and
        /// DeviceInfo values are copied out of it.
        /// </summary>
        Sideable<DeviceInformation> _devInfo;
        /// <summary>
        /// The description used for every login. It is null until the first connect, and
        /// AssignWirelessChipToSide replaces it with a clone that carries the wireless device ID.
        /// </summary>
        MediumDescription _md;
        /// <summary>
        /// Static, so the list from the last wireless detection is seen by every instance. It is
        /// set to null at the start of each detection and stays null if detection throws.
        /// </summary>
        static List<WirelessAddressInformation> _wirelessAddressInformation;
        /// <summary>
        /// Set by ApplyBestCommunicationParam and reset by ResetProtocolParameters on every
        /// disconnect. The generic connect reads it only to pick the HIPRO chip description.
        /// </summary>
        ePROTOCOL_PARAMETERS _applicableProtocoleParameters;
        ProgrammingMedium _prgMedium;
        /// <summary>
        /// The medium of the last connect or detection. Every dispatcher (connect, disconnect,
        /// status, error check) switches on it to choose the ConnectLink or generic path.
        /// </summary>
        ePRG_MEDIUM _medium;
        Sideable<HIIdentification> _HIIdentification;
        Sideable<DeviceInfo> _deviceInfo;
        System.Timers.Timer _autoConnectTimer;
        /// <summary>
        /// The timer handler does nothing while this is false. DisconnectHI() and
        /// DisconnectHIToGenericMedium set it back to false, so it has to be set again after any
        /// full disconnect.
        /// </summary>
        bool _autoConnect;
        ePRG_MEDIUM _autoConnectMedium;
        /// <summary>
        /// Per-side chip-connected flags. On the ConnectLink path they are written on every
        /// registered instance through setConnectedFlag. On the generic path only this instance's
        /// flags change.
        /// </summary>
        Sideable<bool> _connected;
        /// <summary>
        /// True while this instance waits for a login on a side. LogedIn counts a login only while
        /// the flag is set, and GetChipID does nothing while either side's flag is set.
        /// </summary>
        Sideable<bool> _loggingIn;
        /// <summary>
        /// Generic path only. LogedIn sets it from the service event, and
        /// DisconnectHIToGenericMedium clears it just before each logout.
        /// </summary>
        Sideable<bool> _loggedIn;
        /// <summary>
        /// The wanted detection state for each side, true for both sides at construction.
        /// AutoConnectEvent compares it with _connected to decide whether a reconnect is needed.
        /// </summary>
        Sideable<bool> _detect;
        /// <summary>
        /// While true, AutoConnectEvent keeps using the medium already in _medium instead of
        /// _autoConnectMedium. A failed connect and a disconnect without keepID clear it.
        /// </summary>
        bool _mediumPresent;
        /// <summary>
        /// Counts auto-connect passes that failed in a row. It is reset to zero after a pass that
        /// connects.
        /// </summary>
        int _retry;
        eCONNECTION_STATUS _connectionStatus;
        eCONNECTION_STATUS _mediumStatus;
        /// <summary>
        /// Called with the new connection status from both status checks, but only when the
        /// connection or medium status differs from its value before the check.
        /// </summary>
        StatusChange _statusChange;
        /// <summary>
        /// The side or sides the last connect was asked for. Logout, clearing of connected flags
        /// and wireless side changes act only on the sides it covers.
        /// </summary>
        eSIDE _connectSide;
        bool _mediumBatteryLow;
        bool _mediumPowerOff;
        /// <summary>
        /// The error reported when nothing is connected. Each connect first sets it to the
        /// disconnected error, and EvaluateMediumError may raise it to the version error.
        /// </summary>
        eCOMMUNICATION_ERRORS _mediumError;
        ChipEmulation _chipEmulator;
        /// <summary>
        /// Taken from the static instance counter, so the first instance gets 1. It is used only in
        /// log and exception text.
        /// </summary>
        int _instanceNumber;
        /// <summary>
        /// Records whether this instance's generic handlers are attached to the current service. It
        /// is cleared whenever the service is initialised anew, so the handlers get attached again.
        /// </summary>
        bool _eventHandlerInitialized;
        /// <summary>
        /// Rebuilt by each DetectProgMedium call and read by index through GetProgMediumInfo.
        /// </summary>
        List<ProgMediumInfo> _progMediumList;
        Mutex _mutex;
        /// <summary>
        /// Static wireless IDs requested through SetWirelessChipSides. Zero means no device was
        /// requested for that side, so WAM logins for it are skipped.
        /// </summary>
        static long _wamIDLeftRequested;
        static long _wamIDRightRequested;
        /// <summary>
        /// Static count of logged-in sides across all instances. LogedIn or FittingLinkLoggedIn add
        /// to it, and every close of the service sets it back to zero.
        /// </summary>
        static int _mediumLoginCounter = 0;
        /// <summary>
        /// Static: true from MediumService.Initialize until the next MediumService.Close, so only
        /// the first connect after a close initialises the service.
        /// </summary>
        static bool _medium_initialized = false;
        /// <summary>
        /// Incremented in the constructor and decremented in the finaliser. Its value also gives
        /// each new instance its number.
        /// </summary>
        static int _instanceCounter = 0;
        /// <summary>
        /// The wireless IDs actually in use, as opposed to the requested ones. They are copied from
        /// the requests at login and cleared when the service closes.
        /// </summary>
        static long _wamIDLeft = 0;
        static long _wamIDRight = 0;
        /// <summary>
        /// The media IsWirelessMedium accepts. Wireless detection and wireless side assignment
        /// throw for any other medium.
        /// </summary>
        static HashSet<ePRG_MEDIUM> _WIRELESS_MEDIUM_LIST = new HashSet<ePRG_MEDIUM> { ePRG_MEDIUM.WAM, ePRG_MEDIUM.CONNECTLINK };
        /// <summary>
        /// Shared persistence object. It holds stored serial numbers, the last scan time stamp and
        /// the minimum scan period that AssignSerialNumberToMedium uses.
        /// </summary>
        CommunicationDevicePersistence _persistence;

        private void ConstructorForConnectLink()
            {
            // Registers this instance so shared flags (power off, battery low, connected) set by
            // one instance are copied to all others, since one hardware link serves them all.
            _allCommunicationDeviceSet.Add(new WeakReference(this));

            _allCommunicationDeviceSet.RemoveWhere(r => r.Target == null);
            }

        /// <summary>
        /// Attached only by the instance that initialises the ConnectLink service, so each login
        /// event is counted once, however many instances exist.
        /// </summary>
        internal void FittingLinkLoggedIn(object source, MediumServiceEventArgs arg)
            {
            _mediumLoginCounter++;
            // Signals after the counter changes, so the waiter already sees the new count when
            // WaitForMediumLogChangeEvent returns.
            _mediumLogChangeEvent.Set();
            }

        internal void FittingLinkLoggedOut(object source, MediumServiceEventArgs arg)
            {
            // Mirrors the login handler. After both handlers have run once for each side, the
            // counter is back to the value it had before the login.
            _mediumLoginCounter--;
            _mediumLogChangeEvent.Set();
            }

        internal void FittingLinkPowerOff(object source, PowerOffEventArgs arg)
            {
            // The event is received only for the medium side to which the link is open.
            // This is why the flag is set for all instances

            SetValue(CommunicationDeviceHelper.GetVarNameAsString(() => _mediumPowerOff), true);

            Log.DebugFlow("Power Off event {0} ID {1}", arg.Side == null ? "UNDEF" : arg.Side.ToString(), _instanceNumber.ToString());
            }

        internal void FittingLinkBatteryLow(object source, BatteryLowEventArgs arg)
            {
            // The event is received only for the medium side to which the link is open.
            // This is why the flag is set for all instances

            SetValue(CommunicationDeviceHelper.GetVarNameAsString(() => _mediumBatteryLow), true);

            Log.Debug("Communication device has low battery {0}", arg.Side == null ? "UNDEF" : arg.Side.ToString());
            }

        /// <summary>
        /// Writes the named field on every live instance through reflection, so flagName must be
        /// the exact field name; GetVarNameAsString is used to keep it in step with renames.
        /// </summary>
        void SetValue<T>(string flagName, T v)
            {
            foreach (WeakReference reference in _allCommunicationDeviceSet)
                {
                CommunicationDevice device = reference.Target as CommunicationDevice;

                if (device != null)
                    {
                    CommunicationDeviceHelper.SetFieldValueByReflection(device, flagName, v);
                    }
                }
            }

        /// <summary>
        /// The event is auto-reset, so a successful wait consumes the signal and the next wait
        /// needs a new login or logout event.
        /// </summary>
        void WaitForMediumLogChangeEvent()
            {
            // Waits at most 599 ms for a login or logout event; on timeout the caller carries on
            // anyway, only logging where the wait happened when debug logging is on.
            if (_mediumLogChangeEvent.WaitOne(599) == false)
                {
                if (Log.IsDebugEnabled)
                    {
                    try
                        {
                        // StackFrame(1, true) describes the method that called this one. Without
                        // debug symbols its file line number is 0.
                        StackFrame caller = new StackFrame(1, true);

                        Log.MainFlow("TimeOut during logging at Line {0}, Method {1}", caller.GetFileLineNumber(), caller.GetMethod().Name);
                        }
                    catch (Exception)
                        {
                        }
                    }
                }
            }

        /// <summary>
        /// The elapsed time is measured from the given stamp with DateTime.Now. It is written only
        /// when debug logging is on.
        /// </summary>
        void LogTimeSpan(DateTime stamp, string where)
            {
            TimeSpan span = DateTime.Now - stamp;

            if (Log.IsDebugEnabled)
                {
                Log.DebugFlow("Login Duration '{0}' - '{1}' ", where, span.ToString());
                }
            }

        /// <summary>
        /// Connects through a ConnectLink. It builds a fixed wireless chip and ConnectLink medium
        /// description, initialises the shared service and handlers once, then logs in each
        /// requested side and either detects wireless devices or creates flow control and sets the
        /// connected flags. Errors are caught and turned into state (medium absent, error code,
        /// disconnect), and the status check runs after the mutex is released.
        /// </summary>
        bool ConnectHIToConnectLink(eSIDE connectSide, eCONNECTION_TYPE connectionType)
            {
            DateTime start = DateTime.Now;

            bool returnStatus = true;

            const ePRG_MEDIUM prgDevice = ePRG_MEDIUM.CONNECTLINK;

            try
                {
                // Held for the whole connect and released in the finally block, so connects and
                // disconnects on any instance or thread run one after another.
                _mutex.WaitOne();
                _connectSide = connectSide;
                _mediumError = eCOMMUNICATION_ERRORS.ERR_COMMUNICATION_DEVICE_DISCONNECTED;

                MediumDescriptions.Chip processorType = null;
                MediumDescriptions.Medium communicationDevice = null;

                processorType = new BelverioChipWireless(); // this parameter is neglected by  FittingLink
                communicationDevice = new BfMediumConnectLink();
                // Fills the serial number of the ConnectLink description, either from the stored
                // value or from a fresh scan.
                AssignSerialNumberToMedium(ref communicationDevice, prgDevice); // 2 ms

                _md = MediumDescription.Create(processorType, communicationDevice);
                _md.Chip.Enable50MilliampBattery = true;
                _medium = prgDevice;

                if (Log.IsDebugEnabled)
                    {
                    Log.MainFlow("Connect to {0} Connection type={1} Side={2} Com. Device ID={3}", prgDevice.ToString(), connectionType.ToString(), connectSide.ToString(), _instanceNumber.ToString());
                    }
                // Initialises with false, where the generic path uses true. The handlers below are
                // attached in the same block, so they are attached once per service lifetime.
                if (_medium_initialized == false)
                    {
                    MediumService.Initialize(false);

                    if (Log.IsDebugEnabled)
                        {
                        Log.DebugFlow("Medium '{0}' is initialized", prgDevice.ToString());
                        }

                    _medium_initialized = true;
                    // Events are switched on before the handlers are attached and before any
                    // login, so no login event can be missed.
                    MediumService.Instance.TurnOffEvents = false;
                    MediumService.Instance.MediumLoggingIn += LogingIn;
                    // For the ConnectLink path the static login counter is kept by these handlers,
                    // not by the connect and disconnect code; removing them leaves
                    // _mediumLoginCounter at zero and disconnect then skips logout.
                    MediumService.Instance.MediumLoggedIn += FittingLinkLoggedIn; // counting is done here!
                    MediumService.Instance.MediumLoggedOut += FittingLinkLoggedOut; // counting is done here!
                    MediumService.Instance.MediumPowerOff += FittingLinkPowerOff;
                    MediumService.Instance.MediumChannelError += ChannelError;
                    MediumService.Instance.MediumBatteryLow += FittingLinkBatteryLow;
                    MediumService.Instance.MediumSysError += MediumSysError;
                    }
                // Marked present before any login. The catch blocks below set it back to false if
                // the connect fails.
                _mediumPresent = true;

                // Existing containers are kept, so an entry made for the other side by an earlier
                // connect survives a connect of one side.
                if (_chipID == null)
                    {
                    _chipID = new Sideable<ChipID>();
                    }
                if (_cfc == null)
                    {
                    _cfc = new Sideable<ChipFlowControl>();
                    }
                // Power off is cleared on all instances before login, so a flag left from an
                // earlier session cannot block the error check once the link is up again.
                SetValue(CommunicationDeviceHelper.GetVarNameAsString(() => _mediumPowerOff), false);
                // Visits only the sides covered by connectSide. For example, LEFT processes only
                // Left, RIGHT only Right, and BOTH both sides in the order StrictSide.Sides gives.
                foreach (StrictSide side in StrictSide.Sides)
                    {
                    if ((_connectSide == eSIDE.LEFT) && (side != StrictSide.Left))
                        {
                        continue;
                        }
                    if ((_connectSide == eSIDE.RIGHT) && (side != StrictSide.Right))
                        {
                        continue;
                        }

                    // Only these four connection types do any work for the side; any other type
                    // skips it through the continue in the default case.
                    switch (connectionType)
                        {
                        case eCONNECTION_TYPE.FULL:
                        case eCONNECTION_TYPE.HI_ONLY:
                        case eCONNECTION_TYPE.DETECT_WIRELESS_HI:
                        case eCONNECTION_TYPE.MEDIUM_ONLY: ;
                            break;

                        default:
                            continue;
                        }

                    // The side's identity is cleared before logging in, so stale data from a
                    // previous chip cannot be reported after a failed read.
                    _HIIdentification[side].Clear();

                    if (connectionType == eCONNECTION_TYPE.DETECT_WIRELESS_HI)
                        {
                        // The event is reset before login so that a set left over from an earlier
                        // login or logout does not end the wait at once.
                        _mediumLogChangeEvent.Reset();

                        // The static lock keeps login and its wait paired across instances, so one
                        // instance cannot consume another's log-change event.
                        lock (_syncLock)
                            {
                            DateTime start2 = DateTime.Now;

                            // The login runs inside the static lock, so no other instance can log
                            // in or out between this login and its wait.
                            MediumService.Instance.MediumLogin(_md, side);

                            LogTimeSpan(start2, "MediumLoginA " + side.ToString());

                            WaitForMediumLogChangeEvent();
                            if (Log.IsDebugEnabled)
                                {
                                Log.DebugFlow("Detect Wireless HI Medium '{0}' Side '{1}' is Logged IN", prgDevice.ToString(), side.ToString());
                                }
                            }

                        // Runs outside the lock because it does no login or logout. On sides other
                        // than Right it returns at once.
                        DetectWirelessHearingAids(side);

                            // Reset again after detection, so an event set during detection cannot
                            // end the next side's wait at once.
                            _mediumLogChangeEvent.Reset();

                        // Detection does not stop after one side; the loop goes on so both hearing
                        // aids can be scanned, though only the right side actually detects.
                        returnStatus = true; // do not exit, continue to detect wireless devices for both hearing aids
                        }
                    else
                        {
                        (_md.Medium as MediumDescriptions.FittingLink)
                            .NearLinkVendorID = 3;

                        // Non-zero only when a device ID was requested for this side; it then
                        // decides whether the chip ID gets the fixed wireless defaults below.
                        long nextRequestedWam = 0;

                        // Example: with _wamIDLeftRequested set to some non-zero ID N, the Left
                        // pass records N as the left ID in use and writes it into the description.
                        // The Right pass does the same only for a non-zero right request.
                        if ((side == StrictSide.Left) && (_wamIDLeftRequested != 0))
                            {
                            _wamIDLeft = _wamIDLeftRequested;

                            (_md.Medium as MediumDescriptions.FittingLink)
                                .NearLinkDeviceID = _wamIDLeftRequested;

                            nextRequestedWam = _wamIDLeftRequested;
                            }
                        if ((side == StrictSide.Right) && (_wamIDRightRequested != 0))
                            {
                            _wamIDRight = _wamIDRightRequested;

                            (_md.Medium as MediumDescriptions.FittingLink)
                                .NearLinkDeviceID = _wamIDRightRequested;

                            nextRequestedWam = _wamIDRightRequested;
                            }

                        // Set before the login so GetChipID does not read chips while this side is
                        // logging in.
                        _loggingIn[side] = true;

                            _mediumLogChangeEvent.Reset();

                        lock (_syncLock)
                            {
                            DateTime start2 = DateTime.Now;

                            MediumService.Instance.MediumLogin(_md, side);

                            LogTimeSpan(start2, "MediumLoginB " + side.ToString());

                            // Cleared as soon as MediumLogin returns, before the event wait,
                            // because on this path no LogedIn handler clears it.
                            _loggingIn[side] = false;

                            WaitForMediumLogChangeEvent();

                            if (Log.IsDebugEnabled)
                                {
                                Log.DebugFlow("ConnectHI Medium '{0}' Side '{1}' is Logged In; HI nb {2}",
                                    prgDevice.ToString(),
                                    side.ToString(),
                                    Convert.ToString(_md.Medium.NearLinkDeviceID));
                                }
                            }

                        // A new flow-control object replaces any earlier one for the side on each
                        // ConnectLink login.
                        _cfc[side] = ChipFlowControl.CreateChipFlowControl(128, side);

                        // The side is marked connected on every instance straight after flow
                        // control is created, before any chip ID is read.
                        setConnectedFlag(side, true);

                        if (nextRequestedWam != 0)
                            {
                            ChipID chip = _cfc[side].ChipIdentification;

                            // Wireless chips may report zero for family and segment; zeros are
                            // replaced by the fixed values 2 and 4 so that GetChipID can read
                            // device info from segment 4.
                            if (chip.ChipFamily == 0)
                                {
                                chip.ChipFamily = 2;
                                }
                            if (chip.IDSegmentNumber == 0)
                                {
                                chip.IDSegmentNumber = 4;
                                }

                            _chipID[side] = chip; // prepare for later usage
                            }

                        // Clears power off on every instance once one side has logged in; one side
                        // up is enough to count the link as running.
                        SetValue(CommunicationDeviceHelper.GetVarNameAsString(() => _mediumPowerOff), false); // onnly one side need to be up to start
                        }
                    }
                }
            catch (Lego2Exception ex)
                {
                _mediumPresent = false;
                EvaluateMediumError(ex);
                // The scan time stamp is reset after a failed connect. AssignSerialNumberToMedium
                // compares against it before allowing a new scan.
                _persistence.ResetScanningTimeStamp();

                if (Log.IsInfoEnabled)
                    {
                    Log.Warning("EXCEPTION Couldn't connect to medium {0} Reason:{1} Error type:{2}",
                        _medium.ToString(),
                        ex.Message,
                        ex.ErrorType.ToString());
                    }
                // Platform and system errors mean the whole medium is gone: the next connect must
                // rescan serial numbers and the shared medium service is closed and reinitialised.
                if ((ex.ErrorType == ErrorTypeCode.PLATFORM) || (ex.ErrorType == ErrorTypeCode.SYSTEM))
                    {
                    _restartProgMediumsDetect = true;

                    // Called while this thread still holds _mutex. A Mutex can be entered again by
                    // its owning thread, and the nested wait is balanced by the release inside the
                    // disconnect.
                    DisconnectHI(true, false);

                    // Closes only when something is logged in, so a never-opened service is not
                    // closed; the counter and flag are reset together so the next connect
                    // reinitialises.
                    if (_mediumLoginCounter > 0)
                        {
                        if (Log.IsDebugEnabled)
                            {
                            Log.DebugFlow("Close medium in connect");
                            }
                        MediumService.Close();
                        _medium_initialized = false;
                        _mediumLoginCounter = 0;
                        }
                    }
                }
            catch (CommunicationException ce)
                {
                _mediumPresent = false;
                _persistence.ResetScanningTimeStamp();

                if (Log.IsInfoEnabled)
                    {
                    Log.Warning("EXCEPTION Couldn't connect to medium 2 {0} Reason:{1} Error type:{2}",
                        _medium.ToString(),
                        ce.Message,
                        ce.CommunicationError.ToString());
                    }
                // Communication errors keep the chip identity (keepID true) but close the medium,
                // like the Lego2 platform case above.
                DisconnectHI(true, false);
                }
            finally
                {
                _mutex.ReleaseMutex();

                LogTimeSpan(start, "ConnectHIToConnectLink " + connectSide.ToString());
                }

            // Runs after the mutex is released and may call the status callback, so a callback
            // that connects again does not nest inside this connect.
            CheckConnectionStatus();

            // returnStatus is never set to false on this path, so callers learn about a failed
            // ConnectLink connect from ConnectionStatus or HasCommunicationError, not from the
            // return value.
            return returnStatus;
            }

        /// <summary>
        /// Logs out the covered sides of a ConnectLink, waiting for each logout event in turn.
        /// Unless keepMedium is set, it detaches the handlers and closes the service. It then
        /// clears the connected flags on all instances, drops flow control and chip IDs, and clears
        /// the identity unless keepID is set. Exceptions are logged and swallowed, and the mutex is
        /// always released.
        /// </summary>
        void DisconnectHIToConnectLink(bool keepID, bool keepMedium)
            {
            try
                {
                if (Log.IsInfoEnabled)
                    {
                    Log.MainFlow("DisconnectHI keepID: {0} keepMedium: {1}",
                        keepID, keepMedium);
                    }
                _mutex.WaitOne();

                // Status is set to not connected before any logout, so a later
                // CheckConnectionStatus sees a change and calls the status callback.
                _connectionStatus = eCONNECTION_STATUS.NOT_CONECTED;

                // Protocol parameters are reset, so the next HIPRO connect uses the detecting chip
                // description again.
                ResetProtocolParameters();

                // Logs out only sides that this instance's connect side covers and that are logged
                // in either per the service or per the shared connected flag.
                if ((_mediumLoginCounter > 0) && (_medium_initialized))
                    {
                    if ((_connectSide == eSIDE.LEFT) || (_connectSide == eSIDE.BOTH))
                        {
                        if (MediumService.Instance.IsLoggedIn(StrictSide.Left) || _connected[StrictSide.Left])
                            {
                            // Reset just before the logout, so the wait below ends on this
                            // logout's event and not on an older signal.
                            _mediumLogChangeEvent.Reset();

                            lock (_syncLock)
                                {
                                // The logout and its wait are paired under the shared lock, as the
                                // login is in the connect path.
                                MediumService.Instance.MediumLogout(StrictSide.Left);
                                WaitForMediumLogChangeEvent();
                                }
                            }
                        }
                    if ((_connectSide == eSIDE.RIGHT) || (_connectSide == eSIDE.BOTH))
                        {
                        if (MediumService.Instance.IsLoggedIn(StrictSide.Right) || _connected[StrictSide.Right])
                            {
                            _mediumLogChangeEvent.Reset();

                            lock (_syncLock)
                                {
                                MediumService.Instance.MediumLogout(StrictSide.Right);
                                WaitForMediumLogChangeEvent();
                                }
                            }
                        }
                    }
                //
                // this was a fix to avoid con nection problem when device was plugged in an powered on but the side was the reverse side chosen in the application
                //
                if (!keepMedium && _medium_initialized)
                    {
                    // Events are turned off before detaching and closing so no handler runs
                    // against a closing service.
                    MediumService.Instance.TurnOffEvents = true; // before any close
                    // The handlers are removed from the same service object they were attached to,
                    // before it is closed. A later initialisation attaches them again.
                    MediumService.Instance.MediumLoggingIn -= LogingIn;
                    MediumService.Instance.MediumLoggedIn -= FittingLinkLoggedIn; // counting is done here!
                    MediumService.Instance.MediumLoggedOut -= FittingLinkLoggedOut; // counting is done here!
                    MediumService.Instance.MediumPowerOff -= FittingLinkPowerOff;
                    MediumService.Instance.MediumChannelError -= ChannelError;
                    MediumService.Instance.MediumBatteryLow -= FittingLinkBatteryLow;
                    MediumService.Instance.MediumSysError -= MediumSysError;

                    // Closing the service and resetting the flag and counter together makes the
                    // next connect on any instance initialise the service again.
                    MediumService.Close();
                    _medium_initialized = false; // << needed
                    _mediumLoginCounter = 0;

                    // The used IDs are static and shared; they are cleared only when the service
                    // itself is closed.
                    _wamIDLeft = 0;
                    _wamIDRight = 0;
                    }
                // The connected flags are cleared on every instance, but only for the sides
                // covered by this instance's connect side.
                if ((_connectSide == eSIDE.LEFT) || (_connectSide == eSIDE.BOTH))
                    {
                    setConnectedFlag(StrictSide.Left, false);
                    }
                if ((_connectSide == eSIDE.RIGHT) || (_connectSide == eSIDE.BOTH))
                    {
                    setConnectedFlag(StrictSide.Right, false);
                    }
                // Flow control and chip ID are dropped so a later connect rebuilds them; GetChipID
                // treats a null _chipID as not connected.
                _cfc = null;
                _chipID = null; // << needed
                // Without keepID the medium counts as absent and both identities are cleared, with
                // TargetVersion set to -1.
                if (keepID == false)
                    {
                    _mediumPresent = false;
                    if (_HIIdentification.HasRight)
                        {
                        _HIIdentification.Right.Clear();
                        _HIIdentification.Right.TargetVersion = -1;
                        }
                    if (_HIIdentification.HasLeft)
                        {
                        _HIIdentification.Left.Clear();
                        _HIIdentification.Left.TargetVersion = -1;
                        }
                    }
                }
            catch (Exception ex)
                {
                if (Log.IsInfoEnabled)
                    {
                    Log.Warning("EXCEPTION DisconnectHI {0} Reason:{1} Error type:{2}",
                        _medium.ToString(),
                        ex.Message);
                    }
                }
            finally
                {
                _mutex.ReleaseMutex();
                }
            }

        // keep accross all possible instance having a hold on a communication device
        void setConnectedFlag(StrictSide side, bool wishedState)
            {
            foreach (WeakReference reference in _allCommunicationDeviceSet)
                {
                CommunicationDevice device = reference.Target as CommunicationDevice;

                if (device != null)
                    {
                    device._connected[side] = wishedState;
                    }
                }
            }

        /// <summary>
        /// HI_ONLY only clears the connected flags of the covered sides on every instance, leaving
        /// the logins and the service open. Any other type does a full disconnect through
        /// DisconnectHI(), which also turns AutoConnect off.
        /// </summary>
        void DisconnectHIToConnectLink(eCONNECTION_TYPE disconnectionType)
            {
            if (Log.IsInfoEnabled)
                {
                Log.DebugFlow("DisconnectHIToConnectLink eCONNECTION_TYPE: {0}", disconnectionType.ToString());
                }

            if (disconnectionType == eCONNECTION_TYPE.HI_ONLY)
                {
                if ((_connectSide == eSIDE.LEFT) || (_connectSide == eSIDE.BOTH))
                    {
                    setConnectedFlag(StrictSide.Left, false);
                    }
                if ((_connectSide == eSIDE.RIGHT) || (_connectSide == eSIDE.BOTH))
                    {
                    setConnectedFlag(StrictSide.Right, false);
                    }
                CheckConnectionStatus();
                }
            else
                {
                DisconnectHI();
                }
            }

        /// <summary>
        /// Recomputes both statuses from scratch on each call. An exception while querying the
        /// service leaves both as not connected. Example: Left logged in and Right not gives
        /// LEFT_CONNECTED for both statuses.
        /// </summary>
        void CheckConnectionStatusConnectLink()
            {
            eCONNECTION_STATUS prevStatus = _connectionStatus;
            eCONNECTION_STATUS prevMediumStatus = _mediumStatus;

            _connectionStatus = eCONNECTION_STATUS.NOT_CONECTED;
            _mediumStatus = eCONNECTION_STATUS.NOT_CONECTED;

            try
                {
                // ConnectLink status comes straight from the service's per-side login state; the
                // medium and HI status are always the same here.
                if (MediumService.Instance.IsLoggedIn(StrictSide.Left) && MediumService.Instance.IsLoggedIn(StrictSide.Right))
                    {
                    _mediumStatus = eCONNECTION_STATUS.BOTH_CONNECTED;
                    _connectionStatus = eCONNECTION_STATUS.BOTH_CONNECTED;
                    }
                else if (MediumService.Instance.IsLoggedIn(StrictSide.Left))
                    {
                    _mediumStatus = eCONNECTION_STATUS.LEFT_CONNECTED;
                    _connectionStatus = eCONNECTION_STATUS.LEFT_CONNECTED;
                    }
                else if (MediumService.Instance.IsLoggedIn(StrictSide.Right))
                    {
                    _mediumStatus = eCONNECTION_STATUS.RIGHT_CONNECTED;
                    _connectionStatus = eCONNECTION_STATUS.RIGHT_CONNECTED;
                    }
                }
            catch (Exception)
                {
                _connectionStatus = eCONNECTION_STATUS.NOT_CONECTED;
                _mediumStatus = eCONNECTION_STATUS.NOT_CONECTED;
                }

            // Battery and power-off flags are cleared for all instances, and the status callback
            // fires, only when the status actually changed, so repeated checks do not raise
            // duplicate notifications.
            if ((prevStatus != _connectionStatus) || (prevMediumStatus != _mediumStatus))
                {
                if (_mediumStatus != eCONNECTION_STATUS.NOT_CONECTED)
                    {
                    SetValue(CommunicationDeviceHelper.GetVarNameAsString(() => _mediumBatteryLow), false); // all instance restart uder the assumption of only one hw device
                    SetValue(CommunicationDeviceHelper.GetVarNameAsString(() => _mediumPowerOff), false); // all instance restart uder the assumption of only one hw device
                    }
                if (_statusChange != null)
                    {
                    _statusChange(_connectionStatus);
                    }
                }
            }

        /// <summary>
        /// The not-connected check uses _connectionStatus as set by the last CheckConnectionStatus,
        /// not a fresh query of the service, so the result can lag behind the hardware until the
        /// status is checked again.
        /// </summary>
        public eCOMMUNICATION_ERRORS HasCommunicationErrorConnectLink(bool throwException)
            {
            eCOMMUNICATION_ERRORS result = eCOMMUNICATION_ERRORS.NO_ERROR;

            // Checks run in priority order: power off, then low battery, then no link, then no
            // chip; only the first that holds is reported or thrown.
            if (_mediumPowerOff == true)
                {
                result = eCOMMUNICATION_ERRORS.ERR_COMMUNICATION_DEVICE_POWER_OFF;
                if (throwException == true)
                    {
                    throw new CommunicationException("Power off Communication device ID=" + _instanceNumber.ToString(),
                        result);
                    }
                }
            else if (_mediumBatteryLow == true)
                {
                result = eCOMMUNICATION_ERRORS.ERR_COMMUNCATION_DEVICE_BATTERY_LOW;
                if (throwException == true)
                    {
                    throw new CommunicationException("Battery low Communication deviceID=" + _instanceNumber.ToString(),
                        result);
                    }
                }
            else if (_connectionStatus == eCONNECTION_STATUS.NOT_CONECTED) // eCONNECTION_STATUS.NOT_CONECTED means both sides
                {
                result = _mediumError;
                if (throwException == true)
                    {
                    throw new CommunicationException("Communication device disconnected ID=" + _instanceNumber.ToString(),
                        result);
                    }
                }
            else if ((_connected[StrictSide.Left] == false) && (_connected[StrictSide.Right] == false))
                {
                result = eCOMMUNICATION_ERRORS.ERR_CHIP_DISCONNECT;
                if (throwException == true)
                    {
                    throw new CommunicationException("Chip disconnected, Communication device ID=" + _instanceNumber.ToString(),
                        result);
                    }
                }

            return result;
            }

        /// <summary>
        /// Connects through every medium except ConnectLink. It builds a medium description from
        /// the medium (and the emulator state), initialises the service and attaches this
        /// instance's handlers. For each covered side not yet connected, it logs in with a short
        /// polling retry, then either detects wireless devices or creates flow control and reads
        /// the chip ID. Errors become state plus a disconnect, except errors that escape the retry
        /// loop unwrapped. The status check and summary log then run while the mutex is still held.
        /// </summary>
        bool ConnectHIToGenericMedium(ePRG_MEDIUM PrgMedium, eSIDE connectSide, eCONNECTION_TYPE connectionType)
            {
            // Only the generic-chip branch passes prgDevice to MediumDescription.Create. For HIPRO
            // and WAM it keeps its starting value and appears only in log text.
            ProgrammingMedium prgDevice = ProgrammingMedium.SIMUL;

            bool result = true;

            try
                {
                _mutex.WaitOne(); // protected by MDA

                result = true;

                // When nothing is logged in the requested wireless IDs become the IDs in use; with
                // a login active the current IDs are kept.
                if (_mediumLoginCounter == 0)
                    {
                    _wamIDLeft = _wamIDLeftRequested;
                    _wamIDRight = _wamIDRightRequested;
                    }
                _connectSide = connectSide;
                // The timer is turned back on after a connect, but its handler still does nothing
                // unless AutoConnect is true.
                _autoConnectTimer.Enabled = true;
                _mediumError = eCOMMUNICATION_ERRORS.ERR_COMMUNICATION_DEVICE_DISCONNECTED; // until proven otherwise
                ePRG_MEDIUM medium = PrgMedium;

                // With the emulator active every medium becomes SIMUL; the original medium is kept
                // in "medium" so _medium can report it afterwards.
                if (ChipEmulatorIsActive)
                    {
                    PrgMedium = ePRG_MEDIUM.SIMUL;

                    if (Log.IsInfoEnabled)
                        {
                        Log.MainFlow("Chip Emulator is active ({0})", _instanceNumber.ToString());
                        }
                    }
                // HIPRO and WAM switch this to the specialised flag because they bring their own
                // chip and medium objects. Every other medium builds a generic description from
                // chipType and prgDevice.
                CHIP_DESCRIPTION_SELECT_FLAG chipDescriptionSelectFlag = CHIP_DESCRIPTION_SELECT_FLAG.GENERIC_CHIP;

                try
                    {
                    ProgrammingChip chipType = 0;
                    MediumDescriptions.Chip processorType = null;
                    MediumDescriptions.Medium communicationDevice = null;

                    chipType = 0;

                    // Maps the medium to description inputs. For example, NOAHLINK gives NOAH with
                    // chip DA30x, and AUTO or any unlisted value falls to the default and becomes
                    // HIPRO with the generic description.
                    switch (PrgMedium)
                        {
                        case ePRG_MEDIUM.HIPRO: // Evvonex HIPRO dongle
                            {
                            communicationDevice = new MediumDescriptions.HiPro();

                            // Example: after ApplyBestCommunicationParam(Fusion4MHz), the next
                            // HIPRO connect uses BfChipFusion4Mhz. After any disconnect the
                            // parameters are Undefined again, so BfChipDetect is used.
                            if (_applicableProtocoleParameters == ePROTOCOL_PARAMETERS.Fusion2MHz)
                                {
                                processorType = new BfChipFusion2Mhz();
                                }
                            else if (_applicableProtocoleParameters == ePROTOCOL_PARAMETERS.Fusion4MHz)
                                {
                                processorType = new BfChipFusion4Mhz();
                                }
                            else
                                {
                                processorType = new BfChipDetect(); // including discovery phase
                                }

                            chipDescriptionSelectFlag = CHIP_DESCRIPTION_SELECT_FLAG.BF_SPECIALIZED_CHIP;
                            } break;

                        case ePRG_MEDIUM.SIMUL: // Chip Emulator
                            {
                            prgDevice = ProgrammingMedium.SIMUL;
                            } break;

                        case ePRG_MEDIUM.NOAHLINK:
                            {
                            prgDevice = ProgrammingMedium.NOAH; // Noah link
                            chipType = ProgrammingChip.DA30x;
                            } break;

                        case ePRG_MEDIUM.WAM: // Central Nearlink
                            {
                            processorType = new BelverioChipWireless();
                            communicationDevice = new BelverioMediumNEARcom();

                            chipDescriptionSelectFlag = CHIP_DESCRIPTION_SELECT_FLAG.BF_SPECIALIZED_CHIP;
                            } break;

                        case ePRG_MEDIUM.HIIF: // HIIF Dongle
                            {
                            prgDevice = ProgrammingMedium.HIIF;
                            } break;

                        case ePRG_MEDIUM.EXPRESSLINK:
                            {
                            prgDevice = ProgrammingMedium.EXPRESSLINK;
                            } break;

                        default: // AUTO
                            {
                            prgDevice = ProgrammingMedium.HIPRO;
                            } break;
                        }

                    switch (chipDescriptionSelectFlag)
                        {
                        case CHIP_DESCRIPTION_SELECT_FLAG.GENERIC_CHIP:

                            _md = MediumDescription.Create(chipType, prgDevice);

                            break;

                        case CHIP_DESCRIPTION_SELECT_FLAG.BF_SPECIALIZED_CHIP:

                            // Non-short-circuit & is used; both sides are evaluated, which is
                            // harmless here since both are null checks.
                            if ((processorType != null) & (communicationDevice != null))
                                {
                                _md = MediumDescription.Create(processorType, communicationDevice);
                                }
                            else
                                {

                                Log.Warning("chip or medium description is null for progMedium {0}", PrgMedium.ToString());
                                }

                            break;

                        default:

                            Log.Error("forbidden/illogical state");

                            break;
                        }

                    // _md stays null if the specialised branch lacked a chip or medium
                    // description, and this line then throws a NullReferenceException that the
                    // catches below do not handle.
                    _md.Chip.Enable50MilliampBattery = true;

                    // Applies settings for each side based on the medium, connect side and current
                    // logged-in flags.
                    CommunicationDeviceHelper.SetHiSpecificMediumDescription(PrgMedium, _md, _connectSide, _loggedIn);

                    _medium = PrgMedium;

                    // For SIMUL, _prgMedium is recorded. With the emulator active, _medium goes
                    // back to the medium passed in, so the dispatchers keep choosing the generic
                    // path.
                    if (PrgMedium == ePRG_MEDIUM.SIMUL)
                        {
                        _prgMedium = prgDevice; // => SIMUL

                        _medium = ePRG_MEDIUM.SIMUL;

                        if (ChipEmulatorIsActive)
                            {
                            _medium = medium;
                            }
                        }
                    if (PrgMedium == ePRG_MEDIUM.NOAHLINK)
                        {
                        _autoConnectTimer.Interval = 2000; // required before medium has a serial number. (Start is blocked until the delay has elapsed)
                        }
                    else
                        {
                        _autoConnectTimer.Interval = 2000; // avoid parallel call on DetectWirelessChips, Start, Detect, etc
                        }

                    if (Log.IsDebugEnabled)
                        {
                        Log.MainFlow("Connect to {0} Connection type={1} Side={2} Com. Device ID={3}", prgDevice.ToString(), connectionType.ToString(), connectSide.ToString(), _instanceNumber.ToString());
                        }

                    // Uses Initialize(true), where the ConnectLink path uses false.
                    if (_medium_initialized == false)
                        {
                        MediumService.Initialize(true);

                        if (Log.IsDebugEnabled)
                            {
                            Log.DebugFlow("Medium '{0}' is initialized", prgDevice.ToString());
                            }

                        _medium_initialized = true;

                        // A freshly initialised service has no handlers, so they must be attached
                        // again even if this instance had attached them before.
                        _eventHandlerInitialized = false;
                        }

                    // Each instance attaches its own handlers. LogedIn counts only logins this
                    // instance started, so several attached instances do not count one login
                    // twice.
                    if (_eventHandlerInitialized == false)
                        {
                        _eventHandlerInitialized = true;

                        MediumService.Instance.TurnOffEvents = false;
                        MediumService.Instance.MediumLoggingIn += LogingIn;
                        MediumService.Instance.MediumLoggedIn += LogedIn;
                        MediumService.Instance.MediumPowerOff += PowerOff;
                        MediumService.Instance.MediumChannelError += ChannelError;
                        MediumService.Instance.MediumBatteryLow += BatteryLow;
                        MediumService.Instance.MediumSysError += MediumSysError;
                        }
                    _mediumPresent = true;

                    if (_chipID == null)
                        {
                        _chipID = new Sideable<ChipID>();
                        }
                    if (_cfc == null)
                        {
                        _cfc = new Sideable<ChipFlowControl>();
                        }
                    // Unlike the ConnectLink path, only this instance's power-off flag is cleared.
                    _mediumPowerOff = false;

                    foreach (StrictSide side in StrictSide.Sides)
                        {
                        if ((_connectSide == eSIDE.LEFT) && (side != StrictSide.Left))
                            {
                            continue;
                            }
                        if ((_connectSide == eSIDE.RIGHT) && (side != StrictSide.Right))
                            {
                            continue;
                            }

                        _loggingIn[side] = false;

                        // Sides already connected are not logged in or read again. The else branch
                        // at the end of the loop only sets their logged-in flag back to true.
                        if (!_connected[side])
                            {
                            // HI_ONLY skips the login block and goes straight to the chip access
                            // below.
                            if ((connectionType == eCONNECTION_TYPE.FULL) ||
                                (connectionType == eCONNECTION_TYPE.MEDIUM_ONLY) ||
                                (connectionType == eCONNECTION_TYPE.DETECT_WIRELESS_HI))
                                {
                                _HIIdentification[side].Clear();

                                if (Log.IsDebugEnabled)
                                    {
                                    Log.DebugFlow("Medium login A {0}", side.ToString());
                                    }

                                if (ChipEmulatorIsActive == false)
                                    {
                                    if (_loggedIn[side] == false)
                                        {
                                        _loggingIn[side] = true;

                                        // Two passes: the first logs in, later passes poll
                                        // _loggedIn, which LogedIn sets from the service event;
                                        // with 1000 ms sleeps the wait is at most about two
                                        // seconds.
                                        int retry = 2; // when connecting WAM medium

                                        bool first = true;

                                        // Example with no login event: the first pass logs in, the
                                        // second sees _loggedIn false and lowers retry to 1, and
                                        // the third lowers it to 0. The second and third passes
                                        // each sleep 1000 ms, then the loop ends.
                                        while (retry > 0)
                                            {
                                            try // for WAM media
                                                {
                                                if (first)
                                                    {
                                                    if (Log.IsDebugEnabled)
                                                        {
                                                        Log.DebugFlow("Medium login B1 {0}", side.ToString());
                                                        }

                                                    // WAM logins other than wireless detection go
                                                    // through AssignWirelessChipToSide, which adds the
                                                    // requested device ID to a clone of the description
                                                    // before logging in.
                                                    if ((PrgMedium == ePRG_MEDIUM.WAM) && (connectionType != eCONNECTION_TYPE.DETECT_WIRELESS_HI))
                                                        {
                                                        // A zero return means no wireless ID was requested
                                                        // for this side, so no login is attempted and the
                                                        // retry loop ends.
                                                        if (AssignWirelessChipToSide(PrgMedium, side) == 0)
                                                            {
                                                            break;
                                                            }
                                                        }
                                                    else
                                                        {
                                                        MediumService.Instance.MediumLogin(_md, side);
                                                        }

                                                    first = false;
                                                    }
                                                else
                                                    {
                                                    first = false;

                                                    if (_loggedIn[side])
                                                        {
                                                        retry = 0;
                                                        _mediumPowerOff = false;
                                                        }
                                                    else
                                                        {
                                                        retry--;

                                                        if (Log.IsDebugEnabled)
                                                            {
                                                            Log.DebugFlow("Wait for login {0}", side.ToString());
                                                            }
                                                        Thread.Sleep(1000);
                                                        }
                                                    }
                                                }
                                            catch (Exception ex)
                                                {
                                                // Example for WAM: a first failure lowers retry from
                                                // 2 to 1, sleeps and logs in again. A second failure
                                                // lowers it to 0, disconnects when the error is a
                                                // Lego2Exception, and rethrows.
                                                retry--;
                                                first = false;

                                                if ((PrgMedium == ePRG_MEDIUM.WAM) || ((PrgMedium == ePRG_MEDIUM.NOAHLINK)))
                                                    {
                                                    // NOAHLINK errors are never retried; WAM is retried
                                                    // until the count runs out, then a Lego2 error
                                                    // closes the link before rethrowing.
                                                    if ((retry <= 0) || (PrgMedium == ePRG_MEDIUM.NOAHLINK)) // do no retry with Noah LInk
                                                        {
                                                        if (ex is Lego2Exception)
                                                            {
                                                            DisconnectHI();
                                                            }
                                                        throw ex;
                                                        }
                                                    else
                                                        {
                                                        if (Log.IsDebugEnabled)
                                                            {
                                                            Log.DebugFlow("Wait for login after exception {0}", side.ToString());
                                                            }
                                                        Thread.Sleep(1000);
                                                        if (PrgMedium == ePRG_MEDIUM.WAM)
                                                            {
                                                            if (Log.IsDebugEnabled)
                                                                {
                                                                Log.DebugFlow("Redo login after exception {0}", side.ToString());
                                                                }
                                                            // Only WAM repeats the login itself after an error;
                                                            // other media just wait and poll again.
                                                            first = true; // redo login
                                                            }
                                                        }
                                                    }
                                                else
                                                    {
                                                    // For other media the exception is rethrown at once.
                                                    // The Lego2Exception and CommunicationException
                                                    // catches below handle it, and any other type leaves
                                                    // the method after the mutex is released.
                                                    throw;
                                                    }
                                                }
                                            }
                                        }
                                    else
                                        {
                                        if (connectionType != eCONNECTION_TYPE.HI_ONLY)
                                            {
                                            if (Log.IsDebugEnabled)
                                                {
                                                Log.DebugFlow("Medium login B2 {0}", side.ToString());
                                                }

                                            if ((PrgMedium == ePRG_MEDIUM.WAM) && (connectionType != eCONNECTION_TYPE.DETECT_WIRELESS_HI))
                                                {
                                                AssignWirelessChipToSide(PrgMedium, side);
                                                }
                                            else
                                                {
                                                MediumService.Instance.MediumLogin(_md, side);
                                                }
                                            }
                                        }
                                    }

                                if (Log.IsDebugEnabled)
                                    {
                                    Log.DebugFlow("Medium login C {0}", side.ToString());
                                    }

                                // With the emulator active the side always counts as logged in,
                                // except for the WAM medium-only case below.
                                if (_chipEmulator.Active())
                                    {
                                    _loggedIn[side] = true;
                                    // In emulation a WAM medium-only connect counts as logged in
                                    // only when a wireless ID is in use for that side.
                                    if (medium == ePRG_MEDIUM.WAM && connectionType == eCONNECTION_TYPE.MEDIUM_ONLY)
                                        {
                                        if (
                                            ((side == StrictSide.Left) && (_wamIDLeft == 0)) ||
                                            ((side == StrictSide.Right) && (_wamIDRight == 0))
                                            )
                                            {
                                            _loggedIn[side] = false;
                                            }
                                        }
                                    }
                                // Only a MEDIUM_ONLY connect fails hard here. Its exception is a
                                // CommunicationException, so the catch below disconnects while
                                // keeping the identity.
                                if (!_loggedIn[side])
                                    {
                                    Log.Warning("Not logged in  {0}", side.ToString());

                                    // Only medium-only connects fail hard when login did not
                                    // happen; full and HI-only connects go on and report through
                                    // the status.
                                    if (connectionType == eCONNECTION_TYPE.MEDIUM_ONLY)
                                        {
                                        _loggingIn[side] = false;
                                        throw new CommunicationException("Couldn't login to communication device", eCOMMUNICATION_ERRORS.ERR_MEDIUM_LOGIN);
                                        }
                                    }
                                }
                            // MEDIUM_ONLY skips chip access and moves to the next side.
                            switch (connectionType)
                                {
                                default:
                                    continue;
                                case eCONNECTION_TYPE.FULL:
                                case eCONNECTION_TYPE.HI_ONLY:
                                case eCONNECTION_TYPE.DETECT_WIRELESS_HI:
                                    break;
                                }

                            // Cleared before chip access, so a side whose chip does not answer
                            // reports an empty identity.
                            _HIIdentification[side].Clear();

                            if (connectionType == eCONNECTION_TYPE.DETECT_WIRELESS_HI)
                                {
                                // The emulator fills the shared wireless list in place of a real
                                // detection.
                                if (ChipEmulatorIsActive == false)
                                    {
                                    DetectWirelessHearingAids(side);
                                    }
                                else
                                    {
                                    ChipEmulator.DetectWirelessHearingAids(ref _wirelessAddressInformation);
                                    }
                                // Wireless detection uses the side loop only to reach the right
                                // side; break leaves the loop after that side's detection.
                                break;
                                }
                            else
                                {
                                // A new flow-control object for the side; its ChipIdentification
                                // is read just below.
                                _cfc[side] = ChipFlowControl.CreateChipFlowControl(128, side);

                                try
                                    {
                                    if (ChipEmulatorIsActive == false)
                                        {
                                        // For WAM the zero defaults 2 and 4 are filled in,
                                        // matching the ConnectLink path. GetChipID later reads the
                                        // device info from the chosen ID segment.
                                        ChipID chip = _cfc[side].ChipIdentification;

                                        if (PrgMedium == ePRG_MEDIUM.WAM) // no detection is needed, use fixed NearLink parameters
                                            {
                                            if (chip.ChipFamily == 0)
                                                {
                                                chip.ChipFamily = 2;
                                                }
                                            if (chip.IDSegmentNumber == 0)
                                                {
                                                chip.IDSegmentNumber = 4;
                                                }
                                            }
                                        // A family of zero means no chip answered, so the side
                                        // stays unconnected without an error.
                                        if (chip.ChipFamily != 0)
                                            {
                                            _connected[side] = true;
                                            _chipID[side] = chip;
                                            _mediumPowerOff = false;
                                            }
                                        }
                                    else
                                        {
                                        // The emulator connects the side, and the side is marked
                                        // connected before GetChipID is called on it.
                                        _chipEmulator.Connect(side);
                                        _connected[side] = true;
                                        _chipEmulator.GetChipID(side);
                                        }
                                    // Power off is cleared whenever the chip access did not throw,
                                    // even when the family was zero and the side stayed
                                    // unconnected.
                                    _mediumPowerOff = false;
                                    }
                                catch (Lego2Exception ex)
                                    {
                                    _connected[side] = false;
                                    if (Log.IsInfoEnabled)
                                        {
                                        Log.DetailedFlow("Couldn't connect to HI {0} Reason:{1} {2} {3}", side.ToString(), ex.Message, ex.ErrorType.ToString(), ex.ErrorCode.ToString());
                                        }
                                    // Platform or medium errors while reading the chip mean the
                                    // medium itself is down, so it is fully closed rather than
                                    // just marking this side.
                                    if ((ex.ErrorType == ErrorTypeCode.PLATFORM) || (ex.ErrorType == ErrorTypeCode.MEDIUM)) // no one is connected. Platform down!
                                        {
                                        // Entered again with _mutex already held by this thread,
                                        // which a Mutex allows.
                                        DisconnectHI(true, false);

                                        result = false;

                                        if (_mediumLoginCounter > 0)
                                            {
                                            MediumService.Close();
                                            _medium_initialized = false;
                                            _mediumLoginCounter = 0;
                                            }
                                        }
                                    }
                                catch (Exception ex)
                                    {
                                    _loggingIn[side] = false;
                                    _connected[side] = false;

                                    if (Log.IsInfoEnabled)
                                        {
                                        Log.DetailedFlow("Couldn't connect to HI {0} Reason:{1}", side.ToString(), ex.Message);
                                        }
                                    if (ChipEmulatorIsActive)
                                        {
                                        _chipEmulator.DisconnectHI(side);
                                        }
                                    }
                                }
                            }
                        else
                            {
                            // Already connected by another path; only the login flag is restored.
                            _loggedIn[side] = true; // possible when both file dialog are run in parallel
                            }
                        }
                    }
                catch (Lego2Exception ex)
                    {
                    if (!ChipEmulatorIsActive)
                        {
                        result = false;
                        _mediumPresent = false;

                        EvaluateMediumError(ex);

                        if (Log.IsInfoEnabled)
                            {
                            Log.DetailedFlow("Couldn't connect to medium {0} Reason:{1} Error type:{2}",
                                _medium.ToString(),
                                ex.Message,
                                ex.ErrorType.ToString());
                            }
                        if ((ex.ErrorType == ErrorTypeCode.PLATFORM) || (ex.ErrorType == ErrorTypeCode.SYSTEM)) // no one is connected. Platform down!
                            {
                            DisconnectHI(true, false);

                            result = false;

                            if (_mediumLoginCounter > 0)
                                {
                                if (Log.IsDebugEnabled)
                                    {
                                    Log.DebugFlow("Close medium in connect");
                                    }
                                MediumService.Close();
                                _medium_initialized = false;
                                _mediumLoginCounter = 0;
                                }
                            }
                        }
                    }
                catch (CommunicationException ce)
                    {
                    if (!ChipEmulatorIsActive)
                        {
                        result = false;
                        _mediumPresent = false;

                        if (Log.IsInfoEnabled)
                            {
                            Log.DetailedFlow("Couldn't connect to medium 2 {0} Reason:{1} Error type:{2}",
                                _medium.ToString(),
                                ce.Message,
                                ce.CommunicationError.ToString());
                            }
                        DisconnectHI(true, false);
                        }
                    }
                // Runs after the catches, while the mutex is still held, so the status callback
                // fires inside the locked region.
                CheckConnectionStatus();

                if (Log.IsInfoEnabled)
                    {
                    Log.MainFlow("Medium status ={0}, HI status={1}, Side={2}, Medium={3}, Medium logged in={4}, Medium present={5}, Medium connected={6}, Com. Device ID={7}",
                        _mediumStatus.ToString(),
                        _connectionStatus.ToString(),
                        _connectSide.ToString(),
                        prgDevice.ToString(),
                        _mediumLoginCounter.ToString(),
                        _mediumPresent.ToString(),
                        result.ToString(),
                        _instanceNumber.ToString());
                    }
                }
            finally
                {
                _mutex.ReleaseMutex();
                }
            return result;
            }

        /// <summary>
        /// Logs out the covered sides this instance logged in and lowers the shared counter for
        /// each. It closes the service once the counter reaches zero and keepMedium is false, and
        /// frees emulated sides. It then clears both connected flags and drops flow control and
        /// chip IDs. Unless keepID is set, it also clears both identities.
        /// </summary>
        void DisconnectHIToGenericMedium(bool keepID, bool keepMedium)
            {
            try
                {
                _mutex.WaitOne(); // protect _mediumLoginCounter
                _connectionStatus = eCONNECTION_STATUS.NOT_CONECTED;
                // The timer stays off until the next generic connect, or the end of an
                // auto-connect pass that is already running, turns it on again.
                _autoConnectTimer.Enabled = false;
                _autoConnect = false;

                if (Log.IsInfoEnabled)
                    {
                    Log.MainFlow("Disconnect HI. Connected sides {0}, Medium logged in={1}, Medium present={2}, Medium initialized={3}, Com. Device ID={4}",
                        _connectSide.ToString(),
                        _mediumLoginCounter.ToString(),
                        _mediumPresent.ToString(),
                        _medium_initialized.ToString(),
                        _instanceNumber.ToString());
                    }
                // Protocol parameters are reset here too, so the next HIPRO connect starts with
                // the detecting chip description again.
                ResetProtocolParameters();

                if ((_mediumLoginCounter > 0) && (_medium_initialized))
                    {
                    // The generic path decrements the shared login counter itself before logout;
                    // LogedIn is the only place that increments it, so every increment there must
                    // be matched by one decrement here.
                    if ((_connectSide == eSIDE.LEFT) || (_connectSide == eSIDE.BOTH))
                        {
                        if (_loggedIn[StrictSide.Left] == true)
                            {
                            if (Log.IsDebugEnabled)
                                {
                                Log.DebugFlow("Medium Logout Left");
                                }
                            _loggedIn[StrictSide.Left] = false;
                            _mediumLoginCounter--;
                            MediumService.Instance.MediumLogout(StrictSide.Left);
                            }
                        }
                    if ((_connectSide == eSIDE.RIGHT) || (_connectSide == eSIDE.BOTH))
                        {
                        if (_loggedIn[StrictSide.Right] == true)
                            {
                            if (Log.IsDebugEnabled)
                                {
                                Log.DebugFlow("Medium Logout Right");
                                }
                            _loggedIn[StrictSide.Right] = false;
                            _mediumLoginCounter--;
                            MediumService.Instance.MediumLogout(StrictSide.Right);
                            }
                        }
                    }
                // The shared service is closed only after the last login is gone and the caller
                // did not ask to keep it.
                if ((_mediumLoginCounter <= 0) && (!keepMedium) && (_medium_initialized))
                    {
                    MediumService.Close();
                    _medium_initialized = false; // << needed
                    _mediumLoginCounter = 0;

                    // The wireless IDs in use are cleared only when the service is closed, so a
                    // later login takes its IDs from the requests again.
                    _wamIDLeft = 0;
                    _wamIDRight = 0;

                    if (Log.IsDebugEnabled)
                        {
                        Log.DebugFlow("Close medium in disconnect");
                        }
                    }
                if (ChipEmulatorIsActive)
                    {
                    if (_connected[StrictSide.Left])
                        {
                        _chipEmulator.DisconnectHI(StrictSide.Left);
                        }
                    if (_connected[StrictSide.Right])
                        {
                        _chipEmulator.DisconnectHI(StrictSide.Right);
                        }
                    }
                // Both sides are cleared whatever _connectSide is, unlike the ConnectLink path,
                // which clears only the covered sides.
                _connected[StrictSide.Left] = false;
                _connected[StrictSide.Right] = false;
                _cfc = null;
                _chipID = null; // << needed
                if (keepID == false)
                    {
                    _mediumPresent = false;
                    if (_HIIdentification.HasRight)
                        {
                        _HIIdentification.Right.Clear();
                        _HIIdentification.Right.TargetVersion = -1;
                        }
                    if (_HIIdentification.HasLeft)
                        {
                        _HIIdentification.Left.Clear();
                        _HIIdentification.Left.TargetVersion = -1;
                        }
                    }
                }
            catch (Exception)
                {
                // Avoid GUI crash
                }
            finally
                {
                _mutex.ReleaseMutex();
                }
            }

        /// <summary>
        /// HI_ONLY clears only this instance's connected flags for the covered sides and frees
        /// emulated sides, keeping the logins and the service. Any other type does a full
        /// DisconnectHI(), which also turns AutoConnect off.
        /// </summary>
        void DisconnectHIToGenericMedium(eCONNECTION_TYPE disconnectionType)
            {
            if (disconnectionType == eCONNECTION_TYPE.HI_ONLY)
                {
                if ((_connectSide == eSIDE.LEFT) || (_connectSide == eSIDE.BOTH))
                    {
                    _connected[StrictSide.Left] = false;
                    if (ChipEmulatorIsActive)
                        {
                        _chipEmulator.DisconnectHI(StrictSide.Left);
                        }
                    }
                if ((_connectSide == eSIDE.RIGHT) || (_connectSide == eSIDE.BOTH))
                    {
                    _connected[StrictSide.Right] = false;
                    if (ChipEmulatorIsActive)
                        {
                        _chipEmulator.DisconnectHI(StrictSide.Right);
                        }
                    }
                CheckConnectionStatus();
                if (Log.IsInfoEnabled)
                    {
                    Log.MainFlow(
                        "Disconnect status: ,Side={0} ,Medium={1} ,HI={2} ,Type={3}",
                        _connectSide.ToString(),
                        _mediumStatus.ToString(),
                        _connectionStatus.ToString(),
                        disconnectionType.ToString());
                    }
                }
            else
                {
                DisconnectHI();
                }
            }

        /// <summary>
        /// Example where no rule matches: Left connected but not logged in and Right not connected
        /// fails all four connection checks, so _connectionStatus keeps its old value. Left
        /// connected and logged in, Right logged in but not connected, gives LEFT_CONNECTED for the
        /// connection and BOTH_CONNECTED for the medium.
        /// </summary>
        void CheckConnectionStatusGenericMedium()
            {
            eCONNECTION_STATUS prevStatus = _connectionStatus;
            eCONNECTION_STATUS prevMediumStatus = _mediumStatus;

            // The checks run in sequence and later ones override earlier ones; when no case
            // matches, the previous status remains.
            if (_connected[StrictSide.Left] && _connected[StrictSide.Right] && _loggedIn[StrictSide.Left] && _loggedIn[StrictSide.Right])
                {
                _connectionStatus = eCONNECTION_STATUS.BOTH_CONNECTED;
                }
            if ((_connected[StrictSide.Left] == false) && (_connected[StrictSide.Right] == false))
                {
                _connectionStatus = eCONNECTION_STATUS.NOT_CONECTED;
                }
            if (_connected[StrictSide.Left] && _loggedIn[StrictSide.Left] && (_connected[StrictSide.Right] == false))
                {
                _connectionStatus = eCONNECTION_STATUS.LEFT_CONNECTED;
                }
            if ((_connected[StrictSide.Left] == false) && _connected[StrictSide.Right] && _loggedIn[StrictSide.Right])
                {
                _connectionStatus = eCONNECTION_STATUS.RIGHT_CONNECTED;
                }
            if (_loggedIn[StrictSide.Left] && _loggedIn[StrictSide.Right])
                {
                _mediumStatus = eCONNECTION_STATUS.BOTH_CONNECTED;
                }
            if ((_loggedIn[StrictSide.Left] == false) && (_loggedIn[StrictSide.Right] == false))
                {
                _mediumStatus = eCONNECTION_STATUS.NOT_CONECTED;
                }
            if (_loggedIn[StrictSide.Left] && (_loggedIn[StrictSide.Right] == false))
                {
                _mediumStatus = eCONNECTION_STATUS.LEFT_CONNECTED;
                }
            if ((_loggedIn[StrictSide.Left] == false) && _loggedIn[StrictSide.Right])
                {
                _mediumStatus = eCONNECTION_STATUS.RIGHT_CONNECTED;
                }

            // Battery-low and power-off are cleared only on this instance, where the ConnectLink
            // check clears them on all instances.
            if ((prevStatus != _connectionStatus) || (prevMediumStatus != _mediumStatus))
                {
                if (_mediumStatus != eCONNECTION_STATUS.NOT_CONECTED)
                    {
                    _mediumBatteryLow = false;
                    _mediumPowerOff = false;
                    }
                if (_statusChange != null)
                    {
                    _statusChange(_connectionStatus);
                    }
                }
            }

        /// <summary>
        /// Checks in priority order like the ConnectLink version, but the medium test uses the
        /// per-side logged-in flags instead of _connectionStatus. A power-off state with any side
        /// logged in also runs a full disconnect, which turns AutoConnect off, before the result is
        /// returned or thrown.
        /// </summary>
        public eCOMMUNICATION_ERRORS HasCommunicationErrorGenericMedium(bool throwException)
            {
            eCOMMUNICATION_ERRORS result = eCOMMUNICATION_ERRORS.NO_ERROR;

            if (_mediumPowerOff == true)
                {
                result = eCOMMUNICATION_ERRORS.ERR_COMMUNICATION_DEVICE_POWER_OFF;
                // Power off also tears down any remaining logins, so the next connect starts from
                // a fresh service.
                if ((_loggedIn[StrictSide.Left] == true) || (_loggedIn[StrictSide.Right] == true))
                    {
                    DisconnectHI();
                    }
                if (throwException == true)
                    {
                    throw new CommunicationException("Power off Communication device ID=" + _instanceNumber.ToString(),
                        result);
                    }
                }
            else if (_mediumBatteryLow == true)
                {
                result = eCOMMUNICATION_ERRORS.ERR_COMMUNCATION_DEVICE_BATTERY_LOW;
                if (throwException == true)
                    {
                    throw new CommunicationException("Battery low Communication deviceID=" + _instanceNumber.ToString(),
                        result);
                    }
                }
            else if ((_loggedIn[StrictSide.Left] == false) && (_loggedIn[StrictSide.Right] == false))
                {
                result = _mediumError;

                if (throwException == true)
                    {
                    throw new CommunicationException("Communication device disconnected ID=" + _instanceNumber.ToString(),
                        result);
                    }
                }
            else if ((_connected[StrictSide.Left] == false) && (_connected[StrictSide.Right] == false))
                {
                result = eCOMMUNICATION_ERRORS.ERR_CHIP_DISCONNECT;
                if (throwException == true)
                    {
                    throw new CommunicationException("Chip disconnected, Communication device ID=" + _instanceNumber.ToString(),
                        result);
                    }
                }

            return result;
            }

        /// <summary>
        /// A named system-wide mutex serialises medium access across instances and threads; opening
        /// an existing one is tried first so all share the same object.
        /// </summary>
        internal static Mutex GetMutex()
            {
            // use thread global mutex to synchrionize with other thread to avoid
            // too many resources are acquired at the same time
            Mutex mutex = null;

            // if mutex named as name if alreay exist, open it, otherwise create a new one
            try
                {
                // OpenExisting throws when no mutex of that name exists yet. The empty catch turns
                // that into a null result, so a new mutex is created below.
                mutex = Mutex.OpenExisting(COMMUNICATION_NAMED_NAMED_MUTEX);
                }
            catch (Exception)
                {
                }
            if (mutex == null)
                {
                // If another thread or process creates the same name between the two calls, this
                // constructor opens that existing mutex, so all instances still share one.
                // initiallyOwned false means the mutex is not taken here.
                mutex = new Mutex(false, COMMUNICATION_NAMED_NAMED_MUTEX);
                }
            return mutex;
            }
        /// <summary>
        /// The medium asked for while the emulator was active. ConnectHI records it before forcing
        /// the generic path.
        /// </summary>
        ePRG_MEDIUM _mediumBeingEmulated;

        /// <summary>
        /// While the emulator is active this reports the medium the caller asked for, not the one
        /// actually driven.
        /// </summary>
        public ePRG_MEDIUM Medium
            {
            get
                {
                if (ChipEmulatorIsActive)
                    {
                    return _mediumBeingEmulated;
                    }
                return _medium;
                }
            }

        public Sideable<HIIdentification> HIIdentification
            {
            get
                {
                return _HIIdentification;
                }
            }

        public bool AutoConnect
            {
            get
                {
                return _autoConnect;
                }
            set
                {
                _autoConnect = value;
                }
            }

        public ePRG_MEDIUM AutoConnectMedium
            {
            get
                {
                return _autoConnectMedium;
                }
            set
                {
                _autoConnectMedium = value;
                }
            }

        public Sideable<bool> Connected
            {
            get
                {
                return _connected;
                }
            }

        public Sideable<bool> Detect
            {
            get
                {
                return _detect;
                }
            }

        public eCONNECTION_STATUS ConnectionStatus
            {
            get
                {
                return _connectionStatus;
                }
            }

        public eCONNECTION_STATUS MediumStatus
            {
            get
                {
                return _mediumStatus;
                }
            }

        /// <summary>
        /// Read live from the emulator on each access, so the value can differ between two calls in
        /// the same method.
        /// </summary>
        public bool ChipEmulatorIsActive
            {
            get
                {
                return ChipEmulator.IsActive;
                }
            }

        public bool MediumBatteryLow
            {
            get
                {
                return _mediumBatteryLow;
                }
            }

        public bool MediumPowerOff
            {
            get
                {
                return _mediumPowerOff;
                }
            }

        internal ChipEmulation ChipEmulator
            {
            get
                {
                return _chipEmulator;
                }
            }

        /// <summary>
        /// Returns the requested ID, not the one in use. Both are the same only after a login has
        /// copied the request.
        /// </summary>
        public long WamIDLeft
            {
            get
                {
                return _wamIDLeftRequested;
                }
            }

        public long WamIDRight
            {
            get
                {
                return _wamIDRightRequested;
                }
            }

        /// <summary>
        /// Reads the static list, so the count is the one from the last detection by any instance.
        /// It is 0 while no detection result exists.
        /// </summary>
        public int NumberOfWirelessDevices
            {
            get
                {
                if (_wirelessAddressInformation == null)
                    {
                    return 0;
                    }
                return _wirelessAddressInformation.Count;
                }
            }

        internal int InstanceNumber
            {
            get
                {
                return _instanceNumber;
                }
            }

        public StatusChange StatusChangeHandler
            {
            get
                {
                return _statusChange;
                }
            set
                {
                _statusChange = value;
                }
            }
        /// <summary>
        /// Each instance starts with the auto-connect timer running but auto connect off; the timer
        /// handler does nothing until AutoConnect is set.
        /// </summary>
        public CommunicationDevice()
            {
            _md = null; // blocks detect Medium
            _devInfo = new Sideable<DeviceInformation>();
            _autoConnectMedium = ePRG_MEDIUM.HIPRO;
            _connectionStatus = eCONNECTION_STATUS.NOT_CONECTED;
            _mediumStatus = eCONNECTION_STATUS.NOT_CONECTED;
            _connected = new Sideable<bool>();
            _connected.Left = false;
            _connected.Right = false;
            _detect = new Sideable<bool>();
            // Both detection flags start true while both connected flags start false.
            // AutoConnectEvent therefore connects on its first enabled pass.
            _detect.Left = true;
            _detect.Right = true;
            _mediumPresent = false;
            _loggingIn = new Sideable<bool>();
            _loggedIn = new Sideable<bool>();
            _loggedIn.Left = false;
            _loggedIn.Right = false;
            _retry = 0;
            _connectSide = eSIDE.BOTH;
            _mediumBatteryLow = false;
            // Every instance gets the same named mutex, so all connect and disconnect calls across
            // instances are serialised.
            _mutex = GetMutex();
            _mediumPowerOff = false;
            _HIIdentification = new Sideable<Fusion.HIIdentification>();
            _deviceInfo = new Sideable<DeviceInfo>();
            _HIIdentification.Left = new HIIdentification();
            _HIIdentification.Right = new HIIdentification();
            _deviceInfo = new Sideable<DeviceInfo>();
            _deviceInfo.Left = new DeviceInfo();
            _deviceInfo.Right = new DeviceInfo();
            _autoConnectTimer = new System.Timers.Timer();
            _autoConnectTimer.Elapsed += new ElapsedEventHandler(AutoConnectEvent);
            // Elapsed fires on a thread-pool thread; the handler disables the timer while it works
            // so runs do not overlap.
            _autoConnectTimer.Interval = 1000; // Medium are not re enterant  // 1000 ms Hardcoded value. No need to modify this value.
            _autoConnectTimer.Enabled = true;
            _instanceCounter++;
            // Example: the third instance built gets number 3. Numbers are not reused, but the
            // finaliser lowers the counter, so a later instance can repeat a number still in use.
            _instanceNumber = _instanceCounter;
            _eventHandlerInitialized = false;
            _chipEmulator = new ChipEmulation();
            _chipEmulator.Active(); // account for initial command line activation of simulator
            _persistence = CommunicationDevicePersistence.Instance();
            // Registering last, once all fields are set, means SetValue and setConnectedFlag never
            // see a half-built instance of this class.
            ConstructorForConnectLink();
            if (Log.IsDebugEnabled)
                {
                Log.DebugFlow("New communication device ({0})", _instanceNumber.ToString());
                }
            }
        /// <summary>
        /// The finaliser's counter decrement is not synchronised; when the last instance goes the
        /// static login state is reset.
        /// </summary>
        ~CommunicationDevice() // in fact at end of application which always
            {
            if (_instanceCounter > 0)
                {
                _instanceCounter--;
                }
            // Only the static counter and flag are reset; the service itself is not closed here.
            if (_instanceCounter <= 0)
                {
                _mediumLoginCounter = 0;
                _medium_initialized = false;
                }
            }
        /// <summary>
        /// With the emulator active the identity comes from it, and an emulator failure marks the
        /// left side not connected. Otherwise GetChipID refreshes the identity, or clears it when
        /// the side is not connected.
        /// </summary>
        public HIIdentification GetLeftChipID()
            {
            if (ChipEmulatorIsActive)
                {
                try
                    {
                    _chipEmulator.GetLeftChipID(ref _HIIdentification);
                    }
                catch (Exception)
                    {
                    _connected[StrictSide.Left] = false;
                    }
                }
            else
                {
                GetChipID(StrictSide.Left);
                }
            return _HIIdentification.Left;
            }
        public HIIdentification GetRightChipID()
            {
            if (ChipEmulatorIsActive)
                {
                try
                    {
                    _chipEmulator.GetRightChipID(ref _HIIdentification);
                    }
                catch (Exception)
                    {
                    _connected[StrictSide.Right] = false;
                    }
                }
            else
                {
                GetChipID(StrictSide.Right);
                }
            return _HIIdentification.Right;
            }
        /// <summary>
        /// Only LEFT and RIGHT map to an entry; BOTH or any other value returns null.
        /// </summary>
        public DeviceInfo GetDeviceInfo(eSIDE side)
            {
            DeviceInfo result = null;

            if (side == eSIDE.LEFT)
                {
                result = _deviceInfo.Left;
                }
            if (side == eSIDE.RIGHT)
                {
                result = _deviceInfo.Right;
                }
            return result;
            }
        /// <summary>
        /// Scans for programming media and briefly connects to most of them to read their versions.
        /// It builds _progMediumList and sets _medium to the first medium chosen in scan order
        /// (AUTO if none). It returns the number of listed entries. The connects and DisconnectHI
        /// calls inside change this instance's state and turn AutoConnect off.
        /// </summary>
        public int DetectProgMedium()
            {
            if (Log.IsInfoEnabled)
                {
                Log.MainFlow("Detect programming medium, ID={0}", _instanceNumber.ToString());
                }
            ProgrammingMedium prgDevice = 0;
            ePRG_MEDIUM medium = ePRG_MEDIUM.AUTO;

            // The scan uses the service without events; logins made for detection are logged out
            // before each medium is probed.
            MediumService.Initialize(false);
            List<Medium> mediumDescriptions = MediumService.Instance.DetectProgrammingDevices();
            MediumService.LogOutAllForMediumDetect();

            _progMediumList = new List<ProgMediumInfo>();
            foreach (Medium mediumDescription in mediumDescriptions)
                {
                ePRG_MEDIUM prgMedium = ePRG_MEDIUM.AUTO;
                switch (mediumDescription.Type)
                    {
                    case ProgrammingMedium.HIPRO:
                        {
                        prgMedium = ePRG_MEDIUM.HIPRO;
                        // Each HIPRO, NOAHLINK and EXPRESSLINK found is briefly connected
                        // medium-only only to read its firmware and DLL versions.
                        ConnectHI(ePRG_MEDIUM.HIPRO, eSIDE.LEFT, eCONNECTION_TYPE.MEDIUM_ONLY);
                        // Version info is read while the HIPRO is still connected, before
                        // DisconnectHI closes it.
                        MediumVersionInfo versionInfo = MediumService.Instance.TryGetVersionInfo();
                        ProgMediumInfo progMedium = new ProgMediumInfo(mediumDescription.Name, "",
                            mediumDescription.SerialNumber, prgMedium, versionInfo.FirmwareVersion, versionInfo.DllVersion);
                        DisconnectHI();
                        _progMediumList.Add(progMedium);
                        if (Log.IsInfoEnabled)
                            {
                            Log.MainFlow(
                                "Medium detected: {0} {1} {2}",
                                prgMedium.ToString(),
                                mediumDescription.Name,
                                mediumDescription.SerialNumber);
                            }
                        // The first medium found wins the default choice, in the order the service
                        // lists them.
                        if (medium == ePRG_MEDIUM.AUTO)
                            {
                            medium = ePRG_MEDIUM.HIPRO;
                            }
                        } break;
                    case ProgrammingMedium.NOAH:
                        {
                        MediumDescriptions.NOAHLink noahDevice = mediumDescription as NOAHLink;
                        // A NOAHLINK in any other connection status is neither listed nor chosen.
                        if ((noahDevice.ConnectionStatus == ConnectStatus.YES_FOR_NOAH4) ||
                            (noahDevice.ConnectionStatus == ConnectStatus.YES_NOT_FOR_NOAH4) ||
                            (noahDevice.ConnectionStatus == ConnectStatus.YES_YES_FOR_NOAH4))
                            {
                            string displayName = mediumDescription.Type.ToString();
                            prgMedium = ePRG_MEDIUM.NOAHLINK;
                            // A NOAHLINK is first tried as a wireless WAM; if detection succeeds
                            // it is listed as WAM with a display suffix.
                            bool nearCom = ConnectHI(ePRG_MEDIUM.WAM, eSIDE.RIGHT, eCONNECTION_TYPE.DETECT_WIRELESS_HI);
                            if (!nearCom)
                                {
                                // Used only when wireless detection did not succeed, to read the
                                // versions through a plain NOAHLINK medium-only connect.
                                ConnectHI(ePRG_MEDIUM.NOAHLINK, eSIDE.LEFT, eCONNECTION_TYPE.MEDIUM_ONLY);
                                }

                            MediumVersionInfo versionInfo = MediumService.Instance.TryGetVersionInfo();

                            DisconnectHI();

                            if (nearCom)
                                {
                                prgMedium = ePRG_MEDIUM.WAM;
                                displayName += " with nEARcom";
                                }

                            ProgMediumInfo progMedium = new ProgMediumInfo(mediumDescription.Name, displayName,
                                mediumDescription.SerialNumber, prgMedium, versionInfo.FirmwareVersion, versionInfo.DllVersion);

                            _progMediumList.Add(progMedium);
                            if (Log.IsInfoEnabled)
                                {
                                Log.MainFlow(
                                    "Medium detected: {0} {1} {2}",
                                    prgMedium.ToString(),
                                    mediumDescription.Name,
                                    mediumDescription.SerialNumber);
                                }
                            if (medium == ePRG_MEDIUM.AUTO)
                                {
                                medium = prgMedium;
                                }
                            }
                        } break;
                    // HIIF is never added to the list, so it does not count in the returned total,
                    // but it can still become the chosen medium.
                    case ProgrammingMedium.HIIF:
                        {
                        if (medium == ePRG_MEDIUM.AUTO) // HIIF will be used only if no HIPRO is used
                            {
                            medium = ePRG_MEDIUM.HIIF;
                            }
                        } break;
                    case ProgrammingMedium.CONNECT_LINK:
                        {
                        prgMedium = ePRG_MEDIUM.CONNECTLINK; // FittingLink
                        MediumService.Initialize(false);

                        // Logs in directly on the right side with its own description, bypassing
                        // ConnectHI, so this instance's connect state is left unchanged.
                        MediumDescription mediumDescriptorX = MediumDescription.Create(ProgrammingChip.DA34x, ProgrammingMedium.CONNECT_LINK);
                        mediumDescriptorX.Medium.SerialNumber = mediumDescription.SerialNumber;
                        StrictSide side = StrictSide.Right;
                        try
                            {
                            MediumService.Instance.MediumLogin(mediumDescriptorX, side);

                            MediumVersionInfo versionInfo = MediumService.Instance.TryGetVersionInfo();

                            _progMediumList.Add(BfMediumConnectLink.BuildConnectLinkInfoHelper(versionInfo, prgMedium));
                            if (Log.IsInfoEnabled)
                                {
                                Log.MainFlow(
                                    "Medium detected: {0} {1} {2} {3}",
                                    prgMedium.ToString(),
                                    versionInfo.Medium,
                                    versionInfo.SerialNo,
                                    versionInfo.TransportName
                                    );
                                }

                            // Logs out the side used for detection, so the service is free for the
                            // next medium in the scan.
                            MediumService.Instance.MediumLogout(side);
                            if (medium == ePRG_MEDIUM.AUTO) // if no other medium has been found. We use FittingLink
                                {
                                medium = prgMedium;
                                }
                            }
                        catch (Exception ex)
                            {
                            if (Log.IsInfoEnabled)
                                {
                                Log.MainFlow("Exception in Fitting Link detection: ", ex.Message);
                                }
                            // A ConnectLink that cannot be logged into is still listed, with
                            // placeholder version text.
                            ProgMediumInfo progMedium = new ProgMediumInfo(mediumDescription.Name, "",
                                mediumDescription.SerialNumber, prgMedium, "NoRes", "NoRes"); // undefined versions

                            _progMediumList.Add(progMedium);
                            }
                        } break;
                    case ProgrammingMedium.EXPRESSLINK:
                        {
                        prgMedium = ePRG_MEDIUM.EXPRESSLINK; // expresslink
                        ConnectHI(prgMedium, eSIDE.LEFT, eCONNECTION_TYPE.MEDIUM_ONLY);
                        MediumVersionInfo versionInfo = MediumService.Instance.TryGetVersionInfo();
                        ProgMediumInfo progMedium = new ProgMediumInfo(mediumDescription.Name, "",
                            mediumDescription.SerialNumber, prgMedium, versionInfo.FirmwareVersion, versionInfo.DllVersion);
                        DisconnectHI();
                        _progMediumList.Add(progMedium);
                        if (Log.IsInfoEnabled)
                            {
                            Log.MainFlow(
                                "Medium detected: {0} {1} {2}",
                                prgMedium.ToString(),
                                mediumDescription.Name,
                                mediumDescription.SerialNumber);
                            }
                        if (medium == ePRG_MEDIUM.AUTO)
                            {
                            medium = prgMedium;
                            }
                        } break;

                    default:
                        {
                        } break;
                    }
                }
            // prgDevice is never changed in the loop, so _prgMedium always receives the zero value
            // of ProgrammingMedium here.
            _prgMedium = prgDevice;
            _medium = medium;

            // The count covers HIPRO, EXPRESSLINK and CONNECTLINK entries and the accepted
            // NOAHLINK ones.
            return _progMediumList.Count;
            }
        /// <summary>
        /// Example: with two entries, indexes 0 and 1 return an entry, while 2 or -1 throw
        /// ERR_INVALID_INFO_INDEX.
        /// </summary>
        public ProgMediumInfo GetProgMediumInfo(int mediumIndex)
            {
            ProgMediumInfo result = null;

            if ((mediumIndex < _progMediumList.Count) && (mediumIndex >= 0))
                {
                result = _progMediumList[mediumIndex];
                }
            else
                {
                throw new CommunicationException("Invalid index getting prog medium info", eCOMMUNICATION_ERRORS.ERR_INVALID_INFO_INDEX);
                }
            return result;
            }

        /// <summary>
        /// Only SerialNumber is written to the passed description. If a scan is skipped or finds no
        /// medium of the matching type, the serial number keeps whatever value the description
        /// already had.
        /// </summary>
        void AssignSerialNumberToMedium(ref Medium medium, ePRG_MEDIUM prgDevice)
            {
            // find the og medium to programm unless it is auto (undefined)
            string sn = _persistence.GetStoredSerialNumber(prgDevice);
            // The stored serial is used unless none is stored or a platform error asked for a
            // rescan.
            if ((sn == null) || (_restartProgMediumsDetect == true))
                {
                _restartProgMediumsDetect = false;

                MediumService.Initialize(false);
                List<Medium> mediumDescriptions = new List<Medium>();
                uint beforeScan = (uint)System.Environment.TickCount;
                // Unsigned subtraction keeps the elapsed time right across TickCount wraparound;
                // e.g. 5 − 4294967290 gives 11 ms.
                uint scanPeriod = beforeScan - _persistence.LastScanningStamp;
                // Rescans closer together than MinScanPeriod are skipped, leaving the serial unset
                // for this attempt.
                if (scanPeriod > _persistence.MinScanPeriod)
                    {
                    mediumDescriptions = MediumService.Instance.DetectProgrammingDevices();
                    // Found descriptions are handed to the persistence object and the scan time is
                    // taken, so the next call measures its period from this scan.
                    _persistence.StoreProgrammingMediumDescriptions(mediumDescriptions);
                    _persistence.TakeAScanningTimeStamp();
                    Log.Debug("Prog Medium Scanning duration: {0}", _persistence.LastScanningStamp - beforeScan);
                    }
                else
                    {
                    Log.Warning("Ignore Prog Medium Scanning Retry: scanPeriod {0} minScanPeriod {1}", scanPeriod, _persistence.MinScanPeriod);
                    }

                foreach (Medium mediumDescription in mediumDescriptions)
                    {
                    // With several devices of the same type, the last one listed provides the
                    // serial number.
                    if (mediumDescription.Type == CommunicationDeviceHelper.MapAlohaPrgTypeToLegoMediumType(prgDevice))
                        {
                        medium.SerialNumber = mediumDescription.SerialNumber;
                        }
                    }
                }
            else
                {
                medium.SerialNumber = sn; // assign medium type independently of detection status
                }
            }

        /// <summary>
        /// Shorthand for a FULL connect.
        /// </summary>
        public bool ConnectHI(ePRG_MEDIUM PrgMedium, eSIDE connectSide)
            {
            return ConnectHI(PrgMedium, connectSide, eCONNECTION_TYPE.FULL);
            }
        /// <summary>
        /// Example with the emulator on and WAM requested: _mediumBeingEmulated becomes WAM, and
        /// the generic path runs with HIPRO, switches to SIMUL, then stores HIPRO in _medium. The
        /// Medium property still reports WAM.
        /// </summary>
        public bool ConnectHI(ePRG_MEDIUM PrgMedium, eSIDE connectSide, eCONNECTION_TYPE connectionType)
            {
            // The emulator always runs through the generic path; the requested medium is kept so
            // the Medium property reports it.
            if (ChipEmulatorIsActive)
                {
                _mediumBeingEmulated = PrgMedium;
                PrgMedium = ePRG_MEDIUM.HIPRO; // force it
                }
            bool result = false;

            switch (PrgMedium)
                {
                case ePRG_MEDIUM.AUTO:
                case ePRG_MEDIUM.HIPRO:
                case ePRG_MEDIUM.NOAHLINK:
                case ePRG_MEDIUM.WAM:
                case ePRG_MEDIUM.HIIF:
                case ePRG_MEDIUM.EXPRESSLINK:
                case ePRG_MEDIUM.SIMUL:
                    result = ConnectHIToGenericMedium(PrgMedium, connectSide, connectionType);
                    break;

                case ePRG_MEDIUM.CONNECTLINK:
                    result = ConnectHIToConnectLink(connectSide, connectionType);
                    break;

                default:
                    throw new MiscChipException("undefined programming medium", eMISC_ERRORS.VALUE_OUT_OF_RANGE);
                }

            return result;
            }

        /// <summary>
        /// A full disconnect that also clears the chip identity and turns auto connect off, then
        /// recomputes the status so the callback sees the change.
        /// </summary>
        public void DisconnectHI()
            {
            _autoConnect = false;

            DisconnectHI(false, false);
            CheckConnectionStatus();

            if (Log.IsInfoEnabled)
                {
                Log.MainFlow(
                    "Disconnect status: ,Side={0} ,Medium={1} ,HI={2}",
                    _connectSide.ToString(),
                    _mediumStatus.ToString(),
                    _connectionStatus.ToString());
                }
            }

        /// <summary>
        /// Dispatches on the current medium; a medium not listed throws MiscChipException.
        /// </summary>
        public void DisconnectHI(eCONNECTION_TYPE disconnectionType)
            {
            switch (_medium)
                {
                case ePRG_MEDIUM.AUTO:
                case ePRG_MEDIUM.HIPRO:
                case ePRG_MEDIUM.NOAHLINK:
                case ePRG_MEDIUM.WAM:
                case ePRG_MEDIUM.HIIF:
                case ePRG_MEDIUM.EXPRESSLINK:
                case ePRG_MEDIUM.SIMUL:
                    DisconnectHIToGenericMedium(disconnectionType);
                    break;

                case ePRG_MEDIUM.CONNECTLINK:
                    DisconnectHIToConnectLink(disconnectionType);
                    break;

                default:
                    throw new MiscChipException("undefined eCONNECTION_TYPE", eMISC_ERRORS.VALUE_OUT_OF_RANGE);
                }
            }

        /// <summary>
        /// Runs the detection through ConnectHI on the right side only. The result comes from the
        /// shared static list, and 0 is returned when the list stays null. The connection made for
        /// detection stays open after the method returns.
        /// </summary>
        public int DetectWirelessChips(ePRG_MEDIUM PrgMedium)
            {
            if (!IsWirelessMedium(PrgMedium))
                {
                throw new MiscChipException("Forbidden for non wireless devices", eMISC_ERRORS.VALUE_OUT_OF_RANGE);
                }

            int numberOfWirelessDevices = 0;
            // A single pass: the sleep between tries never runs with a count of 1.
            int retryCount = 1;

            if (Log.IsDebugEnabled)
                {
                Log.DetailedFlow("Detect wireless devices ");
                }
            _wirelessAddressInformation = null;
            while (retryCount > 0)
                {
                retryCount--;

                // Detection is done on the right side only, matching DetectWirelessHearingAids.
                ConnectHI(PrgMedium, eSIDE.RIGHT, eCONNECTION_TYPE.DETECT_WIRELESS_HI);

                if (_wirelessAddressInformation != null)
                    {
                    numberOfWirelessDevices = _wirelessAddressInformation.Count;
                    break;
                    }
                if (retryCount > 0)
                    {
                    Thread.Sleep(3000);
                    }
                }
            return numberOfWirelessDevices; // after disconnect
            }

        /// <summary>
        /// Only stores the requests. They take effect on the next connect or
        /// ChangeWirelessChipSide, and zero for a side means that side is not connected.
        /// </summary>
        public void SetWirelessChipSides(long WamSnLeft, long WamSnRight)
            {
            _wamIDLeftRequested = WamSnLeft;
            _wamIDRightRequested = WamSnRight;
            }
        public WirelessChipInfo GetWirelessChipInfo(int chipIndex)
            {
            // A negative index is not caught here and fails on the list access instead.
            if ((_wirelessAddressInformation == null) || (_wirelessAddressInformation.Count == 0) || (chipIndex >= _wirelessAddressInformation.Count))
                {
                throw new CommunicationException("Invalid index getting wireless chip info", eCOMMUNICATION_ERRORS.ERR_INVALID_INFO_INDEX);
                }

            // Detection sides other than LEFT and RIGHT come back as BOTH.
            eSIDE side = eSIDE.BOTH;
            if (_wirelessAddressInformation[chipIndex].Side == DetectionSide.LEFT)
                {
                side = eSIDE.LEFT;
                }
            if (_wirelessAddressInformation[chipIndex].Side == DetectionSide.RIGHT)
                {
                side = eSIDE.RIGHT;
                }

            return new WirelessChipInfo(
                _wirelessAddressInformation[chipIndex].DeviceId,
                _wirelessAddressInformation[chipIndex].VendorId,
                side);
            }

        /// <summary>
        /// For wireless media only; other media leave the state unchanged. Each covered side is
        /// disconnected if connected, keeping the medium. The connect is repeated only when an ID
        /// is requested for that side. Because the connect uses _connectSide, each pass reconnects
        /// every covered side, not just the current one.
        /// </summary>
        public void ChangeWirelessChipSide()
            {
            if (IsWirelessMedium(_medium))
                {
                if (Log.IsInfoEnabled)
                    {
                    Log.MainFlow("Change wireless side {0}", _connectSide.ToString());
                    }

                foreach (StrictSide side in StrictSide.Sides)
                    {
                    if ((_connectSide == eSIDE.LEFT) && (side != StrictSide.Left))
                        {
                        continue;
                        }
                    if ((_connectSide == eSIDE.RIGHT) && (side != StrictSide.Right))
                        {
                        continue;
                        }
                    // A connected side is disconnected while keeping the medium open, then
                    // reconnected only when an ID is requested for it.
                    if (_connected[side])
                        {
                        // keepID false clears the identity, so the new side assignment is read
                        // fresh on reconnect. keepMedium true keeps the service open.
                        DisconnectHI(false, true);

                        if (((side == StrictSide.Left) && (_wamIDLeftRequested != 0)) ||
                            ((side == StrictSide.Right) && (_wamIDRightRequested != 0)))
                            {
                            ConnectHI(_medium, _connectSide, eCONNECTION_TYPE.FULL);
                            }
                        }
                    else
                        {
                        if (((side == StrictSide.Left) && (_wamIDLeftRequested != 0)) ||
                            ((side == StrictSide.Right) && (_wamIDRightRequested != 0)))
                            {
                            ConnectHI(_medium, _connectSide, eCONNECTION_TYPE.FULL);
                            }
                        }
                    }
                CheckConnectionStatus();
                if (Log.IsDebugEnabled)
                    {
                    Log.DebugFlow("Change wireless side done {0}", _connectSide.ToString());
                    }
                }
            }

        /// <summary>
        /// Dispatches the error check on the current medium; a medium not listed throws
        /// MiscChipException.
        /// </summary>
        public eCOMMUNICATION_ERRORS HasCommunicationError(bool throwException)
            {
            eCOMMUNICATION_ERRORS result = eCOMMUNICATION_ERRORS.NO_ERROR;

            switch (_medium)
                {
                case ePRG_MEDIUM.AUTO:
                case ePRG_MEDIUM.HIPRO:
                case ePRG_MEDIUM.NOAHLINK:
                case ePRG_MEDIUM.WAM:
                case ePRG_MEDIUM.HIIF:
                case ePRG_MEDIUM.EXPRESSLINK:
                case ePRG_MEDIUM.SIMUL:
                    result = HasCommunicationErrorGenericMedium(throwException);
                    break;

                case ePRG_MEDIUM.CONNECTLINK:
                    result = HasCommunicationErrorConnectLink(throwException);
                    break;

                default:
                    throw new MiscChipException("undefined programming medium", eMISC_ERRORS.VALUE_OUT_OF_RANGE);
                }
            return result;
            }

        /// <summary>
        /// Calls the error check without throwing, but on the generic path a power-off state can
        /// still disconnect as a side effect. Only power off and low battery return true.
        /// </summary>
        public bool FullDisconnectNeeded() // some errors may due to a hardware problem that could be resolved by reattaching the power back
            {
            bool fullDisconnectNeeded = false;

            eCOMMUNICATION_ERRORS communicationError = HasCommunicationError(false);

            switch (communicationError)
                {
                case eCOMMUNICATION_ERRORS.ERR_COMMUNICATION_DEVICE_POWER_OFF:
                case eCOMMUNICATION_ERRORS.ERR_COMMUNCATION_DEVICE_BATTERY_LOW:
                    {
                    fullDisconnectNeeded = true;
                    } break;
                }
            return fullDisconnectNeeded;
            }

        /// <summary>
        /// Attached on both paths but does nothing, so login-started events have no effect.
        /// </summary>
        internal void LogingIn(object source, MediumServiceEventArgs arg)
            {
            }

        /// <summary>
        /// Attached on the generic path only. arg.Side picks which per-side flags change.
        /// </summary>
        internal void LogedIn(object source, MediumServiceEventArgs arg)
            {
            // Counts a login only when this instance asked for it (_loggingIn set) and was not yet
            // logged in; events raised for logins started by other instances leave this counter
            // untouched.
            if ((_loggedIn[arg.Side] == false) && (_loggingIn[arg.Side] == true)) // event received from other instance
                {
                if (Log.IsDebugEnabled)
                    {
                    Log.DebugFlow("Medium log on event {0} ID :{1}", arg.Side.ToString(), _instanceNumber.ToString());
                    }
                _loggedIn[arg.Side] = true;
                _mediumLoginCounter++;
                }
            // Cleared whether or not the login was counted, which lets GetChipID read chips again
            // for that side.
            _loggingIn[arg.Side] = false;
            }
        internal void LogedOut(object source, MediumServiceEventArgs arg)
            {
            }
        /// <summary>
        /// Unlike FittingLinkPowerOff, only this instance's flag is set. The generic error check
        /// then reports power off and disconnects.
        /// </summary>
        internal void PowerOff(object source, PowerOffEventArgs arg)
            {
            try
                {
                _mediumPowerOff = true;
                Log.DebugFlow("Power Off event {0} ID : {1}", arg.Side == null ? "UNDEF" : arg.Side.ToString(), _instanceNumber.ToString());
                }
            catch (Exception) // to avoid GOIP crash
                {
                }
            }
        /// <summary>
        /// Only this instance's flag is set; the next generic status change clears it again.
        /// </summary>
        internal void BatteryLow(object source, BatteryLowEventArgs arg)
            {
            try
                {
                _mediumBatteryLow = true;
                Log.DebugFlow("Communication device has low battery  {0}", arg.Side == null ? "UNDEF" : arg.Side.ToString());
                }
            catch (Exception) // to avoid GOIP crash
                {
                }
            }
        internal void ChannelError(object source, MediumChannelErrorEventArgs arg)
            {
            try
                {
                Log.DebugFlow("Communication device channel error  {0}", arg.Side.ToString());
                }
            catch (Exception) // to avoid GOIP crash
                {
                }
            }
        internal void MediumSysError(object source, MediumSysErrorEventArgs arg)
            {
            try
                {
                Log.DebugFlow("Communication device medium sys error {0}", arg.Side.ToString());
                }
            catch (Exception) // to avoid GOIP crash
                {
                }
            }

        /// <summary>
        /// Maps an error during chip access to a disconnect level. SYNCERR does nothing. CHIP,
        /// PHYSICAL, or chip-flow MMA errors do nothing when the error is ERR_READ_RAM and
        /// otherwise disconnect only the HI. Any other exception, Lego2 or not, does a full
        /// disconnect, which also turns auto connect off.
        /// </summary>
        internal void HandleCommunicationErrors(eCOMMUNICATION_ERRORS error, Exception ex)
            {
            // Sync errors are ignored and leave the connection untouched.
            if ((ex is Lego2Exception) && ((ex as Lego2Exception).ErrorType == ErrorTypeCode.SYNCERR)) // target file black with loop back not integrated.
                {
                return;
                }

            if (ex is Lego2Exception)
                {
                if (((ex as Lego2Exception).ErrorType == ErrorTypeCode.CHIP) ||
                    ((ex as Lego2Exception).ErrorType == ErrorTypeCode.PHYSICAL) ||
                    (((ex as Lego2Exception).Layer == LayerCode.CHIPFLOW) && ((ex as Lego2Exception).ErrorType == ErrorTypeCode.MMA)))
                    {
                    // A RAM read error after a chip-level failure leaves the HI connected; other
                    // chip, physical or chip-flow MMA errors disconnect only the HI and keep the
                    // medium.
                    if (error != eCOMMUNICATION_ERRORS.ERR_READ_RAM) // manages too fast plug out
                        {
                        DisconnectHI(eCONNECTION_TYPE.HI_ONLY);
                        }
                    return;
                    }
                }
            DisconnectHI();
            }

        /// <summary>
        /// Every connect and disconnect path ends here, so the status callback sees the result of
        /// the medium actually in use.
        /// </summary>
        void CheckConnectionStatus()
            {
            switch (_medium)
                {
                case ePRG_MEDIUM.AUTO:
                case ePRG_MEDIUM.HIPRO:
                case ePRG_MEDIUM.NOAHLINK:
                case ePRG_MEDIUM.WAM:
                case ePRG_MEDIUM.HIIF:
                case ePRG_MEDIUM.EXPRESSLINK:
                case ePRG_MEDIUM.SIMUL:
                    CheckConnectionStatusGenericMedium();
                    break;

                case ePRG_MEDIUM.CONNECTLINK:
                    CheckConnectionStatusConnectLink();
                    break;

                default:
                    throw new MiscChipException("undefined programming medium", eMISC_ERRORS.VALUE_OUT_OF_RANGE);
                }
            }

        /// <summary>
        /// Refreshes one side's identity from the chip. It does nothing while any side is logging
        /// in. When no chip ID exists for the side, or the side is not connected, it clears the
        /// identity and the connected flag. Otherwise it reads device info under the mutex and
        /// copies it into HIIdentification and DeviceInfo, or clears them when no core target is
        /// reported.
        /// </summary>
        void GetChipID(StrictSide side)
            {
            // No chip reads while any side is logging in, as the medium is busy.
            if (_loggingIn[StrictSide.Left] || _loggingIn[StrictSide.Right])
                {
                return;
                }
            if ((_chipID != null) && _chipID.HasSide(side) && (_connected[side]))
                {
                try
                    {
                    _mutex.WaitOne(); // protect _devInfoMedium;
                    // The segment number comes from the chip ID stored at connect; for wireless
                    // media with zero values this is the default 4.
                    _devInfo[side] = _cfc[side].GetDeviceInfo(_chipID[side].IDSegmentNumber);
                    if (_devInfo.HasSide(side) && (_devInfo[side].CoreTarget != null))
                        {
                        _HIIdentification[side].Manifacturer = _devInfo[side].ManufacturerId;
                        // The HI number and the brand ID both come from the same FamilyId, split
                        // by the two HIIdentification helpers.
                        _HIIdentification[side].HINumber = Fusion.HIIdentification.ExtractHINumber(_devInfo[side].FamilyId);
                        _HIIdentification[side].BrandID = Fusion.HIIdentification.ExtractBrandID(_devInfo[side].FamilyId);
                        _HIIdentification[side].TargetName = _devInfo[side].CoreTarget;
                        _HIIdentification[side].TargetVersion = _devInfo[side].CoreVersion;
                        _HIIdentification[side].TargetRevision = _devInfo[side].CoreRevision;
                        _HIIdentification[side].SetSide(_devInfo[side].Side);
                        _deviceInfo[side].SerialNumber = (uint)_devInfo[side].SerialNo;
                        _HIIdentification[side].Manifacturer = _devInfo[side].ManufacturerId;
                        Log.Debug("GetChipID device info {0} HI={1} SN={2} ({3})", side.ToString(), _HIIdentification[side].HINumber.ToString(),
                            _deviceInfo[side].SerialNumber, SNFormat(_deviceInfo[side].SerialNumber));
                        }
                    else
                        {
                        // A device that reports no core target counts as not connected, and both
                        // identity records are cleared.
                        _HIIdentification[side].Clear();
                        _deviceInfo[side].Clear();
                        _connected[side] = false;
                        }
                    }
                catch (Lego2Exception ex)
                    {
                    _connected[side] = false;
                    // An MMA error marks the side disconnected but keeps the identity already
                    // read; a sync error is passed on to the caller.
                    if (ex.ErrorType != ErrorTypeCode.MMA)
                        {
                        _HIIdentification[side].Clear();
                        }
                    if (ex.ErrorType == ErrorTypeCode.SYNCERR)
                        {
                        throw;
                        }
                    }
                finally
                    {
                    // The mutex is taken inside the try, so this release always follows a
                    // completed WaitOne.
                    _mutex.ReleaseMutex();
                    }
                }
            else
                {
                // TargetName is set to an empty string before Clear, so it is empty whatever Clear
                // does to it.
                _HIIdentification[side].TargetName = "";
                _HIIdentification[side].Clear();
                _connected[side] = false;
                }
            }
        /// <summary>
        /// Dispatches the internal disconnect on the current medium; a medium not listed throws
        /// MiscChipException.
        /// </summary>
        void DisconnectHI(bool keepID, bool keepMedium)
            {
            switch (_medium)
                {
                case ePRG_MEDIUM.AUTO:
                case ePRG_MEDIUM.HIPRO:
                case ePRG_MEDIUM.NOAHLINK:
                case ePRG_MEDIUM.WAM:
                case ePRG_MEDIUM.HIIF:
                case ePRG_MEDIUM.EXPRESSLINK:
                case ePRG_MEDIUM.SIMUL:
                    DisconnectHIToGenericMedium(keepID, keepMedium);
                    break;

                case ePRG_MEDIUM.CONNECTLINK:
                    DisconnectHIToConnectLink(keepID, keepMedium);
                    break;

                default:
                    throw new MiscChipException("undefined programming medium", eMISC_ERRORS.VALUE_OUT_OF_RANGE);
                }
            }

        /// <summary>
        /// Runs on each timer tick but only while AutoConnect is true. It picks a medium: the one
        /// in use if a side is connected or the medium is present, a freshly detected one for AUTO,
        /// or _autoConnectMedium. It connects when the detection flags differ from the connected
        /// flags, reads both chip IDs on success, and otherwise disconnects with escalation.
        /// </summary>
        void AutoConnectEvent(object source, ElapsedEventArgs e)
            {
            if (_autoConnect)
                {
                try
                    {
                    // The timer is turned off for the duration of the pass, so a slow connect
                    // cannot overlap the next tick.
                    _autoConnectTimer.Enabled = false;
                    bool connected;

                    ePRG_MEDIUM medium = _autoConnectMedium;

                    connected = false;

                    if (_connected.Left || _connected.Right) // one hi was already connected
                        {
                        connected = true;
                        }

                    if (connected || _mediumPresent)
                        {
                        medium = _medium; // continue with the one in use
                        }

                    bool detectionRequired = false;

                    // Compares _detect.Left against both connected flags; only when all three
                    // agree is a reconnect skipped.
                    if ((_detect.Left == _connected.Left) && (_detect.Left == _connected.Right)) // no change in desired detection
                        {
                        // Example: _detect.Left true with both sides connected sets this to true
                        // and no connect is made. With neither side connected it stays false and
                        // ConnectHI is called.
                        detectionRequired = true; // via flags
                        }

                    if ((_autoConnectMedium == ePRG_MEDIUM.AUTO) && (connected == false) && _autoConnect)
                        {
                        // Runs only with AUTO as the target medium and nothing connected. It
                        // replaces _medium, which the Medium property then reports.
                        DetectProgMedium(); // this will change coonectioin Medium to.

                        medium = Medium; // get new selection
                        }

                    if (medium != ePRG_MEDIUM.AUTO && (detectionRequired == false) && _autoConnect)
                        {
                        connected = ConnectHI(medium, _connectSide, eCONNECTION_TYPE.FULL);
                        }

                    if (connected && _autoConnect)
                        {
                        GetLeftChipID();
                        GetRightChipID();
                        _retry = 0;
                        }
                    else if (!_mediumPresent)
                        {
                        // The first two failures keep the identity; from the third on it is
                        // cleared.
                        if ((_retry++) > 1)
                            {
                            DisconnectHI(false, false);
                            }
                        else
                            {
                            DisconnectHI(true, false);
                            }
                        CheckConnectionStatus();
                        }
                    }
                catch (Exception ex)
                    {
                    // avoid enless dialog box
                    throw ex;
                    }
                finally
                    {
                    // Re-enabled even on error, so auto connect keeps polling.
                    _autoConnectTimer.Enabled = true;
                    }
                }
            }

        /// <summary>
        /// Detection runs only on the right side. Its result replaces the shared static list for
        /// all instances, and exceptions are passed on to the caller unchanged.
        /// </summary>
        void DetectWirelessHearingAids(StrictSide side)
            {
            if (side != StrictSide.Right)
                {
                // NearLink vendor devices are only detectable by right OTC
                return;
                }

            try
                {
                if (Log.IsDebugEnabled)
                    {
                    Log.DetailedFlow("Detect wireless devices {0}", side.ToString());
                    }

                _wirelessAddressInformation = null;
                // The flow-control object is created only for its effect on the right side before
                // detection; the return value is not used.
                ChipFlowControl.CreateChipFlowControl(128, StrictSide.Right);
                // The result is stored in the static list, where DetectWirelessChips,
                // NumberOfWirelessDevices and GetWirelessChipInfo read it.
                _wirelessAddressInformation = MediumService.Instance.DetectWirelessHearingAids() as List<WirelessAddressInformation>;
                if (Log.IsDebugEnabled)
                    {
                    Log.DebugFlow("Number of NearLink Devices : {0}", _wirelessAddressInformation.Count.ToString());

                    foreach (WirelessAddressInformation info in _wirelessAddressInformation)
                        {
                        Log.DebugFlow(
                            "WAM Device={0} ({1}) Side={2}",
                            info.DeviceId,
                            SNFormat(info.DeviceId),
                            info.Side.ToString());
                        }
                    }

                // Duplicate device IDs are only logged; the list is kept as returned.
                for (int i = 0; i < _wirelessAddressInformation.Count; i++)
                    {
                    for (int j = i + 1; j < _wirelessAddressInformation.Count; j++)
                        {
                        if (_wirelessAddressInformation[i].DeviceId == _wirelessAddressInformation[j].DeviceId)
                            {
                            if (Log.IsDebugEnabled)
                                {
                                Log.DebugFlow("Nearlink Device 2 HI with same device ID : {0}",
                                    _wirelessAddressInformation[i].DeviceId.ToString());
                                }
                            }
                        }
                    }
                }
            catch (Lego2Exception)
                {
                throw;
                }
            catch (Exception)
                {
                throw;
                }
            }

        /// <summary>
        /// Copies the requested ID for the side into the in-use ID and logs in with a clone of _md
        /// carrying that device ID. It returns the ID, or 0 when none was requested. Example: with
        /// a right request of N, side Right returns N after logging in. On ConnectLink the login is
        /// skipped when the side is already logged in.
        /// </summary>
        long AssignWirelessChipToSide(ePRG_MEDIUM prgMedium, StrictSide side)
            {
            if (!IsWirelessMedium(prgMedium))
                {
                throw new MiscChipException("Forbidden for non wireless devices", eMISC_ERRORS.VALUE_OUT_OF_RANGE);
                }

            try
                {
                long wamID = 0;

                if ((side == StrictSide.Left) && (_wamIDLeftRequested != 0)) // only to conenct if requested
                    {
                    wamID = _wamIDLeftRequested;

                    _wamIDLeft = _wamIDLeftRequested;
                    }
                if ((side == StrictSide.Right) && (_wamIDRightRequested != 0))
                    {
                    wamID = _wamIDRightRequested;

                    _wamIDRight = _wamIDRightRequested;
                    }
                // No requested ID means no login; zero is returned and the caller treats it as
                // nothing to connect.
                if (wamID != 0x0)
                    {
                    // Working on a clone leaves _md unchanged if the login throws, since _md is
                    // replaced only after the login returns.
                    MediumDescriptions.MediumDescription easyUseMediumDesc = _md.Clone(); // already created with HipPro or Medium Connect settings

                    if (prgMedium == ePRG_MEDIUM.WAM) // HIPRO
                        {
                        (easyUseMediumDesc.Medium as MediumDescriptions.WAM).NearLinkDeviceID = wamID;
                        (easyUseMediumDesc.Medium as MediumDescriptions.WAM).NearLinkVendorID = 3;
                        MediumService.Instance.MediumLogin(easyUseMediumDesc, side);
                        }
                    else if (prgMedium == ePRG_MEDIUM.CONNECTLINK) // MEDIUM_CONNECT
                        {
                        (easyUseMediumDesc.Medium as MediumDescriptions.FittingLink).NearLinkDeviceID = wamID;
                        (easyUseMediumDesc.Medium as MediumDescriptions.FittingLink).NearLinkVendorID = 3;
                        if (!MediumService.Instance.IsLoggedIn(side))
                            {
                            MediumService.Instance.MediumLogin(easyUseMediumDesc, side);
                            }
                        }
                    // The clone with the device ID becomes the current description so later logins
                    // reuse it.
                    _md = easyUseMediumDesc; // needed in case easyUseMediumDesc is cloned
                    if (Log.IsDebugEnabled)
                        {
                        Log.DebugFlow(
                            "Wireless Device found, Side: {0} Device: {1} ({2}) Vendor: {3} ID: {4}",
                            side.ToString(),
                            wamID,
                            SNFormat(wamID).ToString(),
                            3.ToString(),
                            _instanceNumber.ToString());
                        }
                    }
                return wamID;
                }
            catch (Lego2Exception)
                {
                throw;
                }
            catch (Exception)
                {
                throw;
                }
            }

        long SNFormat(long serialNumber)
            {
            // Keeps the low 28 bits for display; e.g. 0x1A2B3C4D5 becomes 0xA2B3C4D5 & 0xFFFFFFF =
            // 0x2B3C4D5.
            return (serialNumber & 0xfffffff);
            }

        /// <summary>
        /// Example: an error whose inner exception is a SYSTEM error from the FLASHTARGCFG layer
        /// sets the version error. A chain without one leaves the disconnected error.
        /// </summary>
        void EvaluateMediumError(Exception ex)
            {
            _mediumError = eCOMMUNICATION_ERRORS.ERR_COMMUNICATION_DEVICE_DISCONNECTED; // but shall be undate has below

            Exception inner = ex;

            // The whole inner-exception chain is searched; a system error in the flash target
            // config layer at any depth marks a version error.
            while (inner != null)
                {
                if (inner is Lego2Exception)
                    {
                    Lego2Exception l2e = inner as Lego2Exception;
                    if ((l2e.ErrorType == ErrorTypeCode.SYSTEM) && (l2e.Layer == LayerCode.FLASHTARGCFG))
                        {
                        if (_mediumError != eCOMMUNICATION_ERRORS.ERR_COMMUNICATION_DEVICE_VERSION)
                            {
                            _mediumError = eCOMMUNICATION_ERRORS.ERR_COMMUNICATION_DEVICE_VERSION;
                            }
                        }
                    }
                inner = inner.InnerException;
                }
            }

        /// <summary>
        /// Static and based only on the fixed set, so only WAM and CONNECTLINK count as wireless.
        /// </summary>
        public static bool IsWirelessMedium(ePRG_MEDIUM medium)
            {
            return _WIRELESS_MEDIUM_LIST.Contains(medium);
            }

        /// <summary>
        /// Called on every disconnect. The next HIPRO connect then falls back to BfChipDetect until
        /// new parameters are applied.
        /// </summary>
        public void ResetProtocolParameters()
            {
            _applicableProtocoleParameters = ePROTOCOL_PARAMETERS.Undefined;
            }
        public bool ApplyBestCommunicationParam(ePROTOCOL_PARAMETERS protocolParameters)
            {
            _applicableProtocoleParameters = protocolParameters;

            // The parameters are only stored; they select the HIPRO chip clock on the next
            // connect.
            return true; // test OK
            }
        }
    }
