// Stand-in for the generated memory map ALOHA04: only the areas, regions, windows and attributes the code uses.
using Belmerex.Lego2mm2;

namespace Belverio.MemoryMaps.ALOHA04
{
    /// <summary>
    /// Builds, entirely in constructors, a fixed tree of named memory-map objects for one chip
    /// layout: each layout creates its areas or containers, each area creates its regions and hands
    /// them its own Name, each region creates its windows, and each window creates its attributes,
    /// so every object gets its parent when it is built. The EEPROM layout fills a fixed container,
    /// a Miscellaneous area, 40 modes and 50 physical programs, the last two made by index
    /// factories and read back through typed indexers that cast the base entries. The RAM layout
    /// builds a Fixed and a Miscellaneous area behind a small interface. Several regions add a
    /// second property that returns the same window object as their Window-prefixed property.
    /// </summary>
    public class EepromFixed_Pst_fixed : Region
    {
        public EepromFixed_Pst_fixed(LogicalChipLayout layout, string area) : base(layout, "Pst_fixed", area)
        {
            WindowProgCtrl_fixed = new RegionPst_fixed.ProgCtrl_fixedWindow(this);
        }
        public RegionPst_fixed.ProgCtrl_fixedWindow WindowProgCtrl_fixed { get; }
    }
    public class EepromFixed_Software_fixed_WindowData_log_fixed : Window
    {
        public EepromFixed_Software_fixed_WindowData_log_fixed(Region region) : base(region, "WindowData_log_fixed")
        {
            DATARECORDING_MASTER_ID = new Attribute(this, "DATARECORDING_MASTER_ID");
        }
        public Attribute DATARECORDING_MASTER_ID { get; }
    }
    public class EepromFixed_Software_fixed_WindowDummy_fixed : Window
    {
        public EepromFixed_Software_fixed_WindowDummy_fixed(Region region) : base(region, "WindowDummy_fixed")
        {
            Dummy9 = new Attribute(this, "Dummy9");
        }
        public Attribute Dummy9 { get; }
    }
    public class EepromFixed_Software_fixed_WindowMcx_fixed_mmi : Window
    {
        public EepromFixed_Software_fixed_WindowMcx_fixed_mmi(Region region) : base(region, "WindowMcx_fixed_mmi")
        {
            Button_mute_activated = new Attribute(this, "Button_mute_activated");
            Pif_command_error = new Attribute(this, "Pif_command_error");
            Pif_command_status = new Attribute(this, "Pif_command_status");
        }
        public Attribute Button_mute_activated { get; }
        public Attribute Pif_command_error { get; }
        public Attribute Pif_command_status { get; }
    }
    public class EepromFixed_Software_fixed_WindowSoftware_flag : Window
    {
        public EepromFixed_Software_fixed_WindowSoftware_flag(Region region) : base(region, "WindowSoftware_flag")
        {
            HI_Rebooted_flag = new Attribute(this, "HI_Rebooted_flag");
        }
        public Attribute HI_Rebooted_flag { get; }
    }
    public class EepromFixed_Software_fixed : Region
    {
        public EepromFixed_Software_fixed(LogicalChipLayout layout, string area) : base(layout, "Software_fixed", area)
        {
            WindowData_log_fixed = new EepromFixed_Software_fixed_WindowData_log_fixed(this);
            WindowDummy_fixed = new EepromFixed_Software_fixed_WindowDummy_fixed(this);
            WindowMcx_fixed_mmi = new EepromFixed_Software_fixed_WindowMcx_fixed_mmi(this);
            WindowSoftware_flag = new EepromFixed_Software_fixed_WindowSoftware_flag(this);
        }
        public EepromFixed_Software_fixed_WindowData_log_fixed WindowData_log_fixed { get; }
        public EepromFixed_Software_fixed_WindowDummy_fixed WindowDummy_fixed { get; }
        public EepromFixed_Software_fixed_WindowMcx_fixed_mmi WindowMcx_fixed_mmi { get; }
        public EepromFixed_Software_fixed_WindowSoftware_flag WindowSoftware_flag { get; }
        public EepromFixed_Software_fixed_WindowDummy_fixed Dummy_fixed => WindowDummy_fixed;
        public EepromFixed_Software_fixed_WindowMcx_fixed_mmi Mcx_fixed_mmi => WindowMcx_fixed_mmi;
        public EepromFixed_Software_fixed_WindowSoftware_flag Software_flag => WindowSoftware_flag;
    }
    public class EepromFixed_Mcs_internal_WindowProgctrl_internal : Window
    {
        public EepromFixed_Mcs_internal_WindowProgctrl_internal(Region region) : base(region, "WindowProgctrl_internal")
        {
            Pst_flags = new Attribute(this, "Pst_flags");
            Current_pst = new Attribute(this, "Current_pst", 1, 8);
            Current_pst_number = new Attribute(this, "Current_pst_number");
        }
        public Attribute Pst_flags { get; }
        public Attribute Current_pst { get; }
        public Attribute Current_pst_number { get; }
    }
    public class EepromFixed_Mcs_internal_WindowBatterysurv_internal : Window
    {
        public EepromFixed_Mcs_internal_WindowBatterysurv_internal(Region region) : base(region, "WindowBatterysurv_internal")
        {
            Voltage_at_boot_not_ok = new Attribute(this, "Voltage_at_boot_not_ok");
        }
        public Attribute Voltage_at_boot_not_ok { get; }
    }
    public class EepromFixed_Mcs_internal_WindowMcsp_internal : Window
    {
        public EepromFixed_Mcs_internal_WindowMcsp_internal(Region region) : base(region, "WindowMcsp_internal")
        {
            Current_program = new Attribute(this, "Current_program");
        }
        public Attribute Current_program { get; }
    }
    public class EepromFixed_Mcs_internal : Region
    {
        public EepromFixed_Mcs_internal(LogicalChipLayout layout, string area) : base(layout, "Mcs_internal", area)
        {
            WindowProgctrl_internal = new EepromFixed_Mcs_internal_WindowProgctrl_internal(this);
            WindowBatterysurv_internal = new EepromFixed_Mcs_internal_WindowBatterysurv_internal(this);
            WindowMcsp_internal = new EepromFixed_Mcs_internal_WindowMcsp_internal(this);
        }
        public EepromFixed_Mcs_internal_WindowProgctrl_internal WindowProgctrl_internal { get; }
        public EepromFixed_Mcs_internal_WindowBatterysurv_internal WindowBatterysurv_internal { get; }
        public EepromFixed_Mcs_internal_WindowMcsp_internal WindowMcsp_internal { get; }
        public EepromFixed_Mcs_internal_WindowBatterysurv_internal Batterysurv_internal => WindowBatterysurv_internal;
        public EepromFixed_Mcs_internal_WindowMcsp_internal Mcsp_internal => WindowMcsp_internal;
        public EepromFixed_Mcs_internal_WindowProgctrl_internal Progctrl_internal => WindowProgctrl_internal;
    }
    public class EepromFixed_Frontend_general_WindowFe_bat_surveillance_configuration : Window
    {
        public EepromFixed_Frontend_general_WindowFe_bat_surveillance_configuration(Region region) : base(region, "WindowFe_bat_surveillance_configuration")
        {
            ModeOverload_detect_en = new Attribute(this, "ModeOverload_detect_en");
        }
        public Attribute ModeOverload_detect_en { get; }
    }
    public class EepromFixed_Frontend_general : Region
    {
        public EepromFixed_Frontend_general(LogicalChipLayout layout, string area) : base(layout, "Frontend_general", area)
        {
            WindowFe_bat_surveillance_configuration = new EepromFixed_Frontend_general_WindowFe_bat_surveillance_configuration(this);
        }
        public EepromFixed_Frontend_general_WindowFe_bat_surveillance_configuration WindowFe_bat_surveillance_configuration { get; }
    }
    public class EepromFixed_Gainp_routing_WindowGainp_fd_fixed : Window
    {
        public EepromFixed_Gainp_routing_WindowGainp_fd_fixed(Region region) : base(region, "WindowGainp_fd_fixed")
        {
            Stop_filter_update = new Attribute(this, "Stop_filter_update");
        }
        public Attribute Stop_filter_update { get; }
    }
    public class EepromFixed_Gainp_routing : Region
    {
        public EepromFixed_Gainp_routing(LogicalChipLayout layout, string area) : base(layout, "Gainp_routing", area)
        {
            WindowGainp_fd_fixed = new EepromFixed_Gainp_routing_WindowGainp_fd_fixed(this);
        }
        public EepromFixed_Gainp_routing_WindowGainp_fd_fixed WindowGainp_fd_fixed { get; }
    }
    public class EepromFixed_Software_dfc_fixed_WindowFast_ofbm_prog : Window
    {
        public EepromFixed_Software_dfc_fixed_WindowFast_ofbm_prog(Region region) : base(region, "WindowFast_ofbm_prog")
        {
            Fast_ofbm_bands_enable = new Attribute(this, "Fast_ofbm_bands_enable");
        }
        public Attribute Fast_ofbm_bands_enable { get; }
    }
    public class EepromFixed_Software_dfc_fixed : Region
    {
        public EepromFixed_Software_dfc_fixed(LogicalChipLayout layout, string area) : base(layout, "Software_dfc_fixed", area)
        {
            WindowFast_ofbm_prog = new EepromFixed_Software_dfc_fixed_WindowFast_ofbm_prog(this);
        }
        public EepromFixed_Software_dfc_fixed_WindowFast_ofbm_prog WindowFast_ofbm_prog { get; }
    }
    public class EepromFixed_Style_fixed_WindowTd_dfx : Window
    {
        public EepromFixed_Style_fixed_WindowTd_dfx(Region region) : base(region, "WindowTd_dfx")
        {
            Tone_howl_freq_delta = new Attribute(this, "Tone_howl_freq_delta");
        }
        public Attribute Tone_howl_freq_delta { get; }
    }
    public class EepromFixed_Style_fixed : Region
    {
        public EepromFixed_Style_fixed(LogicalChipLayout layout, string area) : base(layout, "Style_fixed", area)
        {
            WindowTd_dfx = new EepromFixed_Style_fixed_WindowTd_dfx(this);
        }
        public EepromFixed_Style_fixed_WindowTd_dfx WindowTd_dfx { get; }
    }
    public class EepromFixedFixedRegions
    {
        readonly EepromFixed _area;
        public EepromFixedFixedRegions(EepromFixed area) { _area = area; }
        public EepromFixed_Mcs_internal Mcs_internal => _area.Mcs_internal;
        public EepromFixed_Pst_fixed Pst_fixed => _area.Pst_fixed;
    }
    public class EepromFixed : FixedContainer
    {
        public EepromFixed(LogicalChipLayout layout) : base(layout, 16)
        {
            Pst_fixed = new EepromFixed_Pst_fixed(layout, Name);
            Software_fixed = new EepromFixed_Software_fixed(layout, Name);
            Mcs_internal = new EepromFixed_Mcs_internal(layout, Name);
            Frontend_general = new EepromFixed_Frontend_general(layout, Name);
            Gainp_routing = new EepromFixed_Gainp_routing(layout, Name);
            Software_dfc_fixed = new EepromFixed_Software_dfc_fixed(layout, Name);
            Style_fixed = new EepromFixed_Style_fixed(layout, Name);
            FixedRegions = new EepromFixedFixedRegions(this);
        }
        public EepromFixed_Pst_fixed Pst_fixed { get; }
        public EepromFixed_Software_fixed Software_fixed { get; }
        public EepromFixed_Mcs_internal Mcs_internal { get; }
        public EepromFixed_Frontend_general Frontend_general { get; }
        public EepromFixed_Gainp_routing Gainp_routing { get; }
        public EepromFixed_Software_dfc_fixed Software_dfc_fixed { get; }
        public EepromFixed_Style_fixed Style_fixed { get; }
        public EepromFixedFixedRegions FixedRegions { get; }
    }
    public class EepromMiscellaneous_Device_id_WindowDevice_id : Window
    {
        public EepromMiscellaneous_Device_id_WindowDevice_id(Region region) : base(region, "WindowDevice_id")
        {
            Core_00_version = new Attribute(this, "Core_00_version");
            Core_01_revision = new Attribute(this, "Core_01_revision");
            Family_id_b0 = new Attribute(this, "Family_id_b0");
            Family_id_b1 = new Attribute(this, "Family_id_b1");
            Manufacturer_id = new Attribute(this, "Manufacturer_id");
            Serial_number_b0 = new Attribute(this, "Serial_number_b0");
            Serial_number_b1 = new Attribute(this, "Serial_number_b1");
            Serial_number_b2 = new Attribute(this, "Serial_number_b2");
            Serial_number_b3 = new Attribute(this, "Serial_number_b3");
        }
        public Attribute Core_00_version { get; }
        public Attribute Core_01_revision { get; }
        public Attribute Family_id_b0 { get; }
        public Attribute Family_id_b1 { get; }
        public Attribute Manufacturer_id { get; }
        public Attribute Serial_number_b0 { get; }
        public Attribute Serial_number_b1 { get; }
        public Attribute Serial_number_b2 { get; }
        public Attribute Serial_number_b3 { get; }
    }
    public class EepromMiscellaneous_Device_id : Region
    {
        public EepromMiscellaneous_Device_id(LogicalChipLayout layout, string area) : base(layout, "Device_id", area)
        {
            WindowDevice_id = new EepromMiscellaneous_Device_id_WindowDevice_id(this);
        }
        public EepromMiscellaneous_Device_id_WindowDevice_id WindowDevice_id { get; }
    }
    public class EepromMiscellaneous_Resident_serial_number_WindowDevice_id_serial_number : Window
    {
        public EepromMiscellaneous_Resident_serial_number_WindowDevice_id_serial_number(Region region) : base(region, "WindowDevice_id_serial_number")
        {
            Serial_number_b0 = new Attribute(this, "Serial_number_b0");
            Serial_number_b1 = new Attribute(this, "Serial_number_b1");
            Serial_number_b2 = new Attribute(this, "Serial_number_b2");
            Serial_number_b3 = new Attribute(this, "Serial_number_b3");
        }
        public Attribute Serial_number_b0 { get; }
        public Attribute Serial_number_b1 { get; }
        public Attribute Serial_number_b2 { get; }
        public Attribute Serial_number_b3 { get; }
    }
    public class EepromMiscellaneous_Resident_serial_number : Region
    {
        public EepromMiscellaneous_Resident_serial_number(LogicalChipLayout layout, string area) : base(layout, "Resident_serial_number", area)
        {
            WindowDevice_id_serial_number = new EepromMiscellaneous_Resident_serial_number_WindowDevice_id_serial_number(this);
        }
        public EepromMiscellaneous_Resident_serial_number_WindowDevice_id_serial_number WindowDevice_id_serial_number { get; }
    }
    public class EepromMiscellaneous_Software_audiology_WindowMiscellaneous : Window
    {
        public EepromMiscellaneous_Software_audiology_WindowMiscellaneous(Region region) : base(region, "WindowMiscellaneous")
        {
            VCRange = new Attribute(this, "VCRange");
        }
        public Attribute VCRange { get; }
    }
    public class EepromMiscellaneous_Software_audiology : Region
    {
        public EepromMiscellaneous_Software_audiology(LogicalChipLayout layout, string area) : base(layout, "Software_audiology", area)
        {
            WindowMiscellaneous = new EepromMiscellaneous_Software_audiology_WindowMiscellaneous(this);
        }
        public EepromMiscellaneous_Software_audiology_WindowMiscellaneous WindowMiscellaneous { get; }
    }
    public class EepromMiscellaneous_Software_settings_validity_WindowVersioning : Window
    {
        public EepromMiscellaneous_Software_settings_validity_WindowVersioning(Region region) : base(region, "WindowVersioning")
        {
            PacketNumberMajor = new Attribute(this, "PacketNumberMajor");
            PacketNumberMinor = new Attribute(this, "PacketNumberMinor");
        }
        public Attribute PacketNumberMajor { get; }
        public Attribute PacketNumberMinor { get; }
    }
    public class EepromMiscellaneous_Software_settings_validity : Region
    {
        public EepromMiscellaneous_Software_settings_validity(LogicalChipLayout layout, string area) : base(layout, "Software_settings_validity", area)
        {
            WindowVersioning = new EepromMiscellaneous_Software_settings_validity_WindowVersioning(this);
        }
        public EepromMiscellaneous_Software_settings_validity_WindowVersioning WindowVersioning { get; }
    }
    public class EepromMiscellaneous_Software_fitting_WindowFitting : Window
    {
        public EepromMiscellaneous_Software_fitting_WindowFitting(Region region) : base(region, "WindowFitting")
        {
            SW_SignatureValidity = new Attribute(this, "SW_SignatureValidity");
            SW_ConfirmitySignature = new Attribute(this, "Settings", 16);
            SW_FittingSessionActive = new Attribute(this, "SW_FittingSessionActive");
            SW_FittingSide = new Attribute(this, "SW_FittingSide");
            SW_PacketNumber = new Attribute(this, "SW_PacketNumber");
            IndicatorsGlobal = new Attribute(this, "IndicatorsGlobal");
            LEDConnectedstate = new Attribute(this, "LEDConnectedstate");
            BinauralGMR = new Attribute(this, "BinauralGMR");
            BinauralMute = new Attribute(this, "BinauralMute");
            BinauralProgram = new Attribute(this, "BinauralProgram");
            BinauralVC = new Attribute(this, "BinauralVC");
            VCConnectedstate = new Attribute(this, "VCConnectedstate");
            LocalControlGlobal = new Attribute(this, "LocalControlGlobal");
            GMRConnectedstate = new Attribute(this, "GMRConnectedstate");
            DatarecordingConnectedstate = new Attribute(this, "DatarecordingConnectedstate");
            PhoneclipPersoanlizerPairing = new Attribute(this, "PhoneclipPersoanlizerPairing");
            EnvironmentDetection = new Attribute(this, "EnvironmentDetection");
            Compression = new Attribute(this, "Compression");
        }
        public Attribute SW_SignatureValidity { get; }
        public Attribute SW_ConfirmitySignature { get; }
        public Attribute SW_FittingSessionActive { get; }
        public Attribute SW_FittingSide { get; }
        public Attribute SW_PacketNumber { get; }
        public Attribute IndicatorsGlobal { get; }
        public Attribute LEDConnectedstate { get; }
        public Attribute BinauralGMR { get; }
        public Attribute BinauralMute { get; }
        public Attribute BinauralProgram { get; }
        public Attribute BinauralVC { get; }
        public Attribute VCConnectedstate { get; }
        public Attribute LocalControlGlobal { get; }
        public Attribute GMRConnectedstate { get; }
        public Attribute DatarecordingConnectedstate { get; }
        public Attribute PhoneclipPersoanlizerPairing { get; }
        public Attribute EnvironmentDetection { get; }
        public Attribute Compression { get; }
    }
    public class EepromMiscellaneous_Software_fitting : Region
    {
        public EepromMiscellaneous_Software_fitting(LogicalChipLayout layout, string area) : base(layout, "Software_fitting", area)
        {
            WindowFitting = new EepromMiscellaneous_Software_fitting_WindowFitting(this);
        }
        public EepromMiscellaneous_Software_fitting_WindowFitting WindowFitting { get; }
    }
    public class EepromMiscellaneous_Frontend_status_WindowRbh_control : Window
    {
        public EepromMiscellaneous_Frontend_status_WindowRbh_control(Region region) : base(region, "WindowRbh_control")
        {
            MuteirqMute_output = new Attribute(this, "MuteirqMute_output");
        }
        public Attribute MuteirqMute_output { get; }
    }
    public class EepromMiscellaneous_Frontend_status : Region
    {
        public EepromMiscellaneous_Frontend_status(LogicalChipLayout layout, string area) : base(layout, "Frontend_status", area)
        {
            WindowRbh_control = new EepromMiscellaneous_Frontend_status_WindowRbh_control(this);
        }
        public EepromMiscellaneous_Frontend_status_WindowRbh_control WindowRbh_control { get; }
    }
    public class EepromMiscellaneous_System_WindowBattery_status : Window
    {
        public EepromMiscellaneous_System_WindowBattery_status(Region region) : base(region, "WindowBattery_status")
        {
            Bat_level = new Attribute(this, "Bat_level");
            StatusEol_fw_detector_flag = new Attribute(this, "StatusEol_fw_detector_flag");
            StatusEol_prewarning_flag = new Attribute(this, "StatusEol_prewarning_flag");
        }
        public Attribute Bat_level { get; }
        public Attribute StatusEol_fw_detector_flag { get; }
        public Attribute StatusEol_prewarning_flag { get; }
    }
    public class EepromMiscellaneous_System_WindowControl_current : Window
    {
        public EepromMiscellaneous_System_WindowControl_current(Region region) : base(region, "WindowControl_current")
        {
            Mode = new Attribute(this, "Mode");
        }
        public Attribute Mode { get; }
    }
    public class EepromMiscellaneous_System : Region
    {
        public EepromMiscellaneous_System(LogicalChipLayout layout, string area) : base(layout, "System", area)
        {
            WindowBattery_status = new EepromMiscellaneous_System_WindowBattery_status(this);
            WindowControl_current = new EepromMiscellaneous_System_WindowControl_current(this);
        }
        public EepromMiscellaneous_System_WindowBattery_status WindowBattery_status { get; }
        public EepromMiscellaneous_System_WindowControl_current WindowControl_current { get; }
        public EepromMiscellaneous_System_WindowBattery_status Battery_status => WindowBattery_status;
        public EepromMiscellaneous_System_WindowControl_current Control_current => WindowControl_current;
    }
    public class EepromMiscellaneous : Area
    {
        public EepromMiscellaneous(LogicalChipLayout layout) : base(layout, "Miscellaneous")
        {
            Device_id = new EepromMiscellaneous_Device_id(layout, Name);
            Resident_serial_number = new EepromMiscellaneous_Resident_serial_number(layout, Name);
            Software_audiology = new EepromMiscellaneous_Software_audiology(layout, Name);
            Software_settings_validity = new EepromMiscellaneous_Software_settings_validity(layout, Name);
            Software_fitting = new EepromMiscellaneous_Software_fitting(layout, Name);
            Frontend_status = new EepromMiscellaneous_Frontend_status(layout, Name);
            System = new EepromMiscellaneous_System(layout, Name);
        }
        public EepromMiscellaneous_Device_id Device_id { get; }
        public EepromMiscellaneous_Resident_serial_number Resident_serial_number { get; }
        public EepromMiscellaneous_Software_audiology Software_audiology { get; }
        public EepromMiscellaneous_Software_settings_validity Software_settings_validity { get; }
        public EepromMiscellaneous_Software_fitting Software_fitting { get; }
        public EepromMiscellaneous_Frontend_status Frontend_status { get; }
        public EepromMiscellaneous_System System { get; }
    }
    public class Mode : ModeContainer
    {
        public Mode(LogicalChipLayout layout, int index) : base(layout, "Modes[" + index + "]", 16)
        {
        }
    }
    public class Program_Gain_prog : Region
    {
        public Program_Gain_prog(LogicalChipLayout layout, string area) : base(layout, "Gain_prog", area)
        {
            WindowGainp_iom_prog_win0 = new RegionGain_prog.Gainp_iom_prog_win0Window(this);
            WindowGainp_iom_prog_win1 = new RegionGain_prog.Gainp_iom_prog_win1Window(this);
        }
        public RegionGain_prog.Gainp_iom_prog_win0Window WindowGainp_iom_prog_win0 { get; }
        public RegionGain_prog.Gainp_iom_prog_win1Window WindowGainp_iom_prog_win1 { get; }
    }
    public class Program : ProgramContainer
    {
        public Program(LogicalChipLayout layout, int index) : base(layout, "PhysicalPrograms[" + index + "]", 16, 8)
        {
            Gain_prog = new Program_Gain_prog(layout, Name);
        }
        public Program_Gain_prog Gain_prog { get; }
    }
    public class Modes : ModesContainer
    {
        public Modes(LogicalChipLayout layout) : base(40, i => new Mode(layout, i)) { }
        public new Mode this[int index] => (Mode)base[index];
    }
    public class PhysicalPrograms : PhysicalProgramsContainer
    {
        public PhysicalPrograms(LogicalChipLayout layout) : base(50, i => new Program(layout, i)) { }
        public new Program this[int index] => (Program)base[index];
    }
    public class LogicalEepromLayout : Belmerex.Lego2mm2.LogicalEepromLayout
    {
        public LogicalEepromLayout() : base("ALOHA04")
        {
            FixedContainer = new EepromFixed(this);
            Miscellaneous = new EepromMiscellaneous(this);
            ModesContainer = new Modes(this);
            PhysicalProgramsContainer = new PhysicalPrograms(this);
        }
        public EepromFixed Fixed => (EepromFixed)FixedContainer;
        public EepromMiscellaneous Miscellaneous { get; }
        public Modes Modes => (Modes)ModesContainer;
        public PhysicalPrograms PhysicalPrograms => (PhysicalPrograms)PhysicalProgramsContainer;
    }
    public class EepromPhysicalLayout : PhysicalLayout { }
    public class RamFixed_Pst_fixed : Region
    {
        public RamFixed_Pst_fixed(LogicalChipLayout layout, string area) : base(layout, "Pst_fixed", area)
        {
            WindowProgCtrl_fixed = new RegionPst_fixed.ProgCtrl_fixedWindow(this);
        }
        public RegionPst_fixed.ProgCtrl_fixedWindow WindowProgCtrl_fixed { get; }
        public RegionPst_fixed.ProgCtrl_fixedWindow ProgCtrl_fixed => WindowProgCtrl_fixed;
    }
    public class RamFixed_Software_fixed_WindowData_log_fixed : Window
    {
        public RamFixed_Software_fixed_WindowData_log_fixed(Region region) : base(region, "WindowData_log_fixed")
        {
            DATARECORDING_MASTER_ID = new Attribute(this, "DATARECORDING_MASTER_ID");
        }
        public Attribute DATARECORDING_MASTER_ID { get; }
    }
    public class RamFixed_Software_fixed_WindowDummy_fixed : Window
    {
        public RamFixed_Software_fixed_WindowDummy_fixed(Region region) : base(region, "WindowDummy_fixed")
        {
            Dummy9 = new Attribute(this, "Dummy9");
        }
        public Attribute Dummy9 { get; }
    }
    public class RamFixed_Software_fixed_WindowMcx_fixed_mmi : Window
    {
        public RamFixed_Software_fixed_WindowMcx_fixed_mmi(Region region) : base(region, "WindowMcx_fixed_mmi")
        {
            Button_mute_activated = new Attribute(this, "Button_mute_activated");
            Pif_command_error = new Attribute(this, "Pif_command_error");
            Pif_command_status = new Attribute(this, "Pif_command_status");
        }
        public Attribute Button_mute_activated { get; }
        public Attribute Pif_command_error { get; }
        public Attribute Pif_command_status { get; }
    }
    public class RamFixed_Software_fixed_WindowSoftware_flag : Window
    {
        public RamFixed_Software_fixed_WindowSoftware_flag(Region region) : base(region, "WindowSoftware_flag")
        {
            HI_Rebooted_flag = new Attribute(this, "HI_Rebooted_flag");
        }
        public Attribute HI_Rebooted_flag { get; }
    }
    public class RamFixed_Software_fixed : Region
    {
        public RamFixed_Software_fixed(LogicalChipLayout layout, string area) : base(layout, "Software_fixed", area)
        {
            WindowData_log_fixed = new RamFixed_Software_fixed_WindowData_log_fixed(this);
            WindowDummy_fixed = new RamFixed_Software_fixed_WindowDummy_fixed(this);
            WindowMcx_fixed_mmi = new RamFixed_Software_fixed_WindowMcx_fixed_mmi(this);
            WindowSoftware_flag = new RamFixed_Software_fixed_WindowSoftware_flag(this);
        }
        public RamFixed_Software_fixed_WindowData_log_fixed WindowData_log_fixed { get; }
        public RamFixed_Software_fixed_WindowDummy_fixed WindowDummy_fixed { get; }
        public RamFixed_Software_fixed_WindowMcx_fixed_mmi WindowMcx_fixed_mmi { get; }
        public RamFixed_Software_fixed_WindowSoftware_flag WindowSoftware_flag { get; }
        public RamFixed_Software_fixed_WindowDummy_fixed Dummy_fixed => WindowDummy_fixed;
        public RamFixed_Software_fixed_WindowMcx_fixed_mmi Mcx_fixed_mmi => WindowMcx_fixed_mmi;
        public RamFixed_Software_fixed_WindowSoftware_flag Software_flag => WindowSoftware_flag;
        public RamFixed_Software_fixed_WindowData_log_fixed Data_log_fixed => WindowData_log_fixed;
    }
    public class RamFixed_Mcs_internal_WindowProgctrl_internal : Window
    {
        public RamFixed_Mcs_internal_WindowProgctrl_internal(Region region) : base(region, "WindowProgctrl_internal")
        {
            Pst_flags = new Attribute(this, "Pst_flags");
            Current_pst = new Attribute(this, "Current_pst", 1, 8);
            Current_pst_number = new Attribute(this, "Current_pst_number");
        }
        public Attribute Pst_flags { get; }
        public Attribute Current_pst { get; }
        public Attribute Current_pst_number { get; }
    }
    public class RamFixed_Mcs_internal_WindowBatterysurv_internal : Window
    {
        public RamFixed_Mcs_internal_WindowBatterysurv_internal(Region region) : base(region, "WindowBatterysurv_internal")
        {
            Voltage_at_boot_not_ok = new Attribute(this, "Voltage_at_boot_not_ok");
        }
        public Attribute Voltage_at_boot_not_ok { get; }
    }
    public class RamFixed_Mcs_internal_WindowMcsp_internal : Window
    {
        public RamFixed_Mcs_internal_WindowMcsp_internal(Region region) : base(region, "WindowMcsp_internal")
        {
            Current_program = new Attribute(this, "Current_program");
        }
        public Attribute Current_program { get; }
    }
    public class RamFixed_Mcs_internal : Region
    {
        public RamFixed_Mcs_internal(LogicalChipLayout layout, string area) : base(layout, "Mcs_internal", area)
        {
            WindowProgctrl_internal = new RamFixed_Mcs_internal_WindowProgctrl_internal(this);
            WindowBatterysurv_internal = new RamFixed_Mcs_internal_WindowBatterysurv_internal(this);
            WindowMcsp_internal = new RamFixed_Mcs_internal_WindowMcsp_internal(this);
        }
        public RamFixed_Mcs_internal_WindowProgctrl_internal WindowProgctrl_internal { get; }
        public RamFixed_Mcs_internal_WindowBatterysurv_internal WindowBatterysurv_internal { get; }
        public RamFixed_Mcs_internal_WindowMcsp_internal WindowMcsp_internal { get; }
        public RamFixed_Mcs_internal_WindowBatterysurv_internal Batterysurv_internal => WindowBatterysurv_internal;
        public RamFixed_Mcs_internal_WindowMcsp_internal Mcsp_internal => WindowMcsp_internal;
        public RamFixed_Mcs_internal_WindowProgctrl_internal Progctrl_internal => WindowProgctrl_internal;
    }
    public class RamFixed_Frontend_general_WindowFe_bat_surveillance_configuration : Window
    {
        public RamFixed_Frontend_general_WindowFe_bat_surveillance_configuration(Region region) : base(region, "WindowFe_bat_surveillance_configuration")
        {
            ModeOverload_detect_en = new Attribute(this, "ModeOverload_detect_en");
        }
        public Attribute ModeOverload_detect_en { get; }
    }
    public class RamFixed_Frontend_general : Region
    {
        public RamFixed_Frontend_general(LogicalChipLayout layout, string area) : base(layout, "Frontend_general", area)
        {
            WindowFe_bat_surveillance_configuration = new RamFixed_Frontend_general_WindowFe_bat_surveillance_configuration(this);
        }
        public RamFixed_Frontend_general_WindowFe_bat_surveillance_configuration WindowFe_bat_surveillance_configuration { get; }
        public RamFixed_Frontend_general_WindowFe_bat_surveillance_configuration Fe_bat_surveillance_configuration => WindowFe_bat_surveillance_configuration;
    }
    public class RamFixed_Gainp_routing_WindowGainp_fd_fixed : Window
    {
        public RamFixed_Gainp_routing_WindowGainp_fd_fixed(Region region) : base(region, "WindowGainp_fd_fixed")
        {
            Stop_filter_update = new Attribute(this, "Stop_filter_update");
        }
        public Attribute Stop_filter_update { get; }
    }
    public class RamFixed_Gainp_routing : Region
    {
        public RamFixed_Gainp_routing(LogicalChipLayout layout, string area) : base(layout, "Gainp_routing", area)
        {
            WindowGainp_fd_fixed = new RamFixed_Gainp_routing_WindowGainp_fd_fixed(this);
        }
        public RamFixed_Gainp_routing_WindowGainp_fd_fixed WindowGainp_fd_fixed { get; }
        public RamFixed_Gainp_routing_WindowGainp_fd_fixed Gainp_fd_fixed => WindowGainp_fd_fixed;
    }
    public class RamFixed_Software_dfc_fixed_WindowFast_ofbm_prog : Window
    {
        public RamFixed_Software_dfc_fixed_WindowFast_ofbm_prog(Region region) : base(region, "WindowFast_ofbm_prog")
        {
            Fast_ofbm_bands_enable = new Attribute(this, "Fast_ofbm_bands_enable");
        }
        public Attribute Fast_ofbm_bands_enable { get; }
    }
    public class RamFixed_Software_dfc_fixed : Region
    {
        public RamFixed_Software_dfc_fixed(LogicalChipLayout layout, string area) : base(layout, "Software_dfc_fixed", area)
        {
            WindowFast_ofbm_prog = new RamFixed_Software_dfc_fixed_WindowFast_ofbm_prog(this);
        }
        public RamFixed_Software_dfc_fixed_WindowFast_ofbm_prog WindowFast_ofbm_prog { get; }
        public RamFixed_Software_dfc_fixed_WindowFast_ofbm_prog Fast_ofbm_prog => WindowFast_ofbm_prog;
    }
    public class RamFixed_Style_fixed_WindowTd_dfx : Window
    {
        public RamFixed_Style_fixed_WindowTd_dfx(Region region) : base(region, "WindowTd_dfx")
        {
            Tone_howl_freq_delta = new Attribute(this, "Tone_howl_freq_delta");
        }
        public Attribute Tone_howl_freq_delta { get; }
    }
    public class RamFixed_Style_fixed : Region
    {
        public RamFixed_Style_fixed(LogicalChipLayout layout, string area) : base(layout, "Style_fixed", area)
        {
            WindowTd_dfx = new RamFixed_Style_fixed_WindowTd_dfx(this);
        }
        public RamFixed_Style_fixed_WindowTd_dfx WindowTd_dfx { get; }
        public RamFixed_Style_fixed_WindowTd_dfx Td_dfx => WindowTd_dfx;
    }
    public class RamFixed : Area
    {
        public RamFixed(LogicalChipLayout layout) : base(layout, "Fixed")
        {
            Pst_fixed = new RamFixed_Pst_fixed(layout, Name);
            Software_fixed = new RamFixed_Software_fixed(layout, Name);
            Mcs_internal = new RamFixed_Mcs_internal(layout, Name);
            Frontend_general = new RamFixed_Frontend_general(layout, Name);
            Gainp_routing = new RamFixed_Gainp_routing(layout, Name);
            Software_dfc_fixed = new RamFixed_Software_dfc_fixed(layout, Name);
            Style_fixed = new RamFixed_Style_fixed(layout, Name);
        }
        public RamFixed_Pst_fixed Pst_fixed { get; }
        public RamFixed_Software_fixed Software_fixed { get; }
        public RamFixed_Mcs_internal Mcs_internal { get; }
        public RamFixed_Frontend_general Frontend_general { get; }
        public RamFixed_Gainp_routing Gainp_routing { get; }
        public RamFixed_Software_dfc_fixed Software_dfc_fixed { get; }
        public RamFixed_Style_fixed Style_fixed { get; }
    }
    public class RamMiscellaneous_Device_id_WindowDevice_id : Window
    {
        public RamMiscellaneous_Device_id_WindowDevice_id(Region region) : base(region, "WindowDevice_id")
        {
            Core_00_version = new Attribute(this, "Core_00_version");
            Core_01_revision = new Attribute(this, "Core_01_revision");
            Family_id_b0 = new Attribute(this, "Family_id_b0");
            Family_id_b1 = new Attribute(this, "Family_id_b1");
            Manufacturer_id = new Attribute(this, "Manufacturer_id");
            Serial_number_b0 = new Attribute(this, "Serial_number_b0");
            Serial_number_b1 = new Attribute(this, "Serial_number_b1");
            Serial_number_b2 = new Attribute(this, "Serial_number_b2");
            Serial_number_b3 = new Attribute(this, "Serial_number_b3");
        }
        public Attribute Core_00_version { get; }
        public Attribute Core_01_revision { get; }
        public Attribute Family_id_b0 { get; }
        public Attribute Family_id_b1 { get; }
        public Attribute Manufacturer_id { get; }
        public Attribute Serial_number_b0 { get; }
        public Attribute Serial_number_b1 { get; }
        public Attribute Serial_number_b2 { get; }
        public Attribute Serial_number_b3 { get; }
    }
    public class RamMiscellaneous_Device_id : Region
    {
        public RamMiscellaneous_Device_id(LogicalChipLayout layout, string area) : base(layout, "Device_id", area)
        {
            WindowDevice_id = new RamMiscellaneous_Device_id_WindowDevice_id(this);
        }
        public RamMiscellaneous_Device_id_WindowDevice_id WindowDevice_id { get; }
        public RamMiscellaneous_Device_id_WindowDevice_id Device_id => WindowDevice_id;
    }
    public class RamMiscellaneous_Resident_serial_number_WindowDevice_id_serial_number : Window
    {
        public RamMiscellaneous_Resident_serial_number_WindowDevice_id_serial_number(Region region) : base(region, "WindowDevice_id_serial_number")
        {
            Serial_number_b0 = new Attribute(this, "Serial_number_b0");
            Serial_number_b1 = new Attribute(this, "Serial_number_b1");
            Serial_number_b2 = new Attribute(this, "Serial_number_b2");
            Serial_number_b3 = new Attribute(this, "Serial_number_b3");
        }
        public Attribute Serial_number_b0 { get; }
        public Attribute Serial_number_b1 { get; }
        public Attribute Serial_number_b2 { get; }
        public Attribute Serial_number_b3 { get; }
    }
    public class RamMiscellaneous_Resident_serial_number : Region
    {
        public RamMiscellaneous_Resident_serial_number(LogicalChipLayout layout, string area) : base(layout, "Resident_serial_number", area)
        {
            WindowDevice_id_serial_number = new RamMiscellaneous_Resident_serial_number_WindowDevice_id_serial_number(this);
        }
        public RamMiscellaneous_Resident_serial_number_WindowDevice_id_serial_number WindowDevice_id_serial_number { get; }
        public RamMiscellaneous_Resident_serial_number_WindowDevice_id_serial_number Device_id_serial_number => WindowDevice_id_serial_number;
    }
    public class RamMiscellaneous_Software_audiology_WindowMiscellaneous : Window
    {
        public RamMiscellaneous_Software_audiology_WindowMiscellaneous(Region region) : base(region, "WindowMiscellaneous")
        {
            VCRange = new Attribute(this, "VCRange");
        }
        public Attribute VCRange { get; }
    }
    public class RamMiscellaneous_Software_audiology : Region
    {
        public RamMiscellaneous_Software_audiology(LogicalChipLayout layout, string area) : base(layout, "Software_audiology", area)
        {
            WindowMiscellaneous = new RamMiscellaneous_Software_audiology_WindowMiscellaneous(this);
        }
        public RamMiscellaneous_Software_audiology_WindowMiscellaneous WindowMiscellaneous { get; }
        public RamMiscellaneous_Software_audiology_WindowMiscellaneous Miscellaneous => WindowMiscellaneous;
    }
    public class RamMiscellaneous_Software_settings_validity_WindowVersioning : Window
    {
        public RamMiscellaneous_Software_settings_validity_WindowVersioning(Region region) : base(region, "WindowVersioning")
        {
            PacketNumberMajor = new Attribute(this, "PacketNumberMajor");
            PacketNumberMinor = new Attribute(this, "PacketNumberMinor");
        }
        public Attribute PacketNumberMajor { get; }
        public Attribute PacketNumberMinor { get; }
    }
    public class RamMiscellaneous_Software_settings_validity : Region
    {
        public RamMiscellaneous_Software_settings_validity(LogicalChipLayout layout, string area) : base(layout, "Software_settings_validity", area)
        {
            WindowVersioning = new RamMiscellaneous_Software_settings_validity_WindowVersioning(this);
        }
        public RamMiscellaneous_Software_settings_validity_WindowVersioning WindowVersioning { get; }
        public RamMiscellaneous_Software_settings_validity_WindowVersioning Versioning => WindowVersioning;
    }
    public class RamMiscellaneous_Software_fitting_WindowFitting : Window
    {
        public RamMiscellaneous_Software_fitting_WindowFitting(Region region) : base(region, "WindowFitting")
        {
            SW_SignatureValidity = new Attribute(this, "SW_SignatureValidity");
            SW_ConfirmitySignature = new Attribute(this, "Settings", 16);
            SW_FittingSessionActive = new Attribute(this, "SW_FittingSessionActive");
            SW_FittingSide = new Attribute(this, "SW_FittingSide");
            SW_PacketNumber = new Attribute(this, "SW_PacketNumber");
            IndicatorsGlobal = new Attribute(this, "IndicatorsGlobal");
            LEDConnectedstate = new Attribute(this, "LEDConnectedstate");
            BinauralGMR = new Attribute(this, "BinauralGMR");
            BinauralMute = new Attribute(this, "BinauralMute");
            BinauralProgram = new Attribute(this, "BinauralProgram");
            BinauralVC = new Attribute(this, "BinauralVC");
            VCConnectedstate = new Attribute(this, "VCConnectedstate");
            LocalControlGlobal = new Attribute(this, "LocalControlGlobal");
            GMRConnectedstate = new Attribute(this, "GMRConnectedstate");
            DatarecordingConnectedstate = new Attribute(this, "DatarecordingConnectedstate");
            PhoneclipPersoanlizerPairing = new Attribute(this, "PhoneclipPersoanlizerPairing");
            EnvironmentDetection = new Attribute(this, "EnvironmentDetection");
            Compression = new Attribute(this, "Compression");
        }
        public Attribute SW_SignatureValidity { get; }
        public Attribute SW_ConfirmitySignature { get; }
        public Attribute SW_FittingSessionActive { get; }
        public Attribute SW_FittingSide { get; }
        public Attribute SW_PacketNumber { get; }
        public Attribute IndicatorsGlobal { get; }
        public Attribute LEDConnectedstate { get; }
        public Attribute BinauralGMR { get; }
        public Attribute BinauralMute { get; }
        public Attribute BinauralProgram { get; }
        public Attribute BinauralVC { get; }
        public Attribute VCConnectedstate { get; }
        public Attribute LocalControlGlobal { get; }
        public Attribute GMRConnectedstate { get; }
        public Attribute DatarecordingConnectedstate { get; }
        public Attribute PhoneclipPersoanlizerPairing { get; }
        public Attribute EnvironmentDetection { get; }
        public Attribute Compression { get; }
    }
    public class RamMiscellaneous_Software_fitting : Region
    {
        public RamMiscellaneous_Software_fitting(LogicalChipLayout layout, string area) : base(layout, "Software_fitting", area)
        {
            WindowFitting = new RamMiscellaneous_Software_fitting_WindowFitting(this);
        }
        public RamMiscellaneous_Software_fitting_WindowFitting WindowFitting { get; }
        public RamMiscellaneous_Software_fitting_WindowFitting Fitting => WindowFitting;
    }
    public class RamMiscellaneous_Frontend_status_WindowRbh_control : Window
    {
        public RamMiscellaneous_Frontend_status_WindowRbh_control(Region region) : base(region, "WindowRbh_control")
        {
            MuteirqMute_output = new Attribute(this, "MuteirqMute_output");
        }
        public Attribute MuteirqMute_output { get; }
    }
    public class RamMiscellaneous_Frontend_status : Region
    {
        public RamMiscellaneous_Frontend_status(LogicalChipLayout layout, string area) : base(layout, "Frontend_status", area)
        {
            WindowRbh_control = new RamMiscellaneous_Frontend_status_WindowRbh_control(this);
        }
        public RamMiscellaneous_Frontend_status_WindowRbh_control WindowRbh_control { get; }
        public RamMiscellaneous_Frontend_status_WindowRbh_control Rbh_control => WindowRbh_control;
    }
    public class RamMiscellaneous_System_WindowBattery_status : Window
    {
        public RamMiscellaneous_System_WindowBattery_status(Region region) : base(region, "WindowBattery_status")
        {
            Bat_level = new Attribute(this, "Bat_level");
            StatusEol_fw_detector_flag = new Attribute(this, "StatusEol_fw_detector_flag");
            StatusEol_prewarning_flag = new Attribute(this, "StatusEol_prewarning_flag");
        }
        public Attribute Bat_level { get; }
        public Attribute StatusEol_fw_detector_flag { get; }
        public Attribute StatusEol_prewarning_flag { get; }
    }
    public class RamMiscellaneous_System_WindowControl_current : Window
    {
        public RamMiscellaneous_System_WindowControl_current(Region region) : base(region, "WindowControl_current")
        {
            Mode = new Attribute(this, "Mode");
        }
        public Attribute Mode { get; }
    }
    public class RamMiscellaneous_System : Region
    {
        public RamMiscellaneous_System(LogicalChipLayout layout, string area) : base(layout, "System", area)
        {
            WindowBattery_status = new RamMiscellaneous_System_WindowBattery_status(this);
            WindowControl_current = new RamMiscellaneous_System_WindowControl_current(this);
        }
        public RamMiscellaneous_System_WindowBattery_status WindowBattery_status { get; }
        public RamMiscellaneous_System_WindowControl_current WindowControl_current { get; }
        public RamMiscellaneous_System_WindowBattery_status Battery_status => WindowBattery_status;
        public RamMiscellaneous_System_WindowControl_current Control_current => WindowControl_current;
    }
    public class RamMiscellaneous : Area
    {
        public RamMiscellaneous(LogicalChipLayout layout) : base(layout, "Miscellaneous")
        {
            Device_id = new RamMiscellaneous_Device_id(layout, Name);
            Resident_serial_number = new RamMiscellaneous_Resident_serial_number(layout, Name);
            Software_audiology = new RamMiscellaneous_Software_audiology(layout, Name);
            Software_settings_validity = new RamMiscellaneous_Software_settings_validity(layout, Name);
            Software_fitting = new RamMiscellaneous_Software_fitting(layout, Name);
            Frontend_status = new RamMiscellaneous_Frontend_status(layout, Name);
            System = new RamMiscellaneous_System(layout, Name);
        }
        public RamMiscellaneous_Device_id Device_id { get; }
        public RamMiscellaneous_Resident_serial_number Resident_serial_number { get; }
        public RamMiscellaneous_Software_audiology Software_audiology { get; }
        public RamMiscellaneous_Software_settings_validity Software_settings_validity { get; }
        public RamMiscellaneous_Software_fitting Software_fitting { get; }
        public RamMiscellaneous_Frontend_status Frontend_status { get; }
        public RamMiscellaneous_System System { get; }
    }
    public interface ILogicalRamLayout
    {
        RamFixed Fixed { get; }
        RamMiscellaneous Miscellaneous { get; }
    }
    public class LogicalRamLayout : Belmerex.Lego2mm2.LogicalRamLayout, ILogicalRamLayout
    {
        public LogicalRamLayout() : base("ALOHA04")
        {
            Fixed = new RamFixed(this);
            Miscellaneous = new RamMiscellaneous(this);
        }
        public RamFixed Fixed { get; }
        public RamMiscellaneous Miscellaneous { get; }
    }
}
namespace Belverio.MemoryMaps.ALOHA04.RegionPst_fixed
{
    public class ProgCtrl_fixedWindow : Window
    {
        public ProgCtrl_fixedWindow(Region region) : base(region, "WindowProgCtrl_fixed")
        {
            Pst_analog_shoe = new Attribute(this, "Pst_analog_shoe", 1, 8);
            Pst_autophone_local = new Attribute(this, "Pst_autophone_local", 1, 8);
            Pst_autophone_remote = new Attribute(this, "Pst_autophone_remote", 1, 8);
            Pst_factory = new Attribute(this, "Pst_factory", 1, 8);
            Pst_normal = new Attribute(this, "Pst_normal", 1, 8);
            Pst_phoneclip_music = new Attribute(this, "Pst_phoneclip_music", 1, 8);
            Pst_phoneclip_phone = new Attribute(this, "Pst_phoneclip_phone", 1, 8);
            Pst_technical = new Attribute(this, "Pst_technical", 1, 8);
        }
        public Attribute Pst_analog_shoe { get; }
        public Attribute Pst_autophone_local { get; }
        public Attribute Pst_autophone_remote { get; }
        public Attribute Pst_factory { get; }
        public Attribute Pst_normal { get; }
        public Attribute Pst_phoneclip_music { get; }
        public Attribute Pst_phoneclip_phone { get; }
        public Attribute Pst_technical { get; }
    }
}
namespace Belverio.MemoryMaps.ALOHA04.RegionGain_prog
{
    public class Gainp_iom_prog_win0Window : Window
    {
        public Gainp_iom_prog_win0Window(Region region) : base(region, "WindowGainp_iom_prog_win0") { for (int band = 0; band < 8; band++) new Attribute(this, "Gain_band" + band, 1, 4); }
    }
    public class Gainp_iom_prog_win1Window : Window
    {
        public Gainp_iom_prog_win1Window(Region region) : base(region, "WindowGainp_iom_prog_win1") { for (int band = 0; band < 8; band++) new Attribute(this, "Gain_band" + band, 1, 4); }
    }
}
