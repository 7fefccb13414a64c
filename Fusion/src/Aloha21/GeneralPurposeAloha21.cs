/*
 * Runs general actions for an ALOHA21 chip: muting, short muting, freezing the gain controller,
 * setting and reading the fitting mode, building identification and device data, and writing the
 * brand byte into a layout. Changes are staged in the chip's RamWrite layout and pushed with
 * WriteRam or ApplyChanges. Reads first load chosen attributes from the device into the chip's Ram
 * layout and then take them from there. Identification and device info come from the EepromSimul
 * layout, not from the device. Test runs one of several diagnostic actions picked by number.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Collections.Generic;
using Fusion.Effects;
using Belmerex.Lego2mm2;
using Belverio.MemoryMaps.ALOHA01;
using Evvonex.Common;
using Belverio.MemoryMaps.ALOHA21;
using LogicalEepromLayout = Belverio.MemoryMaps.ALOHA21.LogicalEepromLayout;
using LogicalRamLayout = Belverio.MemoryMaps.ALOHA21.LogicalRamLayout;
using EepromPhysicalLayout = Belverio.MemoryMaps.ALOHA21.EepromPhysicalLayout;



namespace Fusion.Aloha21
{
    /// <summary>
    /// Support class controlling general purpose functions for the Aloha2104 Fusion chip 
    /// </summary>
    public class GeneralPurposeAloha21 : GeneralPurpose
    {
        #region Private Fields

        /// <summary>
        /// The chip passed to the constructor, held with its ALOHA21 type so members such as
        /// PIFCommands, Target and IChipSettings are reachable.
        /// </summary>
        Aloha21Chip _alohaChip;

        /// <summary>
        /// These three properties reread the chip's layouts on every access and cast with as, so
        /// they give null when the chip holds a layout of another type.
        /// </summary>
        private LogicalEepromLayout EepromSimul
        {
            get { return _alohaChip.EepromSimul as LogicalEepromLayout; }
        }

        /// <summary>
        /// Staging layout: values set here reach the device only when WriteRam or ApplyChanges
        /// runs.
        /// </summary>
        private LogicalRamLayout _ramWrite
        {
            get { return _alohaChip.RamWrite as LogicalRamLayout; }
        }

        /// <summary>
        /// Holds values read back from the device; it is current only for attributes just loaded by
        /// ReadAttributesListFromRam.
        /// </summary>
        private LogicalRamLayout _ramRead
        {
            get { return _alohaChip.Ram as LogicalRamLayout; }
        }


        #endregion

        #region Constructors

        /// <summary>
        /// Constructor initializing internal RAM variables.
        /// </summary>
        public GeneralPurposeAloha21(FusionChip fusionChip) : base(fusionChip)
        {
            // A chip of another type throws InvalidCastException here.
            _alohaChip = (Aloha21Chip)fusionChip;
        }

        #endregion


        #region Internal Functions

        /// <summary>
        /// Function that initialize Fusionchip before programming
        /// Settings that should be initialized should be implemented in this function
        /// </summary>
        internal override void Initialize()
        {
            base.Initialize();
        }

        #endregion


        #region Public Functions

		/// <summary>
        /// Apply AGC mute to chip.
        /// </summary>
        public override void DoMute(bool mute)
        {
            // Muting goes only through a PIF command; unmuting sends the PIF command and also
            // clears the mute-output flag that DoShortMute sets, so a normal unmute lifts a short
            // mute too.
            if (mute)
            {
                Log.DebugFlow("Mute {0}", _alohaChip.SideText);
                _alohaChip.PIFCommands.Mute(mute);
            }
            else
            {
                Log.DebugFlow("Unmute {0}", _alohaChip.SideText);
                _alohaChip.PIFCommands.Mute(mute);
                _ramWrite.Miscellaneous.Frontend_status.WindowRbh_control.MuteirqMute_output.RawValue.Scalar = 0;
            }

            // The RAM write runs in both branches, and only then is the mute state recorded in
            // ChipStatus.
            m_fusionChip.WriteRam();
            m_fusionChip.ChipStatus.SetMute(mute);
        }

        /// <summary>
        /// Apply ShortMute to chip.
        /// </summary>
        internal override void DoShortMute(bool mute)
        {
            // Short mute only sets the RAM mute-output flag to 1 or 0; it sends no PIF command and
            // does not update ChipStatus.
            if (mute)
            {
                Log.DebugFlow("Short Mute {0}", _alohaChip.SideText);
                _ramWrite.Miscellaneous.Frontend_status.WindowRbh_control.MuteirqMute_output.RawValue.Scalar = 1;
            }
            else
            {
                Log.DebugFlow("Short Unmute {0}", _alohaChip.SideText);
                _ramWrite.Miscellaneous.Frontend_status.WindowRbh_control.MuteirqMute_output.RawValue.Scalar = 0;
            }

            m_fusionChip.WriteRam();
        }

        /// <summary>
        /// Freeze/Unfreeze the output gain controller
        /// </summary>
        public override void FreezeGain(bool Freeze)
        {
            // Stop_filter_update is set to 1 to freeze and 0 to unfreeze; the value takes effect
            // with the WriteRam below.
            if (Freeze)
            {
                Log.DebugFlow("Freeze gain {0}", _alohaChip.SideText);
                _ramWrite.Fixed.Gainp_routing.WindowGainp_fd_fixed.Stop_filter_update.RawValue.Scalar = 1;
            }
            else
            {
                Log.DebugFlow("Unfreeze gain {0}", _alohaChip.SideText);
                _ramWrite.Fixed.Gainp_routing.WindowGainp_fd_fixed.Stop_filter_update.RawValue.Scalar = 0;
            }

            m_fusionChip.WriteRam();
        }

        /// <summary>
        /// Simulate a dummy HI Identification.
        /// </summary>
        public override void GetSimulateChipID(ref HIIdentification hiIdentification)
        {
            hiIdentification.Side = m_fusionChip.DefinedSide;
            byte[] family = new byte[2];
            hiIdentification.Clear();
            // All identification values come from the Device_id window of EepromSimul.
            hiIdentification.Manifacturer = (int)EepromSimul.Miscellaneous.Device_id.WindowDevice_id.Manufacturer_id.RawValue.Scalar;

            // The two family bytes carry both the HI number and the brand, which ExtractHINumber
            // and ExtractBrandID take apart; MakeBranding builds them with MergeBrandAndHiNumber.
            family[0] = (byte)EepromSimul.Miscellaneous.Device_id.WindowDevice_id.Family_id_b0.RawValue.Scalar;
            family[1] = (byte)EepromSimul.Miscellaneous.Device_id.WindowDevice_id.Family_id_b1.RawValue.Scalar;
            int family_id    = HIIdentification.ExtractHINumber(family);
            int brand_id     = HIIdentification.ExtractBrandID(family);
            hiIdentification.HINumber = family_id;
            hiIdentification.BrandID  = brand_id;

            // Target name, version and revision are filled in last from the same window.
            GetMMTarget(ref hiIdentification);
        }

        /// <summary>
        /// Simulate a dummy HW HW Device Info 
        /// </summary>
        public override void GetSimulateDeviceInfo(ref DeviceInfo deviceInfo)
        {
            uint[] serialNumber = new uint[4];
            serialNumber[0] = (uint)EepromSimul.Miscellaneous.Device_id.WindowDevice_id.Serial_number_b0.RawValue.Scalar;
            serialNumber[1] = (uint)EepromSimul.Miscellaneous.Device_id.WindowDevice_id.Serial_number_b1.RawValue.Scalar;
            serialNumber[2] = (uint)EepromSimul.Miscellaneous.Device_id.WindowDevice_id.Serial_number_b2.RawValue.Scalar;
            serialNumber[3] = (uint)EepromSimul.Miscellaneous.Device_id.WindowDevice_id.Serial_number_b3.RawValue.Scalar;

            // The four bytes are joined little-endian with b0 lowest: b0=0x78, b1=0x56, b2=0x34,
            // b3=0x12 give 0x12345678.
            uint device_serial_number = (((uint)(serialNumber[0]))
                                      | ((uint)(serialNumber[1])) << 8
                                      | ((uint)(serialNumber[2])) << 16
                                      | ((uint)(serialNumber[3])) << 24);
            deviceInfo.SerialNumber = device_serial_number;
            deviceInfo.PacketNumber = (uint)EepromSimul.Miscellaneous.Software_settings_validity.WindowVersioning.PacketNumberMajor.RawValue.Scalar;
            deviceInfo.MinorPacketNumber = (uint)EepromSimul.Miscellaneous.Software_settings_validity.WindowVersioning.PacketNumberMinor.RawValue.Scalar;

            // Any exception in the fallback is swallowed, leaving the Device_id serial, possibly
            // 0, in deviceInfo.
            try
            {
                // The resident serial number is used only when the Device_id serial is 0 and the
                // resident b0 attribute passes IsValid(0, 0).
                if ((deviceInfo.SerialNumber == 0) && EepromSimul.Miscellaneous.Resident_serial_number.WindowDevice_id_serial_number.Serial_number_b0.RawValue.IsValid(0, 0))
                {
                    serialNumber[0] = (uint)EepromSimul.Miscellaneous.Resident_serial_number.WindowDevice_id_serial_number.Serial_number_b0.RawValue.Scalar;
                    serialNumber[1] = (uint)EepromSimul.Miscellaneous.Resident_serial_number.WindowDevice_id_serial_number.Serial_number_b1.RawValue.Scalar;
                    serialNumber[2] = (uint)EepromSimul.Miscellaneous.Resident_serial_number.WindowDevice_id_serial_number.Serial_number_b2.RawValue.Scalar;
                    serialNumber[3] = (uint)EepromSimul.Miscellaneous.Resident_serial_number.WindowDevice_id_serial_number.Serial_number_b3.RawValue.Scalar;

                    device_serial_number = (((uint)(serialNumber[0]))
                                              | ((uint)(serialNumber[1])) << 8
                                              | ((uint)(serialNumber[2])) << 16
                                              | ((uint)(serialNumber[3])) << 24);
                    deviceInfo.SerialNumber = device_serial_number;
                }
            }
            catch
            { }
        }

        /// <summary>
        /// Set the fitting mode
        /// </summary>
        public override void SetFittingMode(eFITTING_MODE fittingMode)
        {
            Log.DebugFlow("Set fitting mode {0} {1}", fittingMode.ToString(), _alohaChip.SideText);
            // The enum is stored as its number, then ApplyChanges with the AUDIBLE_ONLY strategy
            // pushes the staged change.
            _ramWrite.Fixed.Software_fixed.WindowSoftware_flag.Fitting_mode.RawValue.Scalar = (uint)fittingMode;
            _alohaChip.ApplyChanges(eAPPLY_CHANGES_STRATEGY.AUDIBLE_ONLY);
        }

        /// <summary>
        /// Get the current fitting mode
        /// </summary>
        public override eFITTING_MODE GetFittingMode()
        {
            // Only the fitting-mode attribute is read from the device into the Ram layout before
            // its value is taken.
            AttributeList attributeList = new AttributeList();

            attributeList.Clear();
            attributeList.Add(_ramRead.Fixed.Software_fixed.WindowSoftware_flag.Fitting_mode);
            _alohaChip.ReadAttributesListFromRam(attributeList);

            // A raw value that is not a defined eFITTING_MODE, e.g. 99 when no member has that
            // number, falls back to NORMAL.
            eFITTING_MODE retVal = eFITTING_MODE.NORMAL;
            uint u = _ramRead.Fixed.Software_fixed.WindowSoftware_flag.Fitting_mode.RawValue.Scalar;
            if (System.Enum.IsDefined(typeof(eFITTING_MODE), (eFITTING_MODE)u))
            {
                retVal = (eFITTING_MODE)u;
            }
            return retVal;
        }


        /// <summary>
        /// Fill Target information from EEUROM 
        /// </summary>
        private void GetMMTarget(ref HIIdentification hiIdentification)
        {
            System.Text.StringBuilder TargetName = new System.Text.StringBuilder();
            // Walks the Device_id window's attributes in enumeration order, with i counting from
            // 1.
            System.Collections.IEnumerator enu = EepromSimul.Miscellaneous.Device_id.WindowDevice_id.GetEnumerator();
            int i = 0;
            while (enu.MoveNext())
            {
                i++;
                IAttributeScalarReadWrite att = (IAttributeScalarReadWrite)enu.Current;
                // Only positions 13 through 38 (26 attributes) form the name, one character per
                // attribute. Zero values are skipped rather than ending the string, so values 65,
                // 0, 66 give "AB".
                if ((i > 12) && (i < 39) && (att.RawValue.Scalar != 0))
                {
                    TargetName.Append((char)att.RawValue.Scalar);
                }
            }
            hiIdentification.TargetName = TargetName.ToString();
            hiIdentification.TargetVersion = (int)EepromSimul.Miscellaneous.Device_id.WindowDevice_id.Core_00_version.RawValue.Scalar;
            hiIdentification.TargetRevision = (int)EepromSimul.Miscellaneous.Device_id.WindowDevice_id.Core_01_revision.RawValue.Scalar;
        }

        /// <summary>
        /// Store BarndId into Eeprom
        /// </summary>
        protected internal override void MakeBranding(HIIdentification hiIdentification, Belmerex.Lego2mm2.LogicalEepromLayout layout)
        {
            byte[] family;
            // Only byte 1 of the merged family bytes is stored, into Family_id_b1 of the given
            // layout, and Family_id_b0 is left as it is; a result shorter than two bytes writes
            // nothing.
            family = HIIdentification.MergeBrandAndHiNumber(hiIdentification.BrandID, hiIdentification.HINumber);
            if (family.Length > 1)
            {
                ((LogicalEepromLayout)layout).Miscellaneous.Device_id.WindowDevice_id.Family_id_b1.RawValue.Scalar = (uint)family[1];
            }
        }


        /// <summary>
        /// Runs the diagnostic action chosen by TestType. Each check tests a distinct value, so at
        /// most one runs, and an unmatched value does nothing and returns an empty string.
        /// </summary>
        public string Test(int TestType, string testParam)
        {
            string result = "";

            if (TestType == 2)
            {
                // Sets entry 15 of the first program's control vector in EepromSimul, then writes
                // the EEPROM layout.
                EepromSimul.PhysicalPrograms[0].ControlVector[15] = 18 + 128;
                m_fusionChip.WriteEeprom(false);
            }

            if (TestType == 3)
            {
                XmlSerializer xs = new XmlSerializer(m_fusionChip.EepromSimul.GetType());
                FileStream fileStream = new FileStream("MemorySetting.xml", System.IO.FileMode.Open, FileAccess.Read);
                fileStream.Close();
            }

            if (TestType == 4)
            {
                EepromSimul.Modes[0].ControlVector[0] = 22 + 128;
            }


            // Types 5 and 6 write 4 or 1 into element 1 of the fixed Pst_normal raw value, then
            // write the EEPROM.
            if ((TestType == 5))
            {
                EepromSimul.Fixed.Pst_fixed.WindowProgCtrl_fixed.Pst_normal.RawValue[1] = 4;
                m_fusionChip.WriteEeprom(false);
            }
            if ((TestType == 6))
            {
                EepromSimul.Fixed.Pst_fixed.WindowProgCtrl_fixed.Pst_normal.RawValue[1] = 1;
                m_fusionChip.WriteEeprom(false);
            }


            // Copies the control settings of EepromSimul into a new logical EEPROM layout and
            // marks it invalid. It then sets one mode entry and converts the layout with the
            // target's Logical2Physical. Finally it walks segment 3 and writes a new RAM layout to
            // the target.
            if (TestType == 7)
            {
                EepromSimul.Modes[0].ControlVector[0] = 23 + 128;

                EepromPhysicalLayout eepLayout = new EepromPhysicalLayout();
                LogicalEepromLayout eepLog = new LogicalEepromLayout();
                LogicalRamLayout ramLog = new LogicalRamLayout();


                eepLog.CopyControlFrom(m_fusionChip.EepromSimul);
                eepLog.SetInvalid();

                eepLog.Modes[0].ControlVector[0] = 23 + 128;

                _alohaChip.Target.L2P.Logical2Physical(eepLog, eepLayout);

                PhysicalSegment seg = eepLayout[3];
                foreach (PhysicalRegister physReg in seg)
                {
                }


                m_fusionChip.Target.WriteRAM(ramLog);

            }


            // Only this type assigns result, from a StringWriter wrapped by an XmlTextWriter.
            if (TestType == 8)
            {
                {
                    StringWriter stringWriter = new System.IO.StringWriter();
                    XmlTextWriter xmlWriter = new XmlTextWriter(stringWriter);

                    xmlWriter.Formatting = Formatting.Indented;

                    xmlWriter.Formatting = Formatting.Indented;
                    result = stringWriter.ToString();
                }
            }

            if (TestType == 9)
            {
                XmlDocument testXmlDoc = new XmlDocument();
                // Malformed XML in testParam throws XmlException out of Test.
                testXmlDoc.LoadXml(testParam);
                XmlElement rootElem = testXmlDoc.DocumentElement;

                System.Xml.XPath.IXPathNavigable nav = rootElem.CreateNavigator();
            }

            if (TestType == 10)
            {
                // 99 stays when testParam cannot be converted; a null testParam converts to 0.
                uint value = 99;
                try
                {
                    value = Convert.ToUInt32(testParam);
                }
                catch
                {
                }
                EepromSimul.Miscellaneous.Software_audiology.WindowMiscellaneous.VCRange.RawValue.Scalar = value;
                EepromSimul.Miscellaneous.Software_audiology.WindowMiscellaneous.VCRange.InterpretedValue.Scalar = EepromSimul.Miscellaneous.Software_audiology.WindowMiscellaneous.VCRange.InterpretedValue.Scalar;
            }

            if (TestType == 11)
            {
                LogicalRamLayout ramLog = _alohaChip.Ram as LogicalRamLayout;
                LogicalEepromLayout eepLog = _alohaChip.Eeprom as LogicalEepromLayout;
                LogicalEepromLayout eepLogSimul = _alohaChip.EepromSimul as LogicalEepromLayout;

                // Passes the VCRange attribute of Eeprom and of EepromSimul to
                // ReadEEPROMAttributesList, then reuses the first list to read Current_program
                // with ReadRAMAttributes.
                AttributeList eepromAttributeList = new AttributeList();

                eepromAttributeList.Clear();
                eepromAttributeList.Add(eepLog.Miscellaneous.Software_audiology.WindowMiscellaneous.VCRange);
                AttributeList eepromSimulAttributeList = new AttributeList();
                eepromSimulAttributeList.Clear();
                eepromSimulAttributeList.Add(eepLogSimul.Miscellaneous.Software_audiology.WindowMiscellaneous.VCRange);
                m_fusionChip.ReadEEPROMAttributesList(eepromAttributeList, eepromSimulAttributeList);

                eepromAttributeList.Clear();
                eepromAttributeList.Add(ramLog.Fixed.Mcs_internal.WindowMcsp_internal.Current_program);
                m_fusionChip.ReadRAMAttributes(eepromAttributeList);
            }

            if (TestType == 12)
            {
                // Loads off-chip settings from the named file, treated as a full path.
                _alohaChip.IChipSettings.LoadOffChipSettings("Pharos505DM_OffChipSettings.xml", eDATA_SOURCE.FULLPATH_FILE);
            }

            return result;
        }

        #endregion

    }
}
