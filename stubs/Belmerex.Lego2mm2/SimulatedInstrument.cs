// Stand-in for a hearing instrument on one side of the programming device: its EEPROM, RAM, control structure and
// image are held in memory and keep what was written. Which chip sits on which side is a setting:
// environment variable LEGO2MM2_LEFT / LEGO2MM2_RIGHT, else app setting "Lego2mm2.Left" / "Lego2mm2.Right", as
// "TARGET:version:revision:manufacturer:HInumber" (default left "ALOHA23:1:0:1:100", right "ALOHA04:1:0:1:200");
// "NONE" leaves that side empty.
using System;
using System.Collections.Generic;
using System.Configuration;
using Belmerex.BaseTypes;

namespace Belmerex.Lego2mm2
{
    public class SimulatedInstrument
    {
        static readonly Dictionary<StrictSide, SimulatedInstrument> _instruments = new Dictionary<StrictSide, SimulatedInstrument>();
        internal const string DeviceIdWindow = "Miscellaneous/Device_id/WindowDevice_id/";
        internal const string PifWindow = "Fixed/Software_fixed/WindowMcx_fixed_mmi/";

        internal readonly Dictionary<string, uint[,]> Eeprom = new Dictionary<string, uint[,]>();
        internal readonly Dictionary<string, uint[,]> Ram = new Dictionary<string, uint[,]>();
        internal readonly Dictionary<string, int?[]> Structure = new Dictionary<string, int?[]>();
        internal byte[] Image = new byte[0];
        readonly string _setting;

        SimulatedInstrument(StrictSide side, string setting)
        {
            Side = side;
            _setting = setting;
            string[] parts = setting.Split(':');
            Target = parts[0];
            int Part(int i, int def) => parts.Length > i && int.TryParse(parts[i], out int v) ? v : def;
            int hiNumber = Part(4, side == StrictSide.Left ? 100 : 200);
            SetEeprom("Core_00_version", (uint)Part(1, 1));
            SetEeprom("Core_01_revision", (uint)Part(2, 0));
            SetEeprom("Manufacturer_id", (uint)Part(3, 1));
            SetEeprom("Family_id_b0", (uint)(hiNumber & 0xff));
            SetEeprom("Family_id_b1", (uint)((hiNumber >> 8) & 0x7));
            uint serial = (uint)(side == StrictSide.Left ? 1001 : 1002);
            for (int b = 0; b < 4; b++) SetEeprom("Serial_number_b" + b, (serial >> (8 * b)) & 0xff);
            for (int i = 0; i < 32; i++) SetEeprom(string.Format("Core_{0:00}_target", i + 3), i < Target.Length ? Target[i] : 0u);
        }

        void SetEeprom(string attribute, uint value) => Eeprom[DeviceIdWindow + attribute] = new uint[,] { { value } };
        uint GetEeprom(string attribute) => Eeprom.TryGetValue(DeviceIdWindow + attribute, out uint[,] v) ? v[0, 0] : 0;

        public StrictSide Side { get; }
        public string Target { get; }
        public int Family => int.TryParse(Target.Substring(Math.Max(0, Target.Length - 2)), out int f) ? f : 1;
        internal uint SerialNumber { get { uint s = 0; for (int b = 0; b < 4; b++) s |= GetEeprom("Serial_number_b" + b) << (8 * b); return s; } }

        internal Core.DeviceInformation DeviceInformation => new Core.DeviceInformation
        {
            CoreTarget = Target,
            CoreVersion = (int)GetEeprom("Core_00_version"),
            CoreRevision = (int)GetEeprom("Core_01_revision"),
            FamilyId = new[] { (byte)GetEeprom("Family_id_b0"), (byte)GetEeprom("Family_id_b1") },
            ManufacturerId = (int)GetEeprom("Manufacturer_id"),
            SerialNo = SerialNumber,
            Side = Side == StrictSide.Left ? 1 : 2,
        };

        /// <summary>The setting of a side, from the environment, else the app settings, else the default.</summary>
        public static string Setting(string name, string defaultValue)
        {
            string value = System.Environment.GetEnvironmentVariable("LEGO2MM2_" + name.ToUpperInvariant());
            if (string.IsNullOrEmpty(value))
            {
                try { value = ConfigurationManager.AppSettings["Lego2mm2." + name]; } catch (ConfigurationErrorsException) { }
            }
            return string.IsNullOrEmpty(value) ? defaultValue : value;
        }

        /// <summary>The instrument on a side, or null when none is plugged there. A changed setting plugs in another one.</summary>
        public static SimulatedInstrument On(StrictSide side)
        {
            string setting = Setting(side == StrictSide.Left ? "Left" : "Right", side == StrictSide.Left ? "ALOHA23:1:0:1:100" : "ALOHA04:1:0:1:200");
            lock (_instruments)
            {
                if (setting.Equals("NONE", StringComparison.OrdinalIgnoreCase)) { _instruments.Remove(side); return null; }
                if (!_instruments.TryGetValue(side, out SimulatedInstrument instrument) || instrument._setting != setting)
                {
                    _instruments[side] = instrument = new SimulatedInstrument(side, setting);
                }
                return instrument;
            }
        }

        /// <summary>Runs a PIF command: acts on the RAM as the command asks and sets its bit in the command status.</summary>
        internal void Function(byte command, byte[] data)
        {
            uint status = Read(Ram, PifWindow + "Pif_command_status");
            Ram[PifWindow + "Pif_command_status"] = new uint[,] { { status | (1u << (command & 31)) } };
            Ram[PifWindow + "Pif_command_error"] = new uint[,] { { 0 } };
            LastCommand = command;
            LastCommandData = data;
        }

        internal byte LastCommand { get; private set; }
        internal byte[] LastCommandData { get; private set; }

        internal static uint Read(Dictionary<string, uint[,]> memory, string key) => memory.TryGetValue(key, out uint[,] v) ? v[0, 0] : 0;
    }
}
