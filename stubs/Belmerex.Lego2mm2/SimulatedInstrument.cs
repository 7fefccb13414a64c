// Stand-in for a hearing instrument on one side of the programming device: its EEPROM, RAM, control structure and
// image are held in memory and keep what was written. Which chip sits on which side is a setting:
// environment variable LEGO2MM2_LEFT / LEGO2MM2_RIGHT, else app setting "Lego2mm2.Left" / "Lego2mm2.Right", as
// "TARGET:version:revision:manufacturer:HInumber" (default left "ALOHA23:1:0:1:100", right "ALOHA04:1:0:1:200");
// "NONE" leaves that side empty; a trailing ":noack" gives an instrument whose firmware never acknowledges a PIF command.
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
            Reset();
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

        const string ProgramKey = "Fixed/Mcs_internal/WindowMcsp_internal/Current_program";
        const string ModeKey = "Miscellaneous/System/WindowControl_current/Mode";
        const string MuteKey = PifWindow + "Button_mute_activated";

        /// <summary>
        /// Runs a PIF command as the firmware does: the command acts on the RAM and its bit is set in the command status
        /// (force mode 0x01, program 0x02, indicator 0x04, recorded data 0x08, mode cache 0x10, region to RAM 0x20,
        /// reset 0x40, reset streaming 0x40000); mute toggles the mute flag the special status shows.
        /// </summary>
        internal void Function(byte command, byte[] data)
        {
            uint ack = 0;
            switch (command)
            {
                case 10: ack = Reset(); break;                                          // RESET
                case 20: Ram[ProgramKey] = new uint[,] { { ProgramAt(data[0]) } }; ack = 0x02; break; // CHANGE_PROGRAM
                case 31: if (data[0] == 0x21) ack = 0x40000; break;                      // PLATFORM_CMD: RESET_STREAMING
                case 30:                                                                 // APPLICATION_CMD
                    switch (data[0])
                    {
                        case 0x25: Ram[ModeKey] = new uint[,] { { data[1] } }; ack = 0x01; break;
                        case 0x27: Ram[MuteKey] = new uint[,] { { Read(Ram, MuteKey) == 0 ? 1u : 0u } }; break;
                        case 0x01: ack = Reset(); break;
                        case 0x1A: case 0x24: ack = 0x04; break;
                        case 0x30: ack = 0x08; break;
                        case 0x2D: ack = 0x10; break;
                        case 0x2C: LoadRamFromEeprom(); ack = 0x20; break;
                    }
                    break;
            }
            if (AcknowledgesCommands)
            {
                Ram[PifWindow + "Pif_command_status"] = new uint[,] { { Read(Ram, PifWindow + "Pif_command_status") | ack } };
            }
        }

        /// <summary>The RAM takes the settings held in EEPROM; the status the firmware keeps (system status, program, PIF and mute flags) stays.</summary>
        internal void LoadRamFromEeprom()
        {
            foreach (var e in Eeprom)
            {
                bool status = e.Key.StartsWith("Miscellaneous/System/") || e.Key.StartsWith(PifWindow) || e.Key == ProgramKey;
                if (!status && Ram.ContainsKey(e.Key)) Ram[e.Key] = (uint[,])e.Value.Clone();
            }
        }

        /// <summary>The program that plays at a logical program (a place of the current PST list): the one listed there, else that number.</summary>
        uint ProgramAt(int logical)
        {
            Ram.TryGetValue("Fixed/Mcs_internal/WindowProgctrl_internal/Current_pst", out uint[,] pst);
            return pst != null && logical >= 1 && logical <= pst.GetLength(1) && pst[0, logical - 1] != 0 ? pst[0, logical - 1] : (uint)logical;
        }

        /// <summary>A restart: the RAM starts again from program 1, unmuted, with a full battery.</summary>
        internal uint Reset()
        {
            Ram.Clear();
            Ram[ProgramKey] = new uint[,] { { 1 } };
            Ram["Miscellaneous/System/WindowBattery_status/Bat_level"] = new uint[,] { { 60 } };
            return 0x40;
        }

        /// <summary>False for an instrument set up with ":noack" after its identity: its firmware never acknowledges a PIF command.</summary>
        bool AcknowledgesCommands => !_setting.EndsWith(":noack", StringComparison.OrdinalIgnoreCase);

        internal static uint Read(Dictionary<string, uint[,]> memory, string key) => memory.TryGetValue(key, out uint[,] v) ? v[0, 0] : 0;
    }
}
