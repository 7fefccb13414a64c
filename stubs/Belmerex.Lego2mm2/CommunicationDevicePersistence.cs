// Stand-in for Belmerex.Lego2mm2.Connection.CommunicationDevicePersistence, part of the connection types of the programming device library (medium service events, device persistence).
using System;
using System.Collections.Generic;
using Belmerex.BaseTypes;
using Belmerex.Lego2mm2.MediumDescriptions;

namespace Belmerex.Lego2mm2.Connection
{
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
