// Stand-in for Belmerex.Lego2mm2.MediumDescriptions.MediumService: the medium service of the programming device library,
// which finds the one simulated programming device and logs its sides in.
using System;
using System.Collections.Generic;
using Belmerex.BaseTypes;
using Belmerex.Lego2mm2.Connection;

namespace Belmerex.Lego2mm2.MediumDescriptions
{
    /// <summary>
    /// The simulated programming device. Setting LEGO2MM2_DEVICE (or app setting "Lego2mm2.Device") names its type,
    /// HIPRO by default; NONE means that no programming device is connected. A NOAH device is a NOAHlink without a wireless link.
    /// </summary>
    public class MediumService
    {
        /// <summary>
        /// Reports at most one programming device, whose type is parsed case-insensitively from the
        /// "Device" setting (HIPRO by default) and is absent when parsing fails. A lazily created
        /// shared instance keeps, per side, a logged-in flag and the near-link device ID the side
        /// logged in with. MediumLogin throws when no device is found, or when a WAM medium is used
        /// on a NOAH device. InstrumentOf then routes a side to the plugged instrument whose serial
        /// number matches that stored ID, falling back to the instrument on the side when the ID is
        /// zero.
        /// </summary>
        static MediumService _instance;
        readonly Dictionary<StrictSide, bool> _loggedIn = new Dictionary<StrictSide, bool>();
        readonly Dictionary<StrictSide, long> _wirelessDevice = new Dictionary<StrictSide, long>();
        MediumDescription _description;

        public static MediumService Instance => _instance ?? (_instance = new MediumService());
        public static void Initialize(bool withEvents) { if (_instance == null) _instance = new MediumService(); }
        public static void Close() { if (_instance != null) { foreach (var side in StrictSide.Sides) _instance._loggedIn[side] = false; } }
        public static void LogOutAllForMediumDetect() { if (_instance != null) foreach (var side in StrictSide.Sides) _instance._loggedIn[side] = false; }

        public bool TurnOffEvents { get; set; }
        public event EventHandler<MediumServiceEventArgs> MediumLoggingIn;
        public event EventHandler<MediumServiceEventArgs> MediumLoggedIn;
        public event EventHandler<MediumServiceEventArgs> MediumLoggedOut;
        public event EventHandler<PowerOffEventArgs> MediumPowerOff;
        public event EventHandler<MediumChannelErrorEventArgs> MediumChannelError;
        public event EventHandler<BatteryLowEventArgs> MediumBatteryLow;
        public event EventHandler<MediumSysErrorEventArgs> MediumSysError;

        internal static ProgrammingMedium? ConnectedDevice
        {
            get
            {
                string device = SimulatedInstrument.Setting("Device", "HIPRO");
                return Enum.TryParse(device, true, out ProgrammingMedium type) ? type : (ProgrammingMedium?)null;
            }
        }

        public List<Medium> DetectProgrammingDevices()
        {
            var list = new List<Medium>();
            ProgrammingMedium? device = ConnectedDevice;
            if (device != null)
            {
                Medium medium = device == ProgrammingMedium.HIPRO ? new HiPro() : device == ProgrammingMedium.CONNECT_LINK ? new FittingLink()
                    : device == ProgrammingMedium.NOAH ? new NOAHLink { ConnectionStatus = ConnectStatus.YES_FOR_NOAH4 } : new Medium(device.Value);
                medium.SerialNumber = "SIM-0001";
                list.Add(medium);
            }
            return list;
        }

        public List<Impedance> SupportedImpedances(ProgrammingMedium medium) => new List<Impedance> { Impedance.Ohm_12k, Impedance.Ohm_35k, Impedance.Ohm_37k };

        public MediumVersionInfo TryGetVersionInfo()
        {
            ProgrammingMedium? device = ConnectedDevice;
            if (device == null) return null;
            return new MediumVersionInfo { Medium = device.ToString(), TransportName = "USB", SerialNo = "SIM-0001", FirmwareVersion = "1.0", DllVersion = "1.0", DongleSerialNo = "", DongleFirmwareVersion = "" };
        }

        public void SetMediumDescription(MediumDescription description, StrictSide side) => _description = description;

        /// <summary>Logs a side of the programming device in and raises the logged-in event.</summary>
        public void MediumLogin(MediumDescription description, StrictSide side)
        {
            _description = description;
            if (ConnectedDevice == null)
            {
                throw new Lego2Exception("No programming device found", ErrorTypeCode.MEDIUM, 0, Core.LayerCode.CHIPFLOW);
            }
            if (description.Medium is WAM && ConnectedDevice == ProgrammingMedium.NOAH)
            {
                throw new Lego2Exception("The NOAHlink has no wireless link", ErrorTypeCode.MEDIUM, 0, Core.LayerCode.CHIPFLOW);
            }
            if (!TurnOffEvents) MediumLoggingIn?.Invoke(this, new MediumServiceEventArgs(side));
            _wirelessDevice[side] = description.Medium?.NearLinkDeviceID ?? 0;
            _loggedIn[side] = true;
            if (!TurnOffEvents) MediumLoggedIn?.Invoke(this, new MediumServiceEventArgs(side));
        }

        public void MediumLogout(StrictSide side)
        {
            _loggedIn[side] = false;
            if (!TurnOffEvents) MediumLoggedOut?.Invoke(this, new MediumServiceEventArgs(side));
        }

        public bool IsLoggedIn(StrictSide side) => _loggedIn.TryGetValue(side, out bool logged) && logged;

        /// <summary>The wireless instruments in reach: those plugged on a side, by serial number.</summary>
        public List<WirelessAddressInformation> DetectWirelessHearingAids()
        {
            var list = new List<WirelessAddressInformation>();
            foreach (StrictSide side in StrictSide.Sides)
            {
                SimulatedInstrument instrument = SimulatedInstrument.On(side);
                if (instrument != null)
                {
                    list.Add(new WirelessAddressInformation { DeviceId = instrument.SerialNumber, VendorId = 3, Side = side == StrictSide.Left ? DetectionSide.LEFT : DetectionSide.RIGHT });
                }
            }
            return list;
        }

        internal static bool IsLoggedInSide(StrictSide side) => _instance != null && _instance.IsLoggedIn(side);

        /// <summary>The instrument a logged-in side talks to: over a wireless medium the one whose serial number the side was
        /// logged in with, else the one plugged on that side.</summary>
        internal static SimulatedInstrument InstrumentOf(StrictSide side)
        {
            if (_instance != null && _instance._wirelessDevice.TryGetValue(side, out long deviceId) && deviceId != 0)
            {
                foreach (StrictSide s in StrictSide.Sides)
                {
                    SimulatedInstrument instrument = SimulatedInstrument.On(s);
                    if (instrument != null && instrument.SerialNumber == deviceId) return instrument;
                }
                return null;
            }
            return SimulatedInstrument.On(side);
        }
    }
}
