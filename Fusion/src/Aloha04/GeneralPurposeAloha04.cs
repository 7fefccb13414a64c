using ZALRENO.Common;
using ZALRENO.MemoryMaps.Wind02;
using Belverio.MemoryMaps.ALOHA04;

using Belmerex.Lego2mm2;

using Log = Evvonex.Common.Log;

namespace Fusion.Aloha04
{
    /// <summary> 
    /// Aloha04 general chip logic.
    /// </summary> 
    public class GeneralPurposeAloha04 : GeneralPurpose
    {
        private Aloha04Chip _alohaChip;
        
        private Belverio.MemoryMaps.ALOHA04.LogicalEepromLayout EepromSimul
        {
            get { return _alohaChip.EepromSimul as Belverio.MemoryMaps.ALOHA04.LogicalEepromLayout; }
        }

        private Belverio.MemoryMaps.ALOHA04.LogicalRamLayout _ramWrite
        {
            get { return _alohaChip.RamWrite as Belverio.MemoryMaps.ALOHA04.LogicalRamLayout; }
        }

        private Belverio.MemoryMaps.ALOHA04.LogicalRamLayout _ramRead
        {
            get { return _alohaChip.Ram as Belverio.MemoryMaps.ALOHA04.LogicalRamLayout; }
        }

        /// <summary> 
        /// Constructor.
        /// </summary>
        /// <param name="fusionChip">Point to chip1 or2 beeing used.</param> 
        public GeneralPurposeAloha04(FusionChip fusionChip)
            : base(fusionChip)
        {
            _alohaChip = (Aloha04Chip)fusionChip;
        }

        #region methods
 
        /// <summary>
        /// Init any non-persistent elements
        /// </summary>
        internal override void Initialize()
        {
            base.Initialize();
        }

        /// <summary> 
        /// Mute Audio.
        /// </summary>
        /// <param name="mute">True to Mute Audio. False to unMute Audio.</param> 
        public override void DoMute(bool mute)
        {
            if (mute)
            {
                Log.DebugFlow(@"Mute {0}", _alohaChip.SideText);
                // On unmute, the RAM short-mute flag is also cleared so that an earlier
                // DoShortMute cannot leave the output muted.
                _alohaChip.PIFCommands.Mute(mute);
            }
            else
            {
                Log.DebugFlow(@"Unmute {0}", _alohaChip.SideText);
                _alohaChip.PIFCommands.Mute(mute);
                _ramWrite.Miscellaneous.Frontend_status.WindowRbh_control.MuteirqMute_output.RawValue.Scalar = 0;
            }
            // The RAM change is written before the mute state is recorded in ChipStatus.
            m_fusionChip.WriteRam();
            m_fusionChip.ChipStatus.SetMute(mute);
        }

        /// <summary> 
        /// Yields short mute.
        /// </summary>
        /// <param name="mute">True to mute. false to unMute</param> 
        internal override void DoShortMute(bool mute)
        {
            if (mute)
            {
                Log.DebugFlow(@"Short Mute {0}", _alohaChip.SideText);
                // Short mute sets only the RAM mute flag and leaves ChipStatus unchanged.
                _ramWrite.Miscellaneous.Frontend_status.WindowRbh_control.MuteirqMute_output.RawValue.Scalar = 1;
            }
            else
            {
                Log.DebugFlow(@"Short Unmute {0}", _alohaChip.SideText);
                _ramWrite.Miscellaneous.Frontend_status.WindowRbh_control.MuteirqMute_output.RawValue.Scalar = 0;
            }
            m_fusionChip.WriteRam();
        }

        /// <summary> 
        /// Locks and unlocks the gain.
        /// </summary>
        /// <param name="Freeze">True to lock the gain. False to unlock the gain.</param> 
        public override void FreezeGain(bool Freeze)
        {
            if (Freeze)
            {
                Log.DebugFlow(@"Freeze gain {0}", _alohaChip.SideText);
                // Setting this flag to 1 stops filter updates, which holds the gain; 0 lets the
                // updates run again.
                _ramWrite.Fixed.Gainp_routing.WindowGainp_fd_fixed.Stop_filter_update.RawValue.Scalar = 1;
            }
            else
            {
                Log.DebugFlow(@"Unfreeze gain {0}", _alohaChip.SideText);
                _ramWrite.Fixed.Gainp_routing.WindowGainp_fd_fixed.Stop_filter_update.RawValue.Scalar = 0;
            }
            m_fusionChip.WriteRam();
        }

        /// <summary> 
        /// Reads the device identification and populates the hiIdentification object.
        /// </summary>
        /// <param name="hiIdentification">
        /// HIIdentification object. This object is updated with the 
        /// read values from device identification register.
        /// </param> 
        public override void GetSimulateChipID(ref HIIdentification hiIdentification)
        {
            hiIdentification.Side = m_fusionChip.DefinedSide;
            var shiftValues = new byte[2];
            int brand;
            int hiNumber;
            // Clear is called after Side is set, so whatever Clear resets may include Side.
            hiIdentification.Clear();

            hiIdentification.Manifacturer = (int)EepromSimul.Miscellaneous.Device_id.WindowDevice_id.Manufacturer_id.RawValue.Scalar;
            shiftValues[0] = (byte)EepromSimul.Miscellaneous.Device_id.WindowDevice_id.Family_id_b0.RawValue.Scalar;
            shiftValues[1] = (byte)EepromSimul.Miscellaneous.Device_id.WindowDevice_id.Family_id_b1.RawValue.Scalar;

            // HI number and brand are both derived from the same two family-id bytes.
            hiNumber = HIIdentification.ExtractHINumber(shiftValues);
            brand = HIIdentification.ExtractBrandID(shiftValues);
            hiIdentification.HINumber = hiNumber;
            hiIdentification.BrandID = brand;
            GetMMTarget(ref hiIdentification);
        }

        /// <summary> 
        /// Reads the device information and populates the deviceInfo object.
        /// </summary> 
        /// <param name="deviceInfo">
        /// DeviceInfo object. This object is updated with the
        /// read values from device identification register.
        /// </param>
        public override void GetSimulateDeviceInfo(ref DeviceInfo deviceInfo)
        {
            uint temp;
            var serialShiftValues = new uint[4];

            serialShiftValues[0] = EepromSimul.Miscellaneous.Device_id.WindowDevice_id.Serial_number_b0.RawValue.Scalar;
            serialShiftValues[1] = EepromSimul.Miscellaneous.Device_id.WindowDevice_id.Serial_number_b1.RawValue.Scalar;
            serialShiftValues[2] = EepromSimul.Miscellaneous.Device_id.WindowDevice_id.Serial_number_b2.RawValue.Scalar;
            serialShiftValues[3] = EepromSimul.Miscellaneous.Device_id.WindowDevice_id.Serial_number_b3.RawValue.Scalar;

            // Assembles the four serial bytes little-endian, b0 lowest: bytes 0x01,0x02,0x03,0x04
            // give 0x04030201. Each element is a uint, so a value above 255 would spill into the
            // next byte.
            temp = serialShiftValues[0] | serialShiftValues[1] << 8 | serialShiftValues[2] << 16 | serialShiftValues[3] << 24;
            deviceInfo.SerialNumber = temp;
            deviceInfo.PacketNumber = EepromSimul.Miscellaneous.Software_settings_validity.WindowVersioning.PacketNumberMajor.RawValue.Scalar;
            deviceInfo.MinorPacketNumber = EepromSimul.Miscellaneous.Software_settings_validity.WindowVersioning.PacketNumberMinor.RawValue.Scalar;

            // If the serial number cannot be extracted from core device identification
            // an attempt is made according to "Device identification – EEPROM - 00"
            // Use the serial number located in the resident data as alternative.
            //
            // esp. Flash NVP2 is not able to calculate the right serial number from Device identification 
            try
            {
                // The resident serial number is tried only when the identification block gives
                // zero and its first byte is valid, so a nonzero core serial number always wins.
                if (deviceInfo.SerialNumber == 0 &&
                     EepromSimul.Miscellaneous.Resident_serial_number.WindowDevice_id_serial_number
                      .Serial_number_b0.RawValue.IsValid(0,0))
                {
                    serialShiftValues[0] =
                        EepromSimul.Miscellaneous.Resident_serial_number.WindowDevice_id_serial_number.
                            Serial_number_b0.RawValue.Scalar;
                    serialShiftValues[1] =
                        EepromSimul.Miscellaneous.Resident_serial_number.WindowDevice_id_serial_number.
                            Serial_number_b1.RawValue.Scalar;
                    serialShiftValues[2] =
                        EepromSimul.Miscellaneous.Resident_serial_number.WindowDevice_id_serial_number.
                            Serial_number_b2.RawValue.Scalar;
                    serialShiftValues[3] =
                        EepromSimul.Miscellaneous.Resident_serial_number.WindowDevice_id_serial_number.
                            Serial_number_b3.RawValue.Scalar;

                    temp = serialShiftValues[0] | serialShiftValues[1] << 8 | serialShiftValues[2] << 16 | serialShiftValues[3] << 24;
                    deviceInfo.SerialNumber = temp;
                }
            }
            catch (System.Exception) { }
        }         

        /// <summary> 
        /// Set the fitting mode for the device, NFF and first fit.
        /// First Fit list will enable the transmission of all sequences and sounds to HI
        /// </summary>
        /// <param name="fittingMode">The mode to set the device to.</param> 
        public override void SetFittingMode(eFITTING_MODE fittingMode)
        {
            Evvonex.Common.Log.DebugFlow(@"Set fitting mode {0} {1}", fittingMode.ToString(), _alohaChip.SideText);
            // The fitting mode is kept in a spare fixed RAM field as the enum's integer value.
            _ramWrite.Fixed.Software_fixed.WindowDummy_fixed.Dummy9.RawValue.Scalar = (uint)fittingMode;
            _alohaChip.ApplyChanges(eAPPLY_CHANGES_STRATEGY.AUDIBLE_ONLY);
        }

        /// <summary> 
        /// Get the fitting mode from the device.
        /// </summary> 
        public override eFITTING_MODE GetFittingMode()
        {
            AttributeList list = new AttributeList();
            list.Clear();
            list.Add(_ramRead.Fixed.Software_fixed.WindowDummy_fixed.Dummy9);
            _alohaChip.ReadAttributesListFromRam(list);
          
            eFITTING_MODE testEnum = eFITTING_MODE.NORMAL;
            uint mode = _ramRead.Fixed.Software_fixed.WindowDummy_fixed.Dummy9.RawValue.Scalar;
            // A raw value that is not an eFITTING_MODE member, such as 131, falls back to NORMAL.
            if (System.Enum.IsDefined(typeof(eFITTING_MODE), (eFITTING_MODE)(int)mode)) // esp. for 128 segment problem type is unknown !! ie 131 (dec)
            {
                testEnum = (eFITTING_MODE)(int)mode;
            }
            
            return testEnum;
        } 
       
        /// <summary>
        /// Retrieve the file ID, target name etc. information 
        /// </summary>
        private void GetMMTarget(ref HIIdentification hiIdentification)
        {
            System.Text.StringBuilder builder = new System.Text.StringBuilder();

            System.Collections.IEnumerator enu = ((Belmerex.Lego2mm2.Window)EepromSimul.Miscellaneous.Device_id.WindowDevice_id).GetEnumerator();
            int i = 0;
            while (enu.MoveNext())
            {
                i++;
                Belmerex.Lego2mm2.IAttributeScalarReadWrite element = (Belmerex.Lego2mm2.IAttributeScalarReadWrite)enu.Current;
                // Only enumeration positions 13 to 38 of the identification window are taken as
                // the target name, with zero bytes skipped. The order of the attributes in that
                // window decides which characters are used.
                if (i > 12 && i < 39)
                {
                    if (element.RawValue.Scalar != 0)
                    {
                        builder.Append((char)element.RawValue.Scalar);
                    }
                }
            }

            hiIdentification.TargetName = builder.ToString();
            hiIdentification.TargetVersion = (int)EepromSimul.Miscellaneous.Device_id.WindowDevice_id.Core_00_version.RawValue.Scalar;
            hiIdentification.TargetRevision = (int)EepromSimul.Miscellaneous.Device_id.WindowDevice_id.Core_01_revision.RawValue.Scalar;
        }

        /// <summary>
        /// Perform the branding on the device.
        /// </summary>
        /// <param name="layout">The source for Family id.</param> 
        protected internal override void MakeBranding(HIIdentification hiIdentification, Belmerex.Lego2mm2.LogicalEepromLayout layout)
        {
            byte[] outBytes = HIIdentification.MergeBrandAndHiNumber(hiIdentification.BrandID, hiIdentification.HINumber);
            // Only the second merged byte is written, into Family_id_b1; b0 is left as it was.
            if (outBytes.Length > 1)
            {
                ((Belverio.MemoryMaps.ALOHA04.LogicalEepromLayout) layout).Miscellaneous.Device_id.WindowDevice_id.Family_id_b1.RawValue.Scalar = (uint) outBytes[1];
            }
        }

        #endregion

        #region Interactive Layer

        /// <summary> 
        /// Test function
        /// </summary> 
        public string Test(int TestType, string testParam)
        {
            string returnval = "";
            // Test to see that reg referencees information are updated correctly
            if (TestType == 2)
            {
                EepromSimul.PhysicalPrograms[0].ControlVector[15] = 146;
                m_fusionChip.WriteEeprom(false);
            }

            // Test to see that file reading works correctly
            if (TestType == 3)
            {
                System.Type EepomComplete_Type = m_fusionChip.EepromSimul.GetType();
                System.Xml.Serialization.XmlSerializer ser1 = new System.Xml.Serialization.XmlSerializer(EepomComplete_Type);
                
                System.IO.FileStream XmlFile;
                // The file is opened relative to the working directory and closed again, so a
                // missing file throws.
                XmlFile = new System.IO.FileStream(@"MemorySetting.xml", System.IO.FileMode.Open, System.IO.FileAccess.Read);
                XmlFile.Close();
            }

            // Test to see that modes are not affected by file reading correctly - Key part 1
            if (TestType == 4)
            {
                EepromSimul.Modes[0].ControlVector[0] = 150;
            }

            // Test to see that pst_mode information is not getting erased and that it is actually used correctly
            // We write the device
            if (TestType == 5)
            {
                EepromSimul.Fixed.Pst_fixed.WindowProgCtrl_fixed.Pst_normal.RawValue[1] = 4;
                m_fusionChip.WriteEeprom(false);
            }

            // Restore it to what it should be
            if (TestType == 6)
            {
                EepromSimul.Fixed.Pst_fixed.WindowProgCtrl_fixed.Pst_normal.RawValue[1] = 1;
                m_fusionChip.WriteEeprom(false);
            }

            // Test to see that modes are not affected by file reading correctly - Key part 2
            if (TestType == 7)
            {
                EepromSimul.Modes[0].ControlVector[0] = 151;
                Belverio.MemoryMaps.ALOHA04.EepromPhysicalLayout result = new Belverio.MemoryMaps.ALOHA04.EepromPhysicalLayout();
                Belverio.MemoryMaps.ALOHA04.LogicalEepromLayout resultLogical = new Belverio.MemoryMaps.ALOHA04.LogicalEepromLayout();
                Belverio.MemoryMaps.ALOHA04.LogicalRamLayout resultRamLogical = new Belverio.MemoryMaps.ALOHA04.LogicalRamLayout();
                resultLogical.CopyControlFrom(m_fusionChip.EepromSimul);
                resultLogical.SetInvalid();

                // Just change something
                resultLogical.Modes[0].ControlVector[0] = 151;

                // Convert to a physical layout
                _alohaChip.Target.L2P.Logical2Physical(resultLogical, result);

                Belmerex.Lego2mm2.PhysicalSegment Segment = ((Belmerex.Lego2mm2.PhysicalLayout)result)[3];
                foreach (PhysicalRegister element in Segment)
                {

                }

                // Write it to Ram
                m_fusionChip.Target.WriteRAM(resultRamLogical);
            }

            // Test to verify comment attribute on MemorySetting.xml
            if (TestType == 8)
            {
                System.IO.StringWriter outStream = new System.IO.StringWriter();
                System.Xml.XmlTextWriter writer = new System.Xml.XmlTextWriter(outStream);
                writer.Formatting = System.Xml.Formatting.Indented ;
                writer.Formatting = System.Xml.Formatting.Indented ;
                returnval = outStream.ToString();
            }

            // Test to verify Attribute references
            if (TestType == 9)
            {
                System.Xml.XmlDocument attributeDoco = new System.Xml.XmlDocument();
                // With XmlResolver set to null, external entities in testParam are not fetched.
                attributeDoco.XmlResolver = null;
                attributeDoco.LoadXml(testParam);
                System.Xml.XmlElement el = attributeDoco.DocumentElement;
                el.CreateNavigator();
            }

            if (TestType == 10)
            {
                uint local = 99;

                try
                {
                    // A parameter that does not parse leaves the default of 99.
                    local = System.Convert.ToUInt32(testParam);
                }
                catch (System.Exception)
                {
                }

                ((Belverio.MemoryMaps.ALOHA04.LogicalEepromLayout)m_fusionChip.EepromSimul).Miscellaneous.Software_audiology.WindowMiscellaneous.VCRange.RawValue.Scalar = local;
                ((Belverio.MemoryMaps.ALOHA04.LogicalEepromLayout)m_fusionChip.EepromSimul).Miscellaneous.Software_audiology.WindowMiscellaneous.VCRange.InterpretedValue.Scalar =
                ((Belverio.MemoryMaps.ALOHA04.LogicalEepromLayout)m_fusionChip.EepromSimul).Miscellaneous.Software_audiology.WindowMiscellaneous.VCRange.InterpretedValue.Scalar;
            }

            // TestType==11 test -- Override the NOAH Job VC during setOffChipSettings fitting for every program change
            if (TestType == 11)
            {
                Belverio.MemoryMaps.ALOHA04.LogicalRamLayout theRam = _alohaChip.Ram as Belverio.MemoryMaps.ALOHA04.LogicalRamLayout;
                Belverio.MemoryMaps.ALOHA04.LogicalEepromLayout theEeprom = _alohaChip.Eeprom as Belverio.MemoryMaps.ALOHA04.LogicalEepromLayout;
                Belverio.MemoryMaps.ALOHA04.LogicalEepromLayout theSimEeprom = _alohaChip.EepromSimul as Belverio.MemoryMaps.ALOHA04.LogicalEepromLayout;
                // write new VC from eeprom to eeprom simulate
                AttributeList attrList = new AttributeList();
                attrList.Clear();
                attrList.Add(theEeprom.Miscellaneous.Software_audiology.WindowMiscellaneous.VCRange);
                AttributeList simAttrList = new AttributeList();
                simAttrList.Clear();
                simAttrList.Add(theSimEeprom.Miscellaneous.Software_audiology.WindowMiscellaneous.VCRange);
                m_fusionChip.ReadEEPROMAttributesList(attrList, simAttrList);
                // read current program from ram
                attrList.Clear();
                attrList.Add(theRam.Fixed.Mcs_internal.WindowMcsp_internal.Current_program);
                m_fusionChip.ReadRAMAttributes(attrList);
            }

            // t12 -- Test to see that file reading with path assignment works correctly
            if (12 == TestType)
            {
                // requires full file path when parameter eDATA_SOURCE.FULLPATH_FILE is in use
                _alohaChip.IChipSettings.LoadOffChipSettings(@"Pharos505DM_OffChipSettings.xml", eDATA_SOURCE.FULLPATH_FILE);
            }

            return returnval;
        }

        #endregion
    }
}
