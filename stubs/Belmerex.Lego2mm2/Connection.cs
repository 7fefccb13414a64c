// Stand-in for Belmerex.Lego2mm2.Connection: the medium service's event arguments, the NOAH link connection states
// and the store of the programming devices last found.
using System;
using System.Collections.Generic;
using Belmerex.BaseTypes;
using Belmerex.Lego2mm2.MediumDescriptions;

namespace Belmerex.Lego2mm2.Connection
{
    public enum ConnectStatus { NO, YES_FOR_NOAH4, YES_NOT_FOR_NOAH4, YES_YES_FOR_NOAH4 }

    public class MediumServiceEventArgs : EventArgs
    {
        public MediumServiceEventArgs(StrictSide side) { Side = side; }
        public StrictSide Side { get; }
    }
    public class PowerOffEventArgs : MediumServiceEventArgs { public PowerOffEventArgs(StrictSide side) : base(side) { } }
    public class BatteryLowEventArgs : MediumServiceEventArgs { public BatteryLowEventArgs(StrictSide side) : base(side) { } }
    public class MediumChannelErrorEventArgs : MediumServiceEventArgs { public MediumChannelErrorEventArgs(StrictSide side) : base(side) { } }
    public class MediumSysErrorEventArgs : MediumServiceEventArgs { public MediumSysErrorEventArgs(StrictSide side) : base(side) { } }

    public class CommunicationDevicePersistence
    {
        static readonly CommunicationDevicePersistence _instance = new CommunicationDevicePersistence();
        readonly Dictionary<string, string> _serialNumbers = new Dictionary<string, string>();
        public static CommunicationDevicePersistence Instance() => _instance;
        public uint LastScanningStamp { get; private set; }
        public uint MinScanPeriod { get; set; } = 0;
        public void TakeAScanningTimeStamp() => LastScanningStamp = (uint)System.Environment.TickCount;
        public void ResetScanningTimeStamp() => LastScanningStamp = 0;
        public void StoreProgrammingMediumDescriptions(List<Medium> media) { foreach (Medium m in media) _serialNumbers[m.Type.ToString()] = m.SerialNumber; }
        public string GetStoredSerialNumber(object medium) => _serialNumbers.TryGetValue(medium.ToString(), out string sn) ? sn : null;
    }
}
