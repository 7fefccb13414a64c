/*
 * Collects the enums shared across the chip layer: error kinds and codes, memory types,
 * program-setting groups and flags, change and logging bit masks, indicators, environments,
 * connection and apply strategies, and data sources. Some are Flags bit masks with aliases that
 * share a bit, others are plain sequences or signed error codes. Since callers exchange them as
 * numbers, the numeric values matter as much as the names.
 */
using System;
using Belmerex.BaseTypes;
using Fusion.Effects;

namespace Fusion
{
    /// <summary>
    /// eERROR_TYPE
    /// </summary>
    public enum eERROR_TYPE
    {
        UNKNOWN,
        EFFECT_STATUS,
        CONNECTION,
        COMMUNICATION,
        CHIP_MISC_ERROR
    };

    /// <summary>
    /// eAUDIBILITY
    /// </summary>
    public enum eAUDIBILITY
    {
        PERSISTENT_AUDIBLE,
        PERSISTENT_ONLY,
        AUDIBLE_ONLY,
        NEVER_AUDIBLE,
    };

    /// <summary>
    /// eMEMORY_TYPE
    /// </summary>
    public enum eMEMORY_TYPE
    {
        /// <summary>
        /// Chooses between the EEPROM and RAM copies in the XML settings calls of IChipSettings and
        /// IEffectState.
        /// </summary>
        EEPROM,
        RAM,
    };

    /// <summary>
    /// ePST_GROUP
    /// </summary>
    public enum ePST_GROUP
    {
        /// <summary>
        /// NORMAL through AUTOPHONE_REMOTE take 0 to 9; the explicit 1000 opens a second range, so
        /// the three members after PHONECLIP_TELECOIL are 1001, 1002 and 1003.
        /// </summary>
        NORMAL,
        FACTORY,
        ANALOG_SHOE,
        DIGITAL_SHOE,
        PHONECLIP_MUSIC,
        PHONECLIP_TV,
        PHONECLIP_PHONE,
        AUTOPHONE_LOCAL,
        TECHNICAL,
        AUTOPHONE_REMOTE,
        PHONECLIP_TELECOIL = 1000,
        PHONECLIP_MUSIC_BLUETOOTH,
        PHONECLIP_CONNECTLINE,
        PHONECLIP_FM
    };

    /// <summary>
    /// ePST_FLAG
    /// </summary>
    public enum ePST_FLAG
    {
        /// <summary>
        /// Each member after NORMAL is one bit from 0x01 to 0x80, so any mix fits in one byte, e.g.
        /// AUTO_PHONE | DIGITAL_SHOE is 0x24; the enum has no Flags attribute, so ToString prints
        /// such a mix as a number.
        /// </summary>
        NORMAL = 0x00,
        TECHNICAL_SETTINGS = 0x01,
        PHONECLIP_PHONE = 0x02,
        AUTO_PHONE = 0x04,
        PHONECLIP_TV = 0x08,
        PHONECLIP_MUSIC = 0x10,
        DIGITAL_SHOE = 0x20,
        ANALOG_SHOE = 0x40,
        FACTORY_SETTINGS = 0x80,
    };

    /// <summary>
    /// eCHANGES_DETECTED
    /// </summary>
    [Flags]
    public enum eCHANGES_DETECTED
    {
        /// <summary>
        /// Members are single bits from 1 &lt;&lt; 0 to 1 &lt;&lt; 21, so any set fits in an int,
        /// e.g. FIXED_VALUE | PROG_VALUE is 2 + 8 = 10.
        /// </summary>
        NO_CHANGE = 0,
        FIXED_CONTROL = 1 << 0,
        FIXED_VALUE = 1 << 1,
        PROG_CONTROL = 1 << 2,
        PROG_VALUE = 1 << 3,
        AUDIBLE_PROG_CONTROL = 1 << 4,
        AUDIBLE_PROG_VALUE = 1 << 5,
        MODE_CONTROL = 1 << 6,
        MODE_VALUE = 1 << 7,
        MISC_VALUE = 1 << 8,
        PST_TABLE = 1 << 9,
        AUDIBLE_GAIN = 1 << 10,
        AUDIBLE_MODE_VALUE = 1 << 11,
        AUDIBLE_MODE_CONTROL = 1 << 12,
        AUDIBLE_FIXED_VALUE = 1 << 13,
        AUDIBLE_FIXED_CONTROL = 1 << 14,
        SIGNATURE_EFFECTS = 1 << 15,
        PROG_FORCE_MODE_CHANGE = 1 << 16,
        VALUE = 1 << 17, CONTROL = 1 << 18, AUDIBLE_PROG_INDEPENDENT_VALUE = 1 << 19, AUDIBLE_PROGRAM_UPDATABLE = 1 << 20, AUDIBLE_MODE_UPDATABLE = 1 << 21,
        /// <summary>
        /// These aliases reuse an existing bit rather than adding one, so TABLE equals PST_TABLE
        /// (512) and GAIN_VALUE equals AUDIBLE_GAIN (1024), and either name matches in a mask test.
        /// </summary>
        TABLE = PST_TABLE, GAIN_VALUE = AUDIBLE_GAIN, NOT_AUDIBLE_PROG_CONTROL = PROG_CONTROL, NOT_AUDIBLE_MODE_CONTROL = MODE_CONTROL,
    };

    /// <summary>
    /// eINPUT_SOURCE
    /// </summary>
    public enum eINPUT_SOURCE
    {
        Mic,
        Dai,
        TCoil
    };

    /// <summary>
    /// eMM_TARGET_ID
    /// </summary>
    public enum eMM_TARGET_ID
    {
        NONE,
        ALOHA01,
        ALOHA02,
        ALOHA04,
        ALOHA21,
        ALOHA22,
        ALOHA23
    };

    /// <summary>
    /// ePIF_CMD
    /// </summary>
    public enum ePIF_CMD
    {
        /// <summary>
        /// The values go in steps of ten from 10 to 30, and PLATFORM_CMD follows APPLICATION_CMD as
        /// 31.
        /// </summary>
        RESET = 10,
        CHANGE_PROGRAM = 20,
        APPLICATION_CMD = 30,
        PLATFORM_CMD
    };
    /// <summary>
    /// eAUDIBLE_CONDITION
    /// </summary>
    [Flags]
    public enum eAUDIBLE_CONDITION
    {
        /// <summary>
        /// Conditions combine as bits, e.g. MUTE | DISABLE_FADING is 1 + 8 = 9, and NONE (0) means
        /// none apply.
        /// </summary>
        NONE = 0,
        MUTE = (1 << 0),
        FREEZE_GAIN = (1 << 1),
        FORCE_MODE_CHANGE = (1 << 2),
        DISABLE_FADING = (1 << 3)
    };

    /// <summary>
    /// eAUDIBLE_INDICATOR
    /// </summary>
    public enum eAUDIBLE_INDICATOR
    {
        /// <summary>
        /// Counting on from 10, PROG1 to PROG6 are 11 to 16 and FINAL_BATTERY is 22;
        /// PREFERRED_VOLUME then jumps to 28.
        /// </summary>
        SIDE_ASSIGNMENT = 10,
        PROG1,
        PROG2,
        PROG3,
        PROG4,
        PROG5,
        PROG6,
        VOLUME_CONTROL_LIMIT,
        START_MELODY,
        VOLUME_CONTROL_CLICK,
        INCOMMING_CALL,
        PRE_BATTERY,
        FINAL_BATTERY,
        PREFERRED_VOLUME=28 // Indicator for Preferred volume
    };

    /// <summary>
    /// eVISUAL_INDICATOR
    /// </summary>
    public enum eVISUAL_INDICATOR
    {
        /// <summary>
        /// The first three members are the bits 1, 2 and 4, while VOLUME_CONTROL_LIMIT is given 5
        /// directly.
        /// </summary>
        PREBATTERY = (1 << 0),
        PREFERRED_VOLUME = (1 << 1),
        PROGRAM = (1 << 2),
        VOLUME_CONTROL_LIMIT = 5
    };

    /// <summary>
    /// eENVIRONMENT_TYPE
    /// </summary>
    public enum eENVIRONMENT_TYPE
    {
        DEFAULT,
        SPEECH,
        SPEECH_IN_NOISE,
        NOISE,
        QUIET,
        WIND
    };

    /// <summary>
    /// eOPERATION_STATUS
    /// </summary>
    public enum eOPERATION_STATUS
    {
        OFF,
        RUNING,
        PASS,
        FAIL,
        COMPLETED,
        CANCELED
    };

    /// <summary>
    /// eCONNECTION_TYPE
    /// </summary>
    public enum eCONNECTION_TYPE
    {
        FULL,
        MEDIUM_ONLY,
        HI_ONLY,
        DETECT_WIRELESS_HI //Connection type for WAM Radio Connect
    };

    /// <summary>
    /// ePROTOCOL_PARAMETERS
    /// </summary>
    public enum ePROTOCOL_PARAMETERS
    {
        /// <summary>
        /// Undefined is 0, so Fusion2MHz is 1 and Fusion4MHz is 2.
        /// </summary>
        Undefined = 0,
        /// <summary>
        /// ProtocolParameters for 2MHz mode
        /// </summary>
        Fusion2MHz,
        /// <summary>
        /// ProtocolParameters for 4MHz mode
        /// </summary>
        Fusion4MHz
    };

    /// <summary>
    /// eMISC_ERRORS
    /// </summary>
    public enum eMISC_ERRORS
    {
        /// <summary>
        /// UNKNOWN is 0 and each specific error is a negative number, running from -1 down to -14.
        /// </summary>
        UNKNOWN = 0,
        PIF_CMD_ERROR = -1,
        PIF_CMD_TIMEOUT = -2,
        LEGO2MM2_ERROR = -3,
        INVALID_PROG_NBR_IN_STATUS = -4,
        PIF_CMD_RESET_ACKNOWLEDGE_ERROR = -5,
        RAM_ONLY_CONNECTED_STATE_ERROR = -6,
        CHIP_UNKNOWN_TARGET = -7,
        COPY_ATTRIBUTE_LIST_ERROR = -8,
        PST_TABLE_CHANGE_ERROR = -9,
        OFF_CHIP_SETTINGS_NOT_FOUND = -10,
        LOAD_OFF_CHIP_SETTINGS_ERROR = -11,
        CHIP_CREATE_ERROR = -12,
        VALUE_OUT_OF_RANGE = -13,
        INVALID_XML_SETTINGS_VALUE = -14,
        
        
    };

    /// <summary>
    /// eLOG_FLAGS
    /// </summary>
    [Flags]
    public enum eLOG_FLAGS
    {
        /// <summary>
        /// Each category is its own bit from 1 &lt;&lt; 0 to 1 &lt;&lt; 18, so a mask like
        /// EXCEPTIONS | COMMUNICATION is 1 + 512 = 513.
        /// </summary>
        NONE = 0x00,
        EXCEPTIONS = (1 << 0),
        WRITE_RAM = (1 << 1),
        READ_RAM = (1 << 2),
        WRITE_EEPROM = (1 << 3),
        READ_EPROM = (1 << 4),
        PIF_COMMAND = (1 << 5),
        DEBUG_APPLY_CHANGES = (1 << 6),
        DEBUG_GENERAL = (1 << 7),
        HARDWARE = (1 << 8), COMMUNICATION = (1 << 9), CONSTRUCTORS_DESTRUCTORS = (1 << 10), SMART_READ = (1 << 11),
        CHIP_INSTANTIATION = (1 << 12), FITTING = (1 << 13), EXCHANGE_SETTINGS_INFO = (1 << 14), EffectBasic = (1 << 15),
        DETAILSTRACE = (1 << 16), HearingInstrument = (1 << 17), CHANGE_HANDLER = (1 << 18),
        /// <summary>
        /// These names are aliases of earlier bits, e.g. EEPROM_READ equals READ_EPROM (16), so
        /// enabling either enables both.
        /// </summary>
        CHANGES = DEBUG_APPLY_CHANGES, GENERAL = DEBUG_GENERAL, PIF_COMMANDS = PIF_COMMAND, FUSION_PIF = PIF_COMMAND,
        COMMUNICATION_READ = READ_RAM, COMMUNICATION_WRITE = WRITE_RAM, EEPROM_READ = READ_EPROM, EEPROM_WRITE = WRITE_EEPROM,
        CHIPINSTANTIATE = CHIP_INSTANTIATION, COMMUNICATIONTRACE = COMMUNICATION, CONSTRUCTOR_DESTRUCTOR_MESSAGES = CONSTRUCTORS_DESTRUCTORS,
    };

    /// <summary>
    /// eSIDE
    /// </summary>
    public enum eSIDE
    {
        /// <summary>
        /// ConnectHI and GetDeviceInfo take this value, so BOTH can name the two sides at once.
        /// </summary>
        LEFT,
        RIGHT,
        BOTH,
    };

    /// <summary>
    /// eAPPLY_CHANGES_STRATEGY
    /// </summary>
    public enum eAPPLY_CHANGES_STRATEGY : int
    {
        /// <summary>
        /// Values run from 0 with no gaps: PROG_ASSIGNMENT still takes 1, so ENVIRONMENT_VALUES is
        /// 2 and PERSISTENT_CONNECTED_STATE is 14, and inserting or removing a member renumbers
        /// every later one.
        /// </summary>
        AUTO_EVALUATE,
        /// <summary>
        /// Old style - Registers the present program
        /// Not applicable any more. 
        /// </summary>
        PROG_ASSIGNMENT,
        ENVIRONMENT_VALUES,
        AUDIBLE_PROG_RELATED_VALUES,
        PROG_INDEPENDENT_VALUES,
        AUDIBLE_GAIN,
        PERSITENT_ONLY,
        EVALUATE_ONLY,
        EVALUTATE_ONLY_AUDIBLE,
        AUDIBLE_ONLY,
        PROG_INDEPENDENT_AUDIBLE_VALUES,
        SIGNATURE_EFFECTS,
        MISCELLANEOUS_EFFECTS,
        CONTROL_TABLES,
        PERSISTENT_CONNECTED_STATE
    };

    /// <summary>
    /// eCHIP_FUNCTIONALITY
    /// </summary>
    public enum eCHIP_FUNCTIONALITY
    {
        /// <summary>
        /// These are the keys of IChipFunctionalityProvider.GetChipFunctionality and its
        /// ChipFunctionalityList.
        /// </summary>
        GENERAL_PURPOSE,
        ALL_PROGRAMS,
        PROGRAM,
        ENVIRONMENT,
        ACCOUSTICS,
        DATA_RECORDING,
    };

    /// <summary>
    /// eEFFECT_STATUS
    /// </summary>
    public enum eEFFECT_STATUS
    {
        /// <summary>
        /// OK is 0 and the errors run from -1 to -13, so any negative result from
        /// IEffect.SetEffectState is a failure.
        /// </summary>
        OK = 0,
        ERR_STATE_NOT_FOUD = -1,
        ERR_NO_REGION_FOUND = -2,
        ERR_NO_CHIP_ASSIGNED = -3,
        ERR_REGION_MISSING_IN_STATE = -4,
        ERR_REGION_NUMBER = -5,
        ERR_NO_REGION_FOUND_IN_STATE = -6,
        ERR_NO_STATE_IN_EFFECT = -7,
        ERR_EFFECT_IN_WRONG_FUNCTIONALITY = -8,
        ERR_REGION_MISSING_IN_EFFECT = -9,
        ERR_ADDING_EFFECT_REGION = -10,
        ERR_CREATING_EFFECT_FUNTIONALITY_LIST = -11,
        ERR_STATE_NOT_FOUND_IN_EFFECT = -12,
        ERR_EFFECT_NOT_FOUND_IN_FUNCTIONALITY = -13,
    };

    /// <summary>
    /// eCOMMUNICATION_ERRORS
    /// </summary>
    public enum eCOMMUNICATION_ERRORS
    {
        /// <summary>
        /// Unlike the signed error enums here, NO_ERROR is 0 and the failures are the positive
        /// values 1 to 17, so test against NO_ERROR rather than for a negative number.
        /// </summary>
        NO_ERROR,
        ERR_UNKNOWN,
        ERR_READ_EEPROM,
        ERR_READ_RAM,
        ERR_WRITE_EEPROM,
        ERR_WRITE_RAM,
        ERR_WRITE_EEPROM_BATTERY_LOW,
        ERR_COMMUNICATION_DEVICE_POWER_OFF,
        ERR_COMMUNCATION_DEVICE_BATTERY_LOW,
        ERR_COMMUNICATION_DEVICE_DISCONNECTED,
        ERR_CHIP_DISCONNECT,
        ERR_INVALID_INFO_INDEX,
        ERR_READ_RAM_TIMEOUT,
        ERR_READ_EEPROM_TIMEOUT,
        ERR_WRITE_RAM_TIMEOUT,
        ERR_WRITE_EEPROM_TIMEOUT,
        ERR_MEDIUM_LOGIN,
        ERR_COMMUNICATION_DEVICE_VERSION
    };

    /// <summary>
    /// eDATA_SOURCE
    /// </summary>
    public enum eDATA_SOURCE
    {
        /// <summary>
        /// LoadSettings, LoadOffChipSettings and RepairSettings in IChipSettings use this to say
        /// where their string argument comes from.
        /// </summary>
        STRING,
        RESOURCE,
        FULLPATH_FILE,
        DATA_DIRECTORY_FILE,
        DATA_BASE
    };

    /// <summary>
    /// eFITTING_MODE
    /// </summary>
    [Flags]
    public enum eFITTING_MODE
    {
        /// <summary>
        /// NORMAL is 0 and sets no bit, so test for EXCLUSIVE with a bitwise and rather than
        /// checking NORMAL as a flag.
        /// </summary>
        NORMAL = 0,
        EXCLUSIVE = 1,
    };

} // namespace Fusion
