/*
 * Implements Aloha22-specific chip operations over the chip's logical RAM and EEPROM layouts:
 * mute, short mute, gain freeze, fitting mode, and identity and device information read from the
 * simulated EEPROM. Operations that change behaviour set a field on the RamWrite layout and then
 * send it with WriteRam or ApplyChanges. Reads go through the Ram layout after
 * ReadAttributesListFromRam. Identification is built from the Device_id window: the two family
 * bytes yield the HI number and brand, and a run of enumerated window attributes yields the target
 * name. A Test method dispatches on a number to run one of several operations on the simulated
 * layouts.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml.Serialization;
using System.IO;
using System.Xml;
using System.Reflection;
using Evvonex.Common;
using Belmerex.Lego2mm2;
using Belverio.MemoryMaps.ALOHA22;
using LogicalEepromLayout = Belverio.MemoryMaps.ALOHA22.LogicalEepromLayout;
using LogicalRamLayout = Belverio.MemoryMaps.ALOHA22.LogicalRamLayout;
using EepromPhysicalLayout = Belverio.MemoryMaps.ALOHA22.EepromPhysicalLayout;

////////////////////////////////////////////////////////////////////////////////////////////////
//
//  DESCRIPTION (max 15 lines):
//
// Aloha22LogicalValues.cs 
// 
////////////////////////////////////////////////////////////////////////////////////////////////
namespace Fusion.Aloha22
{
  /// <summary>
  /// Aloha22 implementation of the general-purpose chip operations, bound to one Aloha22Chip for
  /// its lifetime.
  /// </summary>
  public class GeneralPurposeAloha22 : GeneralPurpose
  {
    #region Constructors
    private Aloha22Chip _alohaChip;

    public GeneralPurposeAloha22(FusionChip fusionChip) :
      base(fusionChip)
    {
      // The cast throws InvalidCastException when the chip passed in is not an Aloha22Chip, so
      // construction fails early instead of on first use.
      this._alohaChip = (Aloha22Chip)fusionChip;
    }
    #endregion

    #region Properties
    /// <summary>
    /// Each access re-reads the chip's current layout and casts it with as, so it yields null if
    /// that layout is not the Aloha22 type.
    /// </summary>
    private LogicalEepromLayout EepromSimul
    {
      get
      {
        return this._alohaChip.EepromSimul as LogicalEepromLayout;
      }
    }

    /// <summary>
    /// This is the layout that the mute, short-mute and freeze methods modify before calling
    /// WriteRam.
    /// </summary>
    private LogicalRamLayout _ramWrite
    {
      get
      {
        return this._alohaChip.RamWrite as LogicalRamLayout;
      }
    }

    /// <summary>
    /// This layout receives values read back from the chip, for example by GetFittingMode after
    /// ReadAttributesListFromRam.
    /// </summary>
    private LogicalRamLayout _ramRead
    {
      get
      {
        return this._alohaChip.Ram as LogicalRamLayout;
      }
    }

    #endregion

    #region Aloha10Design specials

    /// <summary>
    /// No Aloha22-specific setup is done; initialisation is left entirely to the base class.
    /// </summary>
    internal override void Initialize()
    {
      base.Initialize();
    }

    /// <summary>
    /// Both branches send the PIF mute command. Unmuting also clears the short-mute output flag
    /// that DoShortMute sets, so a pending short mute cannot outlast a full unmute.
    /// </summary>
    public override void DoMute(bool mute)
    {
      if (mute)
      {
        Log.DebugFlow("Mute " + this._alohaChip.SideText);
        this._alohaChip.PIFCommands.Mute(mute);
      }
      else
      {
        Log.DebugFlow("Unmute " + this._alohaChip.SideText);
        // mute is released after updating of blomgack, AGCo etc.
        this._alohaChip.PIFCommands.Mute(mute);
        // stop short mute
        this._ramWrite.Miscellaneous.Frontend_status.WindowRbh_control.MuteirqMute_output.RawValue.Scalar = 0;
      }
      // WriteRam sends the cleared flag on unmute, and the mute state is recorded in ChipStatus
      // only after that write.
      this.m_fusionChip.WriteRam();
      this.m_fusionChip.ChipStatus.SetMute(mute);

    }

    // added medthod used to do short mutes in the 16 KHz processing.
    internal override void DoShortMute(bool mute)
    {
      // Only the short-mute flag is set or cleared here; no PIF command is sent and ChipStatus is
      // left unchanged, unlike DoMute.
      if (mute)
      {
        Log.DebugFlow("Short Mute " + this._alohaChip.SideText);
        this._ramWrite.Miscellaneous.Frontend_status.WindowRbh_control.MuteirqMute_output.RawValue.Scalar = 1;

      }
      else
      {
        Log.DebugFlow("Short Unmute " + this._alohaChip.SideText);
        this._ramWrite.Miscellaneous.Frontend_status.WindowRbh_control.MuteirqMute_output.RawValue.Scalar = 0;

      }
      this.m_fusionChip.WriteRam();
    }

    /// <summary>
    /// Do freeze the gain calculations inside the chip. 
    /// The freeze command will hold the gain at it's current gain setting inside the chip.
    /// This command differ pr. chip architecture. 
    /// </summary>
    /// <param name="Freeze">True = freeze the gain calculations,
    /// false = go back to normal processing</param>
    public override void FreezeGain(bool Freeze)
    {
      // Stop_filter_update is 1 while the gain is frozen and 0 for normal processing, and WriteRam
      // then sends the value.
      if (Freeze)
      {
        Log.DebugFlow("Freeze gain " + this._alohaChip.SideText);
        this._ramWrite.Fixed.Gainp_routing.WindowGainp_fd_fixed.Stop_filter_update.RawValue.Scalar = 1;
      }
      else
      {
        Log.DebugFlow("Unfreeze gain " + this._alohaChip.SideText);
        this._ramWrite.Fixed.Gainp_routing.WindowGainp_fd_fixed.Stop_filter_update.RawValue.Scalar = 0;
      }
      this.m_fusionChip.WriteRam();
    }

    
    /// <summary>
    /// All identity fields come from the simulated EEPROM, not from the chip.
    /// </summary>
    public override void GetSimulateChipID(ref HIIdentification hiIdentification)
    {
      hiIdentification.Side = this.m_fusionChip.DefinedSide;

      // Family_id_b0 and Family_id_b1 are decoded together by HIIdentification into the HI number
      // and brand ID. MakeBranding writes only the b1 byte back.
      byte[] bytes = new byte[2];
      hiIdentification.Clear();
      hiIdentification.Manifacturer = (int) this.EepromSimul.Miscellaneous.Device_id.WindowDevice_id.Manufacturer_id.RawValue.Scalar;

      bytes[0] = (byte)EepromSimul.Miscellaneous.Device_id.WindowDevice_id.Family_id_b0.RawValue.Scalar;
      bytes[1] = (byte)EepromSimul.Miscellaneous.Device_id.WindowDevice_id.Family_id_b1.RawValue.Scalar;
      int hiNumber = (int)HIIdentification.ExtractHINumber(bytes);
      int brandId = (int)HIIdentification.ExtractBrandID(bytes);      
      hiIdentification.HINumber = hiNumber;
      hiIdentification.BrandID = brandId;
      
      // The target name, version and revision are filled in last, after Clear has run.
      this.GetMMTarget(ref hiIdentification);
    }

    /// <summary>
    /// The serial number is assembled little-endian from four Device_id fields. For example,
    /// b0=0x78, b1=0x56, b2=0x34 and b3=0x12 give 0x12345678.
    /// </summary>
    public override void GetSimulateDeviceInfo(ref DeviceInfo deviceInfo)
    {
      uint[] bytes = new uint[4];

      bytes[0] = this.EepromSimul.Miscellaneous.Device_id.WindowDevice_id.Serial_number_b0.RawValue.Scalar;
      bytes[1] = this.EepromSimul.Miscellaneous.Device_id.WindowDevice_id.Serial_number_b1.RawValue.Scalar;
      bytes[2] = this.EepromSimul.Miscellaneous.Device_id.WindowDevice_id.Serial_number_b2.RawValue.Scalar;
      bytes[3] = this.EepromSimul.Miscellaneous.Device_id.WindowDevice_id.Serial_number_b3.RawValue.Scalar;
      uint serialNumber = (uint) (bytes[0] | (bytes[1] << 8) | (bytes[2] << 16) | (bytes[3] << 24));

      deviceInfo.SerialNumber = serialNumber;
      // The major and minor packet numbers come from the Versioning window of the simulated
      // EEPROM.
      deviceInfo.PacketNumber = this.EepromSimul.Miscellaneous.Software_settings_validity.WindowVersioning.PacketNumberMajor.RawValue.Scalar;
      deviceInfo.MinorPacketNumber = this.EepromSimul.Miscellaneous.Software_settings_validity.WindowVersioning.PacketNumberMinor.RawValue.Scalar;
      // Replace with values from resident (branding) information.
      try
      {
        // The resident serial number is used only when the Device_id serial is zero and its first
        // byte is valid. Any exception is discarded, which leaves the Device_id values in place.
        if ((deviceInfo.SerialNumber == 0) && (this.EepromSimul.Miscellaneous.Resident_serial_number.WindowDevice_id_serial_number.Serial_number_b0.RawValue.IsValid()))
        {
          bytes[0] = this.EepromSimul.Miscellaneous.Resident_serial_number.WindowDevice_id_serial_number.Serial_number_b0.RawValue.Scalar;
          bytes[1] = this.EepromSimul.Miscellaneous.Resident_serial_number.WindowDevice_id_serial_number.Serial_number_b1.RawValue.Scalar;
          bytes[2] = this.EepromSimul.Miscellaneous.Resident_serial_number.WindowDevice_id_serial_number.Serial_number_b2.RawValue.Scalar;
          bytes[3] = this.EepromSimul.Miscellaneous.Resident_serial_number.WindowDevice_id_serial_number.Serial_number_b3.RawValue.Scalar;
          serialNumber = (uint)(bytes[0] | (bytes[1] << 8) | (bytes[2] << 16) | (bytes[3] << 24));

          deviceInfo.SerialNumber = serialNumber;
        }
      }
      catch (Exception) { }
    }

    /// <summary>
    /// the idea is to set up FW to support Factory test limits while famitting.
    /// However during these special conditions the limits should be different that under factory test
    /// </summary>

    public override void SetFittingMode(eFITTING_MODE fittingMode)
    {
      // The enum value is stored raw, then ApplyChanges with AUDIBLE_ONLY pushes it instead of
      // WriteRam.
      Log.DebugFlow("Set fitting mode " + fittingMode.ToString() + " " + this._alohaChip.SideText);
      this._ramWrite.Fixed.Software_fixed.WindowSoftware_flag.Fitting_mode.RawValue.Scalar = (uint)fittingMode;
      this._alohaChip.ApplyChanges(eAPPLY_CHANGES_STRATEGY.AUDIBLE_ONLY);
    }

    /// <summary>
    /// Only the fitting-mode attribute is read back from chip RAM. A raw value that is not a member
    /// of eFITTING_MODE falls back to NORMAL.
    /// </summary>
    public override eFITTING_MODE GetFittingMode()
    {
      AttributeList attributesToRead = new AttributeList();
      attributesToRead.Clear();

      attributesToRead.Add(this._ramRead.Fixed.Software_fixed.WindowSoftware_flag.Fitting_mode);
      this._alohaChip.ReadAttributesListFromRam(attributesToRead);

      eFITTING_MODE retVal = eFITTING_MODE.NORMAL;
      uint val = this._ramRead.Fixed.Software_fixed.WindowSoftware_flag.Fitting_mode.RawValue.Scalar;

      if (Enum.IsDefined(typeof(eFITTING_MODE), (eFITTING_MODE)val))
      {
        retVal = (eFITTING_MODE)val;
      }
      return retVal;
    }

    #endregion

    #region private methods
    // need the general method to get MM names.
    private void GetMMTarget(ref HIIdentification hiIdentification)
    {
      // Each attribute of the Device_id window is visited in enumeration order, and non-zero
      // scalars at certain positions are appended as characters.
      System.Text.StringBuilder target = new System.Text.StringBuilder();
      System.Collections.IEnumerator attributeEnumerator = this.EepromSimul.Miscellaneous.Device_id.WindowDevice_id.GetEnumerator();
      // ix is incremented before the test, so it holds the one-based position of the current
      // attribute. Positions 13 to 38 give at most 26 characters.
      int ix = 0;
      while (attributeEnumerator.MoveNext())
      {
        ix++;
        IAttributeScalarReadWrite attr = (IAttributeScalarReadWrite)attributeEnumerator.Current;
        // skip bytes 13 .. 38 are the target version name, while the preceding can be a serial number
        if (ix > 12 && ix < 39 && attr.RawValue.Scalar != 0)
        {
          // Each scalar becomes a char directly, and zero values are left out so padding does not
          // appear in the name.
          target.Append((char)attr.RawValue.Scalar);
        }
      }
      
      hiIdentification.TargetName = target.ToString();
      hiIdentification.TargetVersion = (int) this.EepromSimul.Miscellaneous.Device_id.WindowDevice_id.Core_00_version.RawValue.Scalar;
      hiIdentification.TargetRevision = (int)this.EepromSimul.Miscellaneous.Device_id.WindowDevice_id.Core_01_revision.RawValue.Scalar;
    }

    /// <summary>
    /// Make branding information into chip.
    /// </summary>
    /// <remarks>Used for simulation only</remarks>
    protected internal override void MakeBranding(HIIdentification hiIdentification, Belmerex.Lego2mm2.LogicalEepromLayout layout)
    {
      // Only bytes[1] is written, into Family_id_b1, and Family_id_b0 is left untouched. A merge
      // result of zero or one byte writes nothing.
      byte[] bytes = HIIdentification.MergeBrandAndHiNumber(hiIdentification.BrandID, hiIdentification.HINumber);
      // accept resonably short lists of bytes only
      // Len use was not valid.
      if (bytes.Length > 1)
      {
        (layout as LogicalEepromLayout).Miscellaneous.Device_id.WindowDevice_id.Family_id_b1.RawValue.Scalar = bytes[1];
      }
    }

    #endregion //

    /// <summary>
    /// Only the TestType 8 branch assigns the returned string; every other value, including ones
    /// without a branch, returns an empty string.
    /// </summary>
    public string Test(int TestType, string testParam)
    {
      string OuputString = "";
      if (TestType == 2)
      {
        // Writes directly into the simulated control vector of the first program at zero-based
        // index 15, then WriteEeprom sends it to the simulation.
        EepromSimul.PhysicalPrograms[0].ControlVector[15] = 146;
        this.m_fusionChip.WriteEeprom();  // to simulation

      }
      else if (TestType == 3)
      {
        Type EepromSimulType = this.m_fusionChip.EepromSimul.GetType();
        XmlSerializer serializer = new XmlSerializer(EepromSimulType);
        // The FileStream constructor throws when MemorySetting.xml is not found in the current
        // directory.
        FileStream myFileStream = new FileStream("MemorySetting.xml", FileMode.Open, FileAccess.Read);
        myFileStream.Close();
      }
      else if (TestType == 4)
      {
        EepromSimul.Modes[0].ControlVector[0] = 150;
      }
      else if (TestType == 5)
      {
        // Sets element 1 of the raw Pst_normal value in the simulated EEPROM. Type 6 below writes
        // 1 to the same element.
        EepromSimul.Fixed.Pst_fixed.WindowProgCtrl_fixed.Pst_normal.RawValue[1] = 4;
        this.m_fusionChip.WriteEeprom();  // to simulation
      }
      else if (TestType == 6)
      {
        EepromSimul.Fixed.Pst_fixed.WindowProgCtrl_fixed.Pst_normal.RawValue[1] = 1;
        this.m_fusionChip.WriteEeprom();  // to simulation
      }
      else if (TestType == 7) // this takes a control vector of the EEPROM and updtae the RAM according to the simulation.  
      {
        ((LogicalEepromLayout)this.EepromSimul).Modes[0].ControlVector[0] = 151;
        // Builds fresh physical, logical and RAM layouts instead of modifying the chip's own.
        // Control data is copied from the simulation, SetInvalid is called, and only then is the
        // one mode entry set.
        EepromPhysicalLayout eepromPhysicalLayout = new EepromPhysicalLayout();
        LogicalEepromLayout eepromlayout = new LogicalEepromLayout();
        LogicalRamLayout ram = new LogicalRamLayout();

        eepromlayout.CopyControlFrom(m_fusionChip.EepromSimul);
        eepromlayout.SetInvalid();
        eepromlayout.Modes[0].ControlVector[0] = 151;
        // convert that to a ram layout
        this._alohaChip.Target.L2P.Logical2Physical(eepromlayout, eepromPhysicalLayout);
        // Physical segment 3 is taken from the converted layout.
        PhysicalSegment ramSegmnet = eepromPhysicalLayout[3];
        foreach (PhysicalRegister pr in ramSegmnet)
        {
        }
        
        // then write that to the simulation
        this.m_fusionChip.Target.WriteRAM(ram);
      }
      else if (TestType == 8)
      {
        StringWriter textWriter = new StringWriter();
        XmlTextWriter xmltext = new XmlTextWriter(textWriter);
        xmltext.Formatting = Formatting.Indented;
        xmltext.Formatting = Formatting.Indented;
        OuputString = textWriter.ToString();
      }
      else if (TestType == 9) // used for testing the timing feature
      {
        XmlDocument doc = new XmlDocument();
        // A null resolver stops LoadXml from fetching external resources referenced by testParam.
        doc.XmlResolver = null;
        // Malformed testParam makes LoadXml throw an XmlException, and this method does not catch
        // it.
        doc.LoadXml(testParam);
        XmlElement elm = doc.DocumentElement;
        elm.CreateNavigator();
      }
      else if (TestType == 10)
      {
        // Non-numeric or out-of-range text keeps the default of 99. For example, "abc" and "-1"
        // both leave 99, while a null string converts to 0.
        uint val = 99;
        try
        {
          val = System.Convert.ToUInt32(testParam);
        }
        catch (Exception)
        {
          // ignore and use default 99
        }
        EepromSimul.Miscellaneous.Software_audiology.WindowMiscellaneous.VCRange.RawValue.Scalar = val;
        EepromSimul.Miscellaneous.Software_audiology.WindowMiscellaneous.VCRange.InterpretedValue.Scalar = 
          EepromSimul.Miscellaneous.Software_audiology.WindowMiscellaneous.VCRange.InterpretedValue.Scalar;
      }
      else if ( TestType == 11)
      {
        // The VCRange attribute is read from chip EEPROM, with the simulated EEPROM's VCRange
        // listed for update, and then the current program is read from chip RAM.
        LogicalRamLayout ram = this._alohaChip.Ram as LogicalRamLayout;
        LogicalEepromLayout eeprom = this._alohaChip.Eeprom as LogicalEepromLayout;
        LogicalEepromLayout eepromSimul = this._alohaChip.EepromSimul as LogicalEepromLayout;

        AttributeList attributesToRead = new AttributeList();
        attributesToRead.Clear();
        attributesToRead.Add(eeprom.Miscellaneous.Software_audiology.WindowMiscellaneous.VCRange);

        AttributeList attributesToUpdate = new AttributeList();
        attributesToUpdate.Clear();
        attributesToUpdate.Add(eepromSimul.Miscellaneous.Software_audiology.WindowMiscellaneous.VCRange);

        this.m_fusionChip.ReadEEPROMAttributesList(attributesToRead, attributesToUpdate);

        attributesToRead.Clear();
        attributesToRead.Add(ram.Fixed.Mcs_internal.WindowMcsp_internal.Current_program);
        this.m_fusionChip.ReadRAMAttributes(attributesToRead);
      }
      else if ( TestType == 12 )
      {
        // The off-chip settings file is loaded with FULLPATH_FILE, so the name is used as a path,
        // here relative to the working directory.
        _alohaChip.IChipSettings.LoadOffChipSettings(
          "Pharos505DM_OffChipSettings.xml", 
           eDATA_SOURCE.FULLPATH_FILE);
      }
      return OuputString;
    }
  }
}
