/*
 * Describes how a host talks to hearing instruments: connection states per side, connection error
 * codes, instrument styles and programming media, identification and device-info contracts, and
 * the ICommunicationDevice interface. That interface connects and disconnects over a chosen medium
 * and side, reads chip identities, detects media and wireless chips, and reports communication
 * errors. StatusChange is the callback shape for a new connection status.
 */
using System;
using Belmerex.BaseTypes;




namespace Fusion
{
    /// <summary>
    /// Left and right are separate states, with BOTH_CONNECTED for the case where both sides are
    /// linked.
    /// </summary>
    public enum eCONNECTION_STATUS
    {
        NOT_CONECTED,
        LEFT_CONNECTED,
        RIGHT_CONNECTED,
        BOTH_CONNECTED,
    };
    /// <summary>
    /// Connection Error 
    /// </summary>
    public enum eCONNECTION_ERRORS
    {
        /// <summary>
        /// OK is 0 and every mismatch code is negative, so a test for a value below zero catches
        /// any of them.
        /// </summary>
        OK = 0,
        TARGET_NAME_MISMATCH = -1,
        LEFT_RIGHT_MISMATCH = -2,
        TARGET_VERSION_MISMATCH = -3,
        HI_NUMBER_MISMATCH = -4,
        SIDE_MISMATCH = -5,
    };

    /// <summary>
    /// Each style is its own bit, so styles combine: BTE | CIC is 1 + 2 = 3, and ICE adds 4.
    /// </summary>
    [Flags]
    public enum eHI_STYLES
    {
        BTE = 0x0001,
        CIC = 0x0002,
        ICE = 0x0004,
    };

    [Flags]
    public enum eHI_SUBFAMILIES
    {
        /// <summary>
        /// As the only member with no explicit value, SPECIAL is 0, which under Flags means no bit
        /// is set.
        /// </summary>
        SPECIAL,
    };

    /// <summary>
    /// ePRG_MEDIUM
    /// </summary>
    public enum ePRG_MEDIUM
    {
        /// <summary>
        /// AUTO comes first and so is the value 0 and the default of an unset field.
        /// </summary>
        AUTO,
        HIPRO,
        NOAHLINK,
        WAM,
        HIIF,
        EXPRESSLINK,
        SIMUL,
        CONNECTLINK,
    };

    public interface IHIIdentification
    {
        string TargetName { get; set; }
        int TargetVersion { get; set; }
        int Manifacturer { get; set; }
        int HINumber { get; set; }
        int BrandID { get; set; }
        BaseSide Side { get; set; }
        int TargetRevision { get; set; }
    }

    internal interface IDeviceInfo
    {
        uint SerialNumber { get; }
        uint PacketNumber { get; }
    }

    internal interface IProgMediumInfo
    {
        string Name { get; }
        string NameExtention { get; }
        string SerialNumber { get; }
        ePRG_MEDIUM MediumType { get; }
        string FirmwareVersion { get; }
        string DriverVersion { get; }
    }

    internal interface IWirelessChipInfo
    {
        long WirelessChipID { get; }
        int VendorID { get; }
        eSIDE Side { get; }
    }

    /// <summary>
    /// ConnectHI and DisconnectHI each have an overload taking eCONNECTION_TYPE; the overloads
    /// without it don't name a type.
    /// </summary>
    public interface ICommunicationDevice
    {
        ePRG_MEDIUM Medium { get; }
        eCONNECTION_STATUS ConnectionStatus { get; }
        eCONNECTION_STATUS MediumStatus { get; }
        bool ConnectHI(ePRG_MEDIUM PrgMedium, eSIDE connectSide);
        bool ConnectHI(ePRG_MEDIUM PrgMedium, eSIDE connectSide, eCONNECTION_TYPE connectionType);
        void DisconnectHI();
        void DisconnectHI(eCONNECTION_TYPE disconnectionType);
        HIIdentification GetLeftChipID();
        HIIdentification GetRightChipID();
        DeviceInfo GetDeviceInfo(eSIDE side);
        int DetectProgMedium();
        ProgMediumInfo GetProgMediumInfo(int mediumIndex);
        /// <summary>
        /// With throwException false the caller receives the code; eCOMMUNICATION_ERRORS uses
        /// NO_ERROR for success.
        /// </summary>
        eCOMMUNICATION_ERRORS HasCommunicationError(bool throwException);
        int DetectWirelessChips(ePRG_MEDIUM PrgMedium);
        void SetWirelessChipSides(long WamSnLeft, long WamSnRight);
        WirelessChipInfo GetWirelessChipInfo(int chipIndex);
        int NumberOfWirelessDevices { get; }
        long WamIDLeft { get; }
        long WamIDRight { get; }
        void ChangeWirelessChipSide();
        bool FullDisconnectNeeded();
        void ResetProtocolParameters();
        /// <summary>
        /// Takes one of the ePROTOCOL_PARAMETERS clock settings.
        /// </summary>
        bool ApplyBestCommunicationParam(ePROTOCOL_PARAMETERS protocolParameter);
    }



    public delegate void StatusChange(eCONNECTION_STATUS _connectionStatus);



} // namespace Fusion
