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
                return MediumService.InstrumentOf(_side) ?? throw new Lego2Exception("No chip on " + _side, ErrorTypeCode.COMMUNICATION, 0, Core.LayerCode.CHIPFLOW);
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

        /// <summary>Makes the instrument run its EEPROM settings: its RAM takes them.</summary>
        public void ApplySettings(LogicalEepromLayout layout) { var i = Instrument; lock (i) i.LoadRamFromEeprom(); }

        public void Reset() { var i = Instrument; lock (i) i.Reset(); }
        public void ReadImage(CoreImage image) { var i = Instrument; lock (i) image.SetData((byte[])i.Image.Clone()); }
        public void WriteImage(CoreImage image) { var i = Instrument; lock (i) i.Image = (byte[])image.Data.Clone(); }

        /// <summary>Sends a PIF command; the instrument acknowledges it in its command status.</summary>
        public void Function(byte command, byte[] data) { var i = Instrument; lock (i) i.Function(command, data); }
    }
}
