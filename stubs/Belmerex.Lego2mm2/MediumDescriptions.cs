// Stand-in for Belmerex.Lego2mm2.MediumDescriptions: the descriptions of programming devices (media) and the chip
// interfaces they drive, and the medium service that finds the one simulated programming device and logs its sides in.
using System;
using System.Collections.Generic;
using Belmerex.BaseTypes;
using Belmerex.Lego2mm2.Connection;

namespace Belmerex.Lego2mm2.MediumDescriptions
{
    public enum ProgrammingMedium { HIPRO = 1, NOAH, HIIF, SIMUL, EXPRESSLINK, CONNECT_LINK, USB_HIPRO, HiProCable, HiProLink, HiProUsb, HiProWam, HiProWireless }
    public enum ProgrammingChip { DA30x, DA34x }
    public enum Impedance { Ohm_12k, Ohm_35k, Ohm_37k }

    public class Chip
    {
        public bool Enable50MilliampBattery { get; set; }
        public virtual Chip Clone() => (Chip)MemberwiseClone();
    }
    public class DetectIIC : Chip { }
    public class PinLevel { public Impedance PullUpDownImpedance { get; set; } }
    public class OutputPin { public PinLevel HighLevel { get; } = new PinLevel(); public PinLevel DataInput { get; } = new PinLevel(); }
    public class FusionIIC : Chip
    {
        public enum eClockSpeed { Hipro2MHz, Hipro4MHz, UsbHipro2MHz }
        public OutputPin OutputPin3 { get; } = new OutputPin();
        public OutputPin OutputPin4 { get; } = new OutputPin();
        public int HiproProgrammingSpeed { get; set; }
    }
    public class FusionnEARLink : Chip { public int DetectVendorId { get; set; } }

    public class Medium
    {
        public Medium(ProgrammingMedium type) { Type = type; Name = type.ToString(); }
        public ProgrammingMedium Type { get; }
        public string Name { get; set; }
        public string SerialNumber { get; set; }
        public long NearLinkDeviceID { get; set; }
        public int NearLinkVendorID { get; set; }
        public virtual Medium Clone() => (Medium)MemberwiseClone();
    }
    public class HiPro : Medium { public HiPro() : base(ProgrammingMedium.HIPRO) { } }
    public class NOAHLink : Medium { public NOAHLink() : base(ProgrammingMedium.NOAH) { } public ConnectStatus ConnectionStatus { get; set; } }
    public class FittingLink : Medium { public FittingLink() : base(ProgrammingMedium.CONNECT_LINK) { } }
    public class WAM : Medium
    {
        public WAM() : base(ProgrammingMedium.HiProWam) { }
        public int NearLinkMaxRetransmissions { get; set; }
        public int NearLinkTimeOut { get; set; }
    }

    public class MediumDescription
    {
        public Chip Chip { get; private set; }
        public Medium Medium { get; private set; }
        public static MediumDescription Create(Chip chip, Medium medium) => new MediumDescription { Chip = chip, Medium = medium };
        public static MediumDescription Create(ProgrammingChip chip, ProgrammingMedium medium) =>
            Create(chip == ProgrammingChip.DA34x ? (Chip)new FusionnEARLink() : new FusionIIC(), medium == ProgrammingMedium.CONNECT_LINK ? new FittingLink() : new Medium(medium));
        public MediumDescription Clone() => Create(Chip?.Clone(), Medium?.Clone());
    }

    public class MediumVersionInfo
    {
        public string Medium { get; set; }
        public string TransportName { get; set; }
        public string SerialNo { get; set; }
        public string FirmwareVersion { get; set; }
        public string DllVersion { get; set; }
        public string DongleSerialNo { get; set; }
        public string DongleFirmwareVersion { get; set; }
    }

    /// <summary>
    /// The simulated programming device. Setting LEGO2MM2_DEVICE (or app setting "Lego2mm2.Device") names its type,
    /// HIPRO by default; NONE means that no programming device is connected.
    /// </summary>
    public class MediumService
    {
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
                Medium medium = device == ProgrammingMedium.HIPRO ? new HiPro() : device == ProgrammingMedium.CONNECT_LINK ? new FittingLink() : new Medium(device.Value);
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
