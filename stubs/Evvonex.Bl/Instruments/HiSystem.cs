// Stand-in for the business layer's bridge to the instruments (Evvonex.Bl): the one programming device and
// the instruments found on it, reached through Fusion (part 004): detection, identification, reading at
// connect, writing a fitting, mute, the active program, restoring, and the instrument password lock.
// A side is locked with a given password by the setting EVVONEX_HI_PASSWORD_LEFT / _RIGHT (environment, else
// app setting "Instruments.Password.Left" / ".Right"); a password made by the end-session flow is kept for
// that instrument (by its serial number) as long as the program runs.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Configuration;
using System.Linq;
using Evvonex.Common;
using Evvonex.Gui.BLFacade;
using Evvonex.Gui.BLFacade.V01.Data;
using Fusion;

namespace Evvonex.Bl.Instruments
{
   internal static class HiSystem
   {
      static readonly Dictionary<ePRG_MEDIUM, string> _channelNames = new Dictionary<ePRG_MEDIUM, string> { { ePRG_MEDIUM.HIPRO, "HiPro" }, { ePRG_MEDIUM.NOAHLINK, "NoahLink" } };
      static readonly Dictionary<Side, IChip> _chips = new Dictionary<Side, IChip>();
      static readonly Dictionary<string, string> _passwords = new Dictionary<string, string>();
      static readonly HashSet<Side> _unlocked = new HashSet<Side>();
      static ICommunicationDevice _device;
      static string _selectedChannel;
      static ePRG_MEDIUM _medium;
      static StringCollection _channels;

      static CommunicationState _communication = CommunicationState.Idle;

      public const int MaxPasswordLength = 8;

      /// <summary>The EEPROM region of the programs' gains, which the chip's smart read leaves out.</summary>
      public const string GainRegion = "gain_prog";
      public static event EventHandler Changed;
      public static event EventHandler CommunicationChanged;
      public static event EventHandler WritingFailed;

      /// <summary>The last write that failed, to retry or give up.</summary>
      internal static WritingToHIFailedFlow FailedWrite;

      public static CommunicationState Communication
      {
         get => _communication;
         set { _communication = value; CommunicationChanged?.Invoke(null, EventArgs.Empty); }
      }

      /// <summary>Runs a write to the instruments; a failure starts the writing-to-HI-failed flow, unless it is that flow's retry.</summary>
      public static bool TryWrite(Action write, bool retry = false)
      {
         if (Communication == CommunicationState.Suspended) return false;
         Communication = CommunicationState.Writing;
         try
         {
            write();
            FailedWrite = null;
            return true;
         }
         catch (Exception e)
         {
            if (retry) return false;
            FailedWrite = new WritingToHIFailedFlow(e.Message, write);
            WritingFailed?.Invoke(null, EventArgs.Empty);
            return false;
         }
         finally { Communication = CommunicationState.Idle; }
      }

      static ICommunicationDevice Device => _device ?? (_device = new ChipFactory().CreateCommunicationDevice());

      /// <summary>The programming channels of the devices found; looking for devices again would drop the instruments connected.</summary>
      public static StringCollection Channels()
      {
         if (_channels != null && Found.Any(IsConnected)) return _channels;
         _channels = new StringCollection();
         int count = Device.DetectProgMedium();
         for (int i = 0; i < count; i++)
         {
            if (_channelNames.TryGetValue(Device.GetProgMediumInfo(i).MediumType, out string name) && !_channels.Contains(name)) _channels.Add(name);
         }
         return _channels;
      }

      public static string SelectedChannel
      {
         get { if (_selectedChannel == null) { var channels = Channels(); _selectedChannel = channels.Count > 0 ? channels[0] : "Undefined"; } return _selectedChannel; }
         set { _selectedChannel = value; Changed?.Invoke(null, EventArgs.Empty); }
      }

      /// <summary>The channel the instruments found are connected on.</summary>
      public static string ActiveChannel => Found.Any(IsConnected) ? _channelNames[_medium] : "Undefined";

      /// <summary>Connects the instruments on the selected channel, identifies each side's chip and reads it.</summary>
      public static Sides Detect()
      {
         Disconnect();
         var channels = Channels();   // the devices are looked for again once nothing is connected
         string channel = channels.Contains(SelectedChannel) ? SelectedChannel : channels.Count > 0 ? channels[0] : null;
         _medium = _channelNames.FirstOrDefault(pair => pair.Value == channel).Key;
         if (channel != null && Device.ConnectHI(_medium, eSIDE.BOTH))
         {
            foreach (Side side in Sides.Both)
            {
               HIIdentification id = side == Side.Left ? Device.GetLeftChipID() : Device.GetRightChipID();
               if (id == null || string.IsNullOrEmpty(id.TargetName)) continue;
               IChip chip = new ChipFactory().CreateChip(id, new List<int> { 1, 2, 3, 4, 5 });
               chip.CommunicationDevice = Device;
               chip.ReadEeprom();
               chip.IChipSettings.ReadXMLSettings(GainRegion, eMEMORY_TYPE.EEPROM);
               chip.ApplyAsOriginalSettings();
               _chips[side] = chip;
            }
         }
         Changed?.Invoke(null, EventArgs.Empty);
         return Found;
      }

      /// <summary>Connects the device again to the instruments found, when one of them was lost (a failed write is retried so).</summary>
      public static void Reconnect()
      {
         if (!_chips.Keys.All(IsConnected)) Device.ConnectHI(_medium, eSIDE.BOTH);
      }

      /// <summary>Lets go of the instruments found: the device disconnects them.</summary>
      public static void Disconnect()
      {
         if (_chips.Count > 0) Device.DisconnectHI();
         _chips.Clear();
         _unlocked.Clear();
      }

      public static Sides Found { get { Sides s = Sides.None; foreach (var side in _chips.Keys) s |= side; return s; } }
      public static IChip Chip(Side side) => _chips.TryGetValue(side, out IChip chip) ? chip : null;
      public static bool IsConnected(Side side) => Chip(side) != null && Chip(side).IsConnected();
      public static string ChipFamily(Side side) => Chip(side)?.HIIdentification.TargetName;
      public static int HiNumber(Side side) => Chip(side)?.HIIdentification.HINumber ?? 0;
      public static string SerialNumber(Side side) => Chip(side) == null ? null : Device.GetDeviceInfo(side == Side.Left ? eSIDE.LEFT : eSIDE.RIGHT)?.SerialNumber.ToString() ?? "";

      public static ConnectionState ConnectionState(Side side) =>
         Chip(side) == null ? Gui.BLFacade.ConnectionState.ConnectionState_NoHiAvailable
         : IsConnected(side) ? Gui.BLFacade.ConnectionState.ConnectionState_Connected : Gui.BLFacade.ConnectionState.ConnectionState_Disconnected;

      public static BatteryState Battery(Side side)
      {
         if (!IsConnected(side)) return BatteryState.Unknown;
         IChipStatus status = Chip(side).IChipStatus;
         // an instrument that no longer answers has a battery state unknown, as before it was connected
         try { status.ReadChipStatus(); } catch (CommunicationException) { return BatteryState.Unknown; }
         return status.BatteryLow ? BatteryState.Low : status.BatteryWarning ? BatteryState.PreWarning : BatteryState.Ok;
      }

      // The lock: a side with a password opens only with that password.

      static string Password(Side side)
      {
         string serial = SerialNumber(side);
         if (serial != null && _passwords.TryGetValue(serial, out string made)) return made;
         string name = side == Side.Left ? "Left" : "Right";
         string value = System.Environment.GetEnvironmentVariable("EVVONEX_HI_PASSWORD_" + name.ToUpperInvariant());
         if (string.IsNullOrEmpty(value))
         {
            try { value = ConfigurationManager.AppSettings["Instruments.Password." + name]; } catch (ConfigurationErrorsException) { }
         }
         return string.IsNullOrEmpty(value) ? null : value;
      }

      public static LockState LockState(Side side) =>
         Chip(side) == null ? Gui.BLFacade.V01.Data.LockState.Invalid
         : Password(side) == null || _unlocked.Contains(side) ? Gui.BLFacade.V01.Data.LockState.Unlocked : Gui.BLFacade.V01.Data.LockState.Locked;

      public static bool IsOpen(Side side) => LockState(side) == Gui.BLFacade.V01.Data.LockState.Unlocked;

      /// <summary>Opens a locked side when the password is its own.</summary>
      public static bool CheckPassword(Side side, string password)
      {
         string own = Password(side);
         if (own == null || own != password) return false;
         _unlocked.Add(side);
         Changed?.Invoke(null, EventArgs.Empty);
         return true;
      }

      /// <summary>Gives the open instruments found a new password (the lock of the end-session flow); an empty one lifts the lock.</summary>
      public static bool CreatePassword(string password1, string password2)
      {
         if (password1 != password2 || password1 == null || password1.Length > MaxPasswordLength) return false;
         foreach (Side side in Found)
         {
            if (!IsOpen(side)) return false;
         }
         foreach (Side side in Found)
         {
            if (password1 == "") _passwords.Remove(SerialNumber(side)); else _passwords[SerialNumber(side)] = password1;
         }
         return true;
      }

      // What reaches the instrument.

      static IChip Open(Side side)
      {
         if (!IsConnected(side) || !IsOpen(side)) throw new InvalidOperationException("The " + side + " instrument is not connected or is locked.");
         return Chip(side);
      }

      /// <summary>Reads the instrument's status, to tell whether it answers.</summary>
      public static void Reach(Side side) => Open(side).IChipStatus.ReadChipStatus();
      public static void Mute(Side side, bool mute) => Open(side).IGeneralPurpose.Mute(mute);
      public static void ActivateProgram(Side side, int program) => Open(side).IAllPrograms.SetActiveProgram(program);

      /// <summary>The gain table of a program as the chip holds it: [frequency, level].</summary>
      public static int[,] Gains(Side side, int program)
      {
         IGainTable table = Chip(side)?.IAllPrograms.GetIProgram(program).GetGain(0);
         if (table == null) return null;
         var gains = new int[table.FrequenceSize, table.InputLevelSize];
         for (int f = 0; f < table.FrequenceSize; f++)
            for (int l = 0; l < table.InputLevelSize; l++) gains[f, l] = table.GetValue(f, l);
         return gains;
      }

      /// <summary>Writes the gain tables of the programs into the instrument's EEPROM.</summary>
      public static void Write(Side side, IDictionary<int, int[,]> programGains)
      {
         IChip chip = Open(side);
         foreach (var pair in programGains)
         {
            IProgram program = chip.IAllPrograms.GetIProgram(pair.Key);
            IGainTable table = program.GetGain(0);
            for (int f = 0; f < table.FrequenceSize && f < pair.Value.GetLength(0); f++)
               for (int l = 0; l < table.InputLevelSize && l < pair.Value.GetLength(1); l++) table.SetValue(f, l, pair.Value[f, l]);
            program.SetGain(0, table);
         }
         chip.WriteEeprom();
      }

      /// <summary>Writes back what the instrument held when it was connected.</summary>
      public static void Restore(Side side)
      {
         IChip chip = Open(side);
         chip.RestoreOriginalSettings();
         chip.WriteEeprom();
      }
   }
}
