using System;
using System.Threading;
using Evvonex.Common;

namespace Fusion
{
    /// <summary>
    /// The status of a chip as last read from its RAM (program, mode, environment, PST, battery, mute, session),
    /// read by the per-chip classes and, while started, by a background poller every PollingPeriod milliseconds.
    /// </summary>
    public abstract class ChipStatus : IChipStatus
    {
        /// <summary>The status values; two sets are compared to see a change.</summary>
        protected internal class ChipStatusValues
        {
            internal bool _mute;
            internal int _program;
            internal int _mode;
            internal eENVIRONMENT_TYPE _environment;
            internal ePST_GROUP _currentPST;
            internal int _batteryLevel;
            internal bool _batteryWarning;
            internal bool _batteryLow;
            internal int _sessionID;

            internal void CopyFrom(ChipStatusValues other) => other.CopyTo(this);
            void CopyTo(ChipStatusValues target) { target._mute = _mute; target._program = _program; target._mode = _mode; target._environment = _environment; target._currentPST = _currentPST; target._batteryLevel = _batteryLevel; target._batteryWarning = _batteryWarning; target._batteryLow = _batteryLow; target._sessionID = _sessionID; }

            public override bool Equals(object obj) => obj is ChipStatusValues o && o._mute == _mute && o._program == _program && o._mode == _mode && o._environment == _environment
                && o._currentPST == _currentPST && o._batteryLevel == _batteryLevel && o._batteryWarning == _batteryWarning && o._batteryLow == _batteryLow && o._sessionID == _sessionID;

            public override string ToString() => string.Format("program={0} mode={1} environment={2} PST={3} mute={4} battery={5}{6}{7} session={8}",
                _program, _mode, _environment, _currentPST, _mute, _batteryLevel, _batteryWarning ? " warning" : "", _batteryLow ? " low" : "", _sessionID);
        }

        protected internal FusionChip _fusionChip;
        protected internal ChipStatusValues _chipStatusValues = new ChipStatusValues();
        protected internal ChipStatusValues _previousChipStatusValues = new ChipStatusValues();
        protected internal ChipStatusChange _chipStatusChangeEvent;
        /// <summary>The RAM attributes read at each status read; the per-chip class fills it on the first read.</summary>
        protected internal AttributeList statusAttributes;
        /// <summary>The RAM attributes read only when the extended status is asked for.</summary>
        protected internal AttributeList _extendedStatusAttributes;
        protected internal bool _do_read_extended_status;
        protected internal bool _battery_low_at_boot;
        protected internal eFITTING_MODE _fitting_mode = eFITTING_MODE.NORMAL;

        readonly object _pollLock = new object();
        Thread _poller;
        volatile bool _polling;

        protected ChipStatus(FusionChip fusionChip)
        {
            _fusionChip = fusionChip;
            PollingPeriod = 1000;
        }

        public bool Mute => _chipStatusValues._mute;
        public int Program => _chipStatusValues._program;
        public int Mode => _chipStatusValues._mode;
        public eENVIRONMENT_TYPE Environment => _chipStatusValues._environment;
        public ePST_GROUP CurrentPST => _chipStatusValues._currentPST;
        public int BatteryLevel => _chipStatusValues._batteryLevel;
        public bool BatteryWarning => _chipStatusValues._batteryWarning;
        public bool BatteryLow => _chipStatusValues._batteryLow;
        public int SessionID => _chipStatusValues._sessionID;
        public eFITTING_MODE FittingMode => _fitting_mode;

        /// <summary>Milliseconds between two reads of the background poller.</summary>
        public int PollingPeriod { get; set; }

        /// <summary>Set while a write runs, so that the poller skips its reads.</summary>
        public bool TemporyAsssyncReadDisable { get; set; }

        /// <summary>Set when a status read lost the chip; cleared when the chip is found again.</summary>
        public bool ChipDisconnected { get; set; }

        /// <summary>True while the chip is lost and the poller is to be started again once it is reconnected.</summary>
        public bool IsReconnecting { get; private set; }

        /// <summary>Asks that the next status read reads the extended status too.</summary>
        public bool ReadExtendedStatus { set => _do_read_extended_status = value; }

        public void ReadChipStatus() => ReadChipStatus(true);

        protected internal abstract void ReadChipStatus(bool checkConnection);

        /// <summary>Marks the chip as lost, so that it is initialised again and the poller restarted on reconnection.</summary>
        public void ForceReconnection()
        {
            StopPoller();
            ChipDisconnected = true;
            IsReconnecting = true;
        }

        public void StartAsyncStatusRead()
        {
            lock (_pollLock)
            {
                IsReconnecting = false;
                if (_polling) return;
                _polling = true;
                _poller = new Thread(Poll) { IsBackground = true, Name = "Chip status " + _fusionChip.SideText };
                _poller.Start();
            }
        }

        public void StopAsyncStatusRead()
        {
            IsReconnecting = false;
            StopPoller();
        }

        void StopPoller()
        {
            Thread poller;
            lock (_pollLock) { _polling = false; poller = _poller; _poller = null; }
            if (poller != null && poller != Thread.CurrentThread) poller.Join(PollingPeriod + 1000);
        }

        void Poll()
        {
            while (_polling)
            {
                try
                {
                    if (!TemporyAsssyncReadDisable && _fusionChip.IsConnected()) ReadChipStatus(true);
                }
                catch (Exception e)
                {
                    Log.Warning("Chip status read failed {0}: {1}", _fusionChip.SideText, e.Message);
                    if (!_fusionChip.IsConnected())
                    {
                        ChipDisconnected = true;
                        IsReconnecting = true;
                        _polling = false;
                        break;
                    }
                }
                for (int waited = 0; _polling && waited < PollingPeriod; waited += 50) Thread.Sleep(50);
            }
        }

        public void SetMute(bool mute) => _chipStatusValues._mute = mute;
        public void SetProgramNumber(int program) => _chipStatusValues._program = program;
        public void SetModeNumber(int mode) => _chipStatusValues._mode = mode;
        public void SetCurrentPst(ePST_GROUP pst) => _chipStatusValues._currentPST = pst;

        public void CopyFrom(ChipStatus other)
        {
            _chipStatusValues.CopyFrom(other._chipStatusValues);
            _previousChipStatusValues.CopyFrom(other._previousChipStatusValues);
            _fitting_mode = other._fitting_mode;
            _battery_low_at_boot = other._battery_low_at_boot;
        }

        protected internal void LogStatusChange()
        {
            if (Log.IsDebugEnabled)
            {
                Log.DebugFlow("Chip status {0}: {1}", _fusionChip.SideText, _chipStatusValues);
            }
        }
    }
}
