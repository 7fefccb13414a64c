// Stand-in for Belmerex.Lego2mm2's chip flow control: reads and writes the simulated instrument on one side of the
// programming device. Values are kept by region, window and attribute name, so a read returns what was written.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Belmerex.BaseTypes;
using Belmerex.Lego2mm2.MediumDescriptions;

namespace Belmerex.Lego2mm2
{
    public enum ErrorTypeCode
    {
        SYSTEM, MEDIUM, COMMUNICATION, CHIP, PHYSICAL, PLATFORM, MMA, SYNCERR, BAD_CHIP_STATUS, INVALID_CHIP_TYPE,
        READ_PROTOCOL_TIMEOUT, CRC_ERROR, CrcError = CRC_ERROR, WRONG_CRC = CRC_ERROR, CheckSumError = CRC_ERROR
    }

    public enum DetectionSide { LEFT, RIGHT, Left = LEFT, Right = RIGHT }

    public class Lego2Exception : Exception
    {
        public Lego2Exception(string message, ErrorTypeCode type, int code, Core.LayerCode layer) : base(message) { ErrorType = type; ErrorCode = code; Layer = layer; }
        public ErrorTypeCode ErrorType { get; }
        public int ErrorCode { get; }
        public Core.LayerCode Layer { get; }
    }

    public class CommunicationException : Exception
    {
        public CommunicationException(string message) : base(message) { CommunicationError = message; }
        public string CommunicationError { get; }
    }

    public class WirelessAddressInformation
    {
        public long DeviceId { get; set; }
        public int VendorId { get; set; }
        public DetectionSide Side { get; set; }
    }

    public class PhysicalRegister { public int Address { get; set; } public uint Value { get; set; } }
    public class PhysicalSegment : List<PhysicalRegister> { }
    /// <summary>A chip memory as segments of registers.</summary>
    public class PhysicalLayout
    {
        readonly Dictionary<int, PhysicalSegment> _segments = new Dictionary<int, PhysicalSegment>();
        public PhysicalSegment this[int segment] { get { if (!_segments.TryGetValue(segment, out PhysicalSegment s)) _segments[segment] = s = new PhysicalSegment(); return s; } }
    }

    /// <summary>A raw memory image of a chip, read from or written to a file.</summary>
    public class CoreImage
    {
        public CoreImage() { }
        public CoreImage(int coreVersion, int bytesPerCrc) { }
        public int ChipVersion { get; set; }
        public byte[] Data { get; private set; } = new byte[0];
        public void SetData(byte[] data) => Data = data;
        public void Import(string fileName) => Data = File.ReadAllBytes(fileName);
        public void ExportToFile(string fileName) => File.WriteAllBytes(fileName, Data);
    }

    public static class CoreImageMerge
    {
        /// <summary>The image holds no logical map in this stand-in, so the layout keeps its values.</summary>
        public static void Merge(LogicalEepromLayout layout, CoreImage image) { }
    }

    public class Settings { }

    /// <summary>The logical to physical mapping of a chip.</summary>
    public class L2PMapping
    {
        public int CoreVersion { get; internal set; }
        public int ChipVersion { get; internal set; }
        public uint BytesPerCRC => 2;
        /// <summary>Puts the valid attributes of a logical layout into segment 3, one register each.</summary>
        public void Logical2Physical(LogicalChipLayout logical, PhysicalLayout physical)
        {
            PhysicalSegment segment = physical[3];
            segment.Clear();
            foreach (Attribute a in ChipFlowControl.AttributesOf(logical))
                if (a.RawValue.IsValid()) segment.Add(new PhysicalRegister { Address = segment.Count, Value = a.RawValue.Scalar });
        }
    }

    public class ChipFlowControl
    {
        readonly StrictSide _side;
        ChipFlowControl(StrictSide side, int coreVersion) { _side = side; L2P = new L2PMapping { CoreVersion = coreVersion, ChipVersion = coreVersion }; }

        public static ChipFlowControl CreateChipFlowControl(int coreVersion, StrictSide side) => new ChipFlowControl(side, coreVersion);
        public static ChipFlowControl CreateChipFlowControl(CoreVersion coreVersion, StrictSide side) => new ChipFlowControl(side, coreVersion.Version);

        public L2PMapping L2P { get; }

        /// <summary>The instrument behind this side; fails as the device does when the side is not logged in or is empty.</summary>
        SimulatedInstrument Instrument
        {
            get
            {
                if (!MediumService.IsLoggedInSide(_side))
                    throw new Lego2Exception("Medium not logged in on " + _side, ErrorTypeCode.MEDIUM, 0, Core.LayerCode.CHIPFLOW);
                return SimulatedInstrument.On(_side) ?? throw new Lego2Exception("No chip on " + _side, ErrorTypeCode.COMMUNICATION, 0, Core.LayerCode.CHIPFLOW);
            }
        }

        public Core.ChipID ChipIdentification => new Core.ChipID { ChipFamily = Instrument.Family, IDSegmentNumber = 4 };
        public Core.DeviceInformation GetDeviceInfo(int segment) => Instrument.DeviceInformation;

        internal static IEnumerable<Attribute> AttributesOf(IEnumerable items)
        {
            foreach (object item in items)
            {
                if (item is Attribute attribute) yield return attribute;
                else if (item is IEnumerable inner) foreach (Attribute a in AttributesOf(inner)) yield return a;
            }
        }

        static void Read(Dictionary<string, uint[,]> memory, IEnumerable items)
        {
            foreach (Attribute a in AttributesOf(items))
            {
                memory.TryGetValue(a.Key, out uint[,] stored);
                for (int r = 0; r < a.RowCount; r++)
                    for (int c = 0; c < a.ColumnCount; c++)
                        a.RawValue[r, c] = stored != null && r < stored.GetLength(0) && c < stored.GetLength(1) ? stored[r, c] : 0;
            }
        }

        /// <summary>Writes the valid values of the attributes; the force variants write them even where the chip holds them already.</summary>
        static void Write(Dictionary<string, uint[,]> memory, IEnumerable items)
        {
            foreach (Attribute a in AttributesOf(items))
            {
                if (!memory.TryGetValue(a.Key, out uint[,] stored) || stored.GetLength(0) != a.RowCount || stored.GetLength(1) != a.ColumnCount)
                    memory[a.Key] = stored = new uint[a.RowCount, a.ColumnCount];
                for (int r = 0; r < a.RowCount; r++)
                    for (int c = 0; c < a.ColumnCount; c++)
                        if (a.RawValue.IsValid(r, c)) stored[r, c] = a.RawValue[r, c];
            }
        }

        public void ReadEEPROM(IEnumerable items) { var i = Instrument; lock (i) Read(i.Eeprom, items); }
        public void WriteEEPROM(IEnumerable items) { var i = Instrument; lock (i) Write(i.Eeprom, items); }
        public void WriteEEPROMForce(IEnumerable items) { var i = Instrument; lock (i) Write(i.Eeprom, items); }
        public void ReadRAM(IEnumerable items) { var i = Instrument; lock (i) Read(i.Ram, items); }
        public void WriteRAM(IEnumerable items) { var i = Instrument; lock (i) Write(i.Ram, items); }
        public void WriteRAMForce(IEnumerable items) { var i = Instrument; lock (i) Write(i.Ram, items); }

        /// <summary>Reads the control vectors (program and mode to region mapping) of a layout.</summary>
        public void ReadStructure(LogicalEepromLayout layout)
        {
            var i = Instrument;
            lock (i)
            {
                int n = 0;
                foreach (ControlVector v in layout.ControlVectors)
                {
                    if (i.Structure.TryGetValue("control" + n, out int?[] stored)) Array.Copy(stored, v.Values, Math.Min(stored.Length, v.Length));
                    n++;
                }
            }
        }

        public void WriteStructure(LogicalEepromLayout layout)
        {
            var i = Instrument;
            lock (i)
            {
                int n = 0;
                foreach (ControlVector v in layout.ControlVectors) i.Structure["control" + n++] = (int?[])v.Values.Clone();
            }
        }

        /// <summary>Makes the instrument run the EEPROM settings: its RAM takes the EEPROM values of the same names.</summary>
        public void ApplySettings(LogicalEepromLayout layout)
        {
            var i = Instrument;
            lock (i) foreach (Attribute a in AttributesOf(layout)) if (i.Eeprom.TryGetValue(a.Key, out uint[,] v) && i.Ram.ContainsKey(a.Key)) i.Ram[a.Key] = (uint[,])v.Clone();
        }

        public void Reset() { var i = Instrument; lock (i) i.Reset(); }
        public void ReadImage(CoreImage image) { var i = Instrument; lock (i) image.SetData((byte[])i.Image.Clone()); }
        public void WriteImage(CoreImage image) { var i = Instrument; lock (i) i.Image = (byte[])image.Data.Clone(); }

        /// <summary>Sends a PIF command; the instrument acknowledges it in its command status.</summary>
        public void Function(byte command, byte[] data) { var i = Instrument; lock (i) i.Function(command, data); }
    }
}
