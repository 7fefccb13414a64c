/*
 * Carries out general-purpose actions for an Aloha 2.3 chip by reading and writing fields of its
 * ALOHA23 logical RAM and EEPROM layouts. Setters change the RamWrite layout and then push it with
 * WriteRam or ApplyChanges, while GetFittingMode first reads its field back from the chip into the
 * Ram layout. Identification and device data come only from the EepromSimul layout, so they
 * reflect whatever that layout currently holds. MakeBranding writes the brand byte into a layout
 * handed to it, and Test runs numbered one-off actions against the same layouts.
 */
#region using ...
using System;
using Belmerex.Lego2mm2;
using Belmerex.Lego2mm2.Target;
using Belverio.MemoryMaps.ALOHA23;
using System.Reflection;
using System.IO;
using LogicalEepromLayout = Belverio.MemoryMaps.ALOHA23.LogicalEepromLayout;
using LogicalRamLayout = Belverio.MemoryMaps.ALOHA23.LogicalRamLayout;
using EepromPhysicalLayout = Belverio.MemoryMaps.ALOHA23.EepromPhysicalLayout;
#endregion 

namespace Fusion.Aloha23
{
    /// <summary>
    /// General purpose functions for Aloha Fusion chip
    /// </summary>
    public class GeneralPurposeAloha23 : GeneralPurpose
    {
        //-------------- Private Variables --------------//
        private Aloha23Chip _alohaChip;

        //-------------- Constructor --------------//
        public GeneralPurposeAloha23(FusionChip fusionChip) : base(fusionChip) { _alohaChip = (Aloha23Chip)fusionChip; }

        //-------------- Private Properties --------------//
        private LogicalEepromLayout EepromSimul { get { return _alohaChip.EepromSimul as LogicalEepromLayout; } }
        /// <summary>
        /// Setters below change only _ramWrite, while GetFittingMode reads _ramRead after
        /// refreshing that field from the chip. Both casts yield null if the chip's layouts are not
        /// the ALOHA23 types.
        /// </summary>
        private LogicalRamLayout _ramWrite { get { return _alohaChip.RamWrite as LogicalRamLayout; } }
        private LogicalRamLayout _ramRead { get { return _alohaChip.Ram as LogicalRamLayout; } }

        //-------------- Internal Functions --------------//
        internal override void Initialize()
        {
            base.Initialize();
        }

        /// <summary>
        /// Mute in HI chip
        /// </summary>
        /// <param name="mute"></param>
        /// <returns></returns>
        public override void DoMute(bool mute)
        {
            // Muting goes through PIFCommands.Mute alone. Unmuting also clears the Mute_output
            // bit, which DoShortMute may have set to 1, before WriteRam sends RamWrite and
            // ChipStatus records the new state.
            if (mute)   //Mute HI
            {
                Evvonex.Common.Log.DebugFlow(@"Mute " + _alohaChip.SideText);
                _alohaChip.PIFCommands.Mute(mute);
            }
            else
            {
                Evvonex.Common.Log.DebugFlow(@"Unmute " + _alohaChip.SideText);

                _alohaChip.PIFCommands.Mute(mute);
                _ramWrite.Miscellaneous.Frontend_status.WindowRbh_control.MuteirqMute_output.RawValue.Scalar = 0;
            }
            m_fusionChip.WriteRam();
            m_fusionChip.ChipStatus.SetMute(mute);
        }

        /// <summary>
        /// Mute command for the Hi chip. If in muted position, this function will
        /// make sure the chip is unmuted. In Short Mute, only the chip will be muted
        /// It will not save the mute posisition in the chip status class, only in the chip.
        /// <param name="mute">true if chip should be muted, false if not</param>
        /// </summary>
        internal override void DoShortMute(bool mute)
        {
            // Only the Mute_output bit (1 for muted, 0 for not) is changed and written.
            // PIFCommands and ChipStatus are left alone, so the mute state held in ChipStatus can
            // differ from the chip afterwards.
            if (mute)   //Mute HI
            {
                Evvonex.Common.Log.DebugFlow(@"Short Mute " + _alohaChip.SideText);
                _ramWrite.Miscellaneous.Frontend_status.WindowRbh_control.MuteirqMute_output.RawValue.Scalar = 1;
            }
            else
            {
                Evvonex.Common.Log.DebugFlow(@"Short Unmute " + _alohaChip.SideText);
                _ramWrite.Miscellaneous.Frontend_status.WindowRbh_control.MuteirqMute_output.RawValue.Scalar = 0;
            }

            m_fusionChip.WriteRam();
        }

        #region GeneralPurpose
        // -------------------------------------------------------------------------------------------
        /// <summary>
        /// Function to Freeze Gain
        /// </summary>
        /// <param name="Freeze">true: low parameter Freeze</param>
        public override void FreezeGain( bool Freeze )
        {
            // Stop_filter_update is 1 to freeze and 0 to release, and the change is written out
            // only by the WriteRam call at the end.
            if (Freeze)
            {
                Evvonex.Common.Log.DebugFlow(@"Freeze gain " + _alohaChip.SideText);

                _ramWrite.Fixed.Gainp_routing.WindowGainp_fd_fixed.Stop_filter_update.RawValue.Scalar = 1;
            }
            else
            {
                Evvonex.Common.Log.DebugFlow(@"Unfreeze gain " + _alohaChip.SideText);

                _ramWrite.Fixed.Gainp_routing.WindowGainp_fd_fixed.Stop_filter_update.RawValue.Scalar = 0;
            }

            m_fusionChip.WriteRam();

        } // -- FreezeGain -------------------------
        
        /// <summary>
        /// Copies chip identification from the fusion chip to the user interface class.
        /// The equipment type will not be valid here.
        /// The manufactory and family id will be valid.
        /// </summary>
        public override void GetSimulateChipID(ref HIIdentification hiIdentification)
        {
            hiIdentification.Side = m_fusionChip.DefinedSide;
            byte[] brandHi = new byte[2];

            hiIdentification.Clear();
           
            // Family_id_b0 and Family_id_b1 form a two-byte array, from which HIIdentification
            // extracts both the HI number and the brand ID. The manufacturer comes straight from
            // Manufacturer_id.
            hiIdentification.Manifacturer = (int)EepromSimul.Miscellaneous.Device_id.WindowDevice_id.Manufacturer_id.RawValue.Scalar;
            brandHi[0] = (byte)EepromSimul.Miscellaneous.Device_id.WindowDevice_id.Family_id_b0.RawValue.Scalar;
            brandHi[1] = (byte)EepromSimul.Miscellaneous.Device_id.WindowDevice_id.Family_id_b1.RawValue.Scalar;
            int hiNumber = HIIdentification.ExtractHINumber(brandHi);
            int brandId = HIIdentification.ExtractBrandID(brandHi);
            hiIdentification.HINumber = hiNumber;
            hiIdentification.BrandID = brandId;
            // Target name, version and revision are filled from the same EepromSimul layout.
            GetMMTarget(ref hiIdentification);
        }

        /// <summary>
        /// Copies device information from the fusion chip to the user interface class.
        /// </summary>
        public override void GetSimulateDeviceInfo(ref DeviceInfo deviceInfo)
        {
            uint[] serialNo = new uint[4];
            serialNo[0] = EepromSimul.Miscellaneous.Device_id.WindowDevice_id.Serial_number_b0.RawValue.Scalar;
            serialNo[1] = EepromSimul.Miscellaneous.Device_id.WindowDevice_id.Serial_number_b1.RawValue.Scalar;
            serialNo[2] = EepromSimul.Miscellaneous.Device_id.WindowDevice_id.Serial_number_b2.RawValue.Scalar;
            serialNo[3] = EepromSimul.Miscellaneous.Device_id.WindowDevice_id.Serial_number_b3.RawValue.Scalar;
            // The four bytes are assembled little-endian with b0 lowest; for example, b0=0x78,
            // b1=0x56, b2=0x34 and b3=0x12 give 0x12345678. The shift binds tighter than the OR,
            // so each byte moves before the bytes are combined.
            uint serial = (serialNo[0] | serialNo[1] << 8 | serialNo[2] << 16 | serialNo[3] << 24);
            deviceInfo.SerialNumber = serial;

            // Set Packet number 
            deviceInfo.PacketNumber = (uint)(EepromSimul.Miscellaneous.Software_settings_validity.WindowVersioning.PacketNumberMajor.RawValue.Scalar);
            deviceInfo.MinorPacketNumber = (uint)(EepromSimul.Miscellaneous.Software_settings_validity.WindowVersioning.PacketNumberMinor.RawValue.Scalar);

            // A serial of 0 falls back to the resident serial number block, read in the same byte
            // order, but only when IsValid(0, 0) holds for its lowest byte. Any exception here is
            // swallowed, which leaves the serial at 0.
            try
            {
                if (deviceInfo.SerialNumber == 0)
                {
                    if (EepromSimul.Miscellaneous.Resident_serial_number.WindowDevice_id_serial_number.Serial_number_b0.RawValue.IsValid(0, 0))
                    {
                        serialNo[0] = EepromSimul.Miscellaneous.Resident_serial_number.WindowDevice_id_serial_number.Serial_number_b0.RawValue.Scalar;
                        serialNo[1] = EepromSimul.Miscellaneous.Resident_serial_number.WindowDevice_id_serial_number.Serial_number_b1.RawValue.Scalar;
                        serialNo[2] = EepromSimul.Miscellaneous.Resident_serial_number.WindowDevice_id_serial_number.Serial_number_b2.RawValue.Scalar;
                        serialNo[3] = EepromSimul.Miscellaneous.Resident_serial_number.WindowDevice_id_serial_number.Serial_number_b3.RawValue.Scalar;
                        serial = (serialNo[0] | serialNo[1] << 8 | serialNo[2] << 16 | serialNo[3] << 24);
                        deviceInfo.SerialNumber = serial;
                    }
                }
            }
            catch (Exception)
            {
                // The resident serial number is not defined in some general types (Penta 601) 
            }
        }


        public override void SetFittingMode(eFITTING_MODE fittingMode)
        {
            Evvonex.Common.Log.DebugFlow(@"Set fitting mode " + fittingMode.ToString() + " " + _alohaChip.SideText);
            // The enum value is stored as its raw integer. ApplyChanges with AUDIBLE_ONLY then
            // sends it, in place of a plain WriteRam.
            _ramWrite.Fixed.Software_fixed.WindowSoftware_flag.Fitting_mode.RawValue.Scalar = (uint)fittingMode;

            _alohaChip.ApplyChanges(eAPPLY_CHANGES_STRATEGY.AUDIBLE_ONLY);
        }
        public override eFITTING_MODE GetFittingMode()
        {
            // Only the Fitting_mode field is read from the chip into the Ram layout, and the value
            // is then taken from that layout.
            AttributeList readAttributes = new AttributeList();
            readAttributes.Clear();
            readAttributes.Add(_ramRead.Fixed.Software_fixed.WindowSoftware_flag.Fitting_mode);
            _alohaChip.ReadAttributesListFromRam(readAttributes);

            eFITTING_MODE fittingMode = eFITTING_MODE.NORMAL;
            uint fittingModeRead = _ramRead.Fixed.Software_fixed.WindowSoftware_flag.Fitting_mode.RawValue.Scalar;
            // A raw value that matches no eFITTING_MODE member yields NORMAL rather than an
            // undefined enum value.
            if (Enum.IsDefined(typeof(eFITTING_MODE), (eFITTING_MODE)fittingModeRead))
            {
                fittingMode = (eFITTING_MODE)fittingModeRead;
            }
            return fittingMode;
        }

        /// <summary>
        /// Copies the memory map target name, version and revision from the fusion chip to the identification.
        /// </summary>
        /// <param name="hiIdentification"></param>
        private void GetMMTarget(ref HIIdentification hiIdentification)
        {
            // The 32 characters come from Core_03_target through Core_34_target in order, one per
            // field, each cast from that field's raw value.
            char[] name = new char[32];
            // Get MM version
            name[0] = (char)this.EepromSimul.Miscellaneous.Device_id.WindowDevice_id.Core_03_target.RawValue.Scalar;
            name[1] = (char)this.EepromSimul.Miscellaneous.Device_id.WindowDevice_id.Core_04_target.RawValue.Scalar;
            name[2] = (char)this.EepromSimul.Miscellaneous.Device_id.WindowDevice_id.Core_05_target.RawValue.Scalar;
            name[3] = (char)this.EepromSimul.Miscellaneous.Device_id.WindowDevice_id.Core_06_target.RawValue.Scalar;
            name[4] = (char)this.EepromSimul.Miscellaneous.Device_id.WindowDevice_id.Core_07_target.RawValue.Scalar;
            name[5] = (char)this.EepromSimul.Miscellaneous.Device_id.WindowDevice_id.Core_08_target.RawValue.Scalar;
            name[6] = (char)this.EepromSimul.Miscellaneous.Device_id.WindowDevice_id.Core_09_target.RawValue.Scalar;
            name[7] = (char)this.EepromSimul.Miscellaneous.Device_id.WindowDevice_id.Core_10_target.RawValue.Scalar;
            name[8] = (char)this.EepromSimul.Miscellaneous.Device_id.WindowDevice_id.Core_11_target.RawValue.Scalar;
            name[9] = (char)this.EepromSimul.Miscellaneous.Device_id.WindowDevice_id.Core_12_target.RawValue.Scalar;
            name[10] = (char)this.EepromSimul.Miscellaneous.Device_id.WindowDevice_id.Core_13_target.RawValue.Scalar;
            name[11] = (char)this.EepromSimul.Miscellaneous.Device_id.WindowDevice_id.Core_14_target.RawValue.Scalar;
            name[12] = (char)this.EepromSimul.Miscellaneous.Device_id.WindowDevice_id.Core_15_target.RawValue.Scalar;
            name[13] = (char)this.EepromSimul.Miscellaneous.Device_id.WindowDevice_id.Core_16_target.RawValue.Scalar;
            name[14] = (char)this.EepromSimul.Miscellaneous.Device_id.WindowDevice_id.Core_17_target.RawValue.Scalar;
            name[15] = (char)this.EepromSimul.Miscellaneous.Device_id.WindowDevice_id.Core_18_target.RawValue.Scalar;
            name[16] = (char)this.EepromSimul.Miscellaneous.Device_id.WindowDevice_id.Core_19_target.RawValue.Scalar;
            name[17] = (char)this.EepromSimul.Miscellaneous.Device_id.WindowDevice_id.Core_20_target.RawValue.Scalar;
            name[18] = (char)this.EepromSimul.Miscellaneous.Device_id.WindowDevice_id.Core_21_target.RawValue.Scalar;
            name[19] = (char)this.EepromSimul.Miscellaneous.Device_id.WindowDevice_id.Core_22_target.RawValue.Scalar;
            name[20] = (char)this.EepromSimul.Miscellaneous.Device_id.WindowDevice_id.Core_23_target.RawValue.Scalar;
            name[21] = (char)this.EepromSimul.Miscellaneous.Device_id.WindowDevice_id.Core_24_target.RawValue.Scalar;
            name[22] = (char)this.EepromSimul.Miscellaneous.Device_id.WindowDevice_id.Core_25_target.RawValue.Scalar;
            name[23] = (char)this.EepromSimul.Miscellaneous.Device_id.WindowDevice_id.Core_26_target.RawValue.Scalar;
            name[24] = (char)this.EepromSimul.Miscellaneous.Device_id.WindowDevice_id.Core_27_target.RawValue.Scalar;
            name[25] = (char)this.EepromSimul.Miscellaneous.Device_id.WindowDevice_id.Core_28_target.RawValue.Scalar;
            name[26] = (char)this.EepromSimul.Miscellaneous.Device_id.WindowDevice_id.Core_29_target.RawValue.Scalar;
            name[27] = (char)this.EepromSimul.Miscellaneous.Device_id.WindowDevice_id.Core_30_target.RawValue.Scalar;
            name[28] = (char)this.EepromSimul.Miscellaneous.Device_id.WindowDevice_id.Core_31_target.RawValue.Scalar;
            name[29] = (char)this.EepromSimul.Miscellaneous.Device_id.WindowDevice_id.Core_32_target.RawValue.Scalar;
            name[30] = (char)this.EepromSimul.Miscellaneous.Device_id.WindowDevice_id.Core_33_target.RawValue.Scalar;
            name[31] = (char)this.EepromSimul.Miscellaneous.Device_id.WindowDevice_id.Core_34_target.RawValue.Scalar;

            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            // Every zero character is dropped, not only trailing ones; for example, 'A', 0, 'B'
            // gives "AB".
            foreach (char c in name)
            {
                if (c != 0)
                    sb.Append(c);
            }

            hiIdentification.TargetName = sb.ToString();
            // The version comes from Core_00 and the revision from Core_01, both from the same
            // device ID window as the name.
            hiIdentification.TargetVersion = (int)EepromSimul.Miscellaneous.Device_id.WindowDevice_id.Core_00_version.RawValue.Scalar;
            hiIdentification.TargetRevision = (int)EepromSimul.Miscellaneous.Device_id.WindowDevice_id.Core_01_revision.RawValue.Scalar;
        }


        #endregion

        #region Branding

        /// <summary>
        /// Makes branding by writing to the right position in the eeprom/ram structure
        /// </summary>
        /// <param name="hiIdentification">the chip identity.</param>
        protected internal override void MakeBranding(HIIdentification hiIdentification, Belmerex.Lego2mm2.LogicalEepromLayout layout)
        {
            // The rule here is that to write to the upper byte of the HI#.
            // The lower byte is 0, as required by the software matching.
            byte[] brandHi = HIIdentification.MergeBrandAndHiNumber(hiIdentification.BrandID, hiIdentification.HINumber);
            // Only element 1 of the merged pair is written, into Family_id_b1, and Family_id_b0 in
            // the layout keeps its value. The length check avoids an index error on a shorter
            // array.
            if (brandHi.Length > 1)
            {
                (layout as LogicalEepromLayout).Miscellaneous.Device_id.WindowDevice_id.Family_id_b1.RawValue.Scalar  = brandHi[1];
            }
        }

        #endregion

        /// <summary>
        /// Runs the action chosen by TestType, where each number from 2 to 12 except 4 and 7 has
        /// its own independent block. Any other number does nothing, and only TestType 8 sets the
        /// returned text, which is otherwise empty.
        /// </summary>
        public string Test(int TestType, string testParam)
        {
            string testResult = "";
            if (TestType == 2)
            {
                // Puts 146 into element 15 of the first physical program's control vector and then
                // writes the EEPROM, passing false.
                EepromSimul.PhysicalPrograms[0].ControlVector[15] = 146;
                m_fusionChip.WriteEeprom(false);
            }
            if (TestType == 3)
            {
                // Builds an XmlSerializer for the runtime type of EepromSimul, then opens and
                // closes MemorySetting.xml for reading. The FileStream constructor throws if that
                // file does not exist.
                Type test = m_fusionChip.EepromSimul.GetType();
                System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(test);
                System.IO.FileStream stream = new System.IO.FileStream("MemorySetting.xml", System.IO.FileMode.Open, System.IO.FileAccess.Read);
                stream.Close();
            }
            if (TestType == 4)
            {
                // Sets the first control entry of the first mode to 150 in EepromSimul only, with
                // no EEPROM write.
                EepromSimul.Modes[0].ControlVector[0] = 150;
            }
            if (TestType == 5)
            {
                // TestType 5 and 6 set element 1 of Pst_normal's raw value to 4 or 1, then write
                // the EEPROM.
                EepromSimul.Fixed.Pst_fixed.WindowProgCtrl_fixed.Pst_normal.RawValue[1] = 4;
                m_fusionChip.WriteEeprom(false);
            }
            if (TestType == 6)
            {
                EepromSimul.Fixed.Pst_fixed.WindowProgCtrl_fixed.Pst_normal.RawValue[1] = 1;
                m_fusionChip.WriteEeprom(false);
            }
            if (TestType == 7)
            {
                // Creates new logical EEPROM, physical EEPROM and logical RAM layouts, then copies
                // the control data from EepromSimul into the logical one and calls SetInvalid. It
                // sets the first mode's first entry to 151 and converts logical to physical
                // through Target.L2P. Finally it takes physical segment 3 and writes the new RAM
                // layout through Target.
                EepromSimul.Modes[0].ControlVector[0] = 151;
                EepromPhysicalLayout phyLayout = new EepromPhysicalLayout();
                LogicalEepromLayout lLayout = new LogicalEepromLayout();
                LogicalRamLayout lRam = new LogicalRamLayout();
                lLayout.CopyControlFrom(m_fusionChip.EepromSimul);
                lLayout.SetInvalid();
                lLayout.Modes[0].ControlVector[0] = 151;
                _alohaChip.Target.L2P.Logical2Physical(lLayout, phyLayout);
                PhysicalSegment phyReg = phyLayout[3];
                foreach (PhysicalRegister reg in phyReg)
                {
                }
                m_fusionChip.Target.WriteRAM(lRam); 
            }
            if (TestType == 8)
            {
                // The returned text is the content of a StringWriter wrapped by an indented
                // XmlTextWriter.
                System.IO.StringWriter writer = new System.IO.StringWriter();
                System.Xml.XmlTextWriter xmlTextWriter = new System.Xml.XmlTextWriter(writer);
                xmlTextWriter.Formatting = System.Xml.Formatting.Indented;
                xmlTextWriter.Formatting = System.Xml.Formatting.Indented;
                testResult = writer.ToString();
            }
            if (TestType == 9)
            {
                System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
                // testParam must be well-formed XML, or LoadXml throws.
                doc.LoadXml(testParam);
                System.Xml.XmlElement e = doc.DocumentElement;
                System.Xml.XPath.XPathNavigator test = e.CreateNavigator();
            }
            if (TestType == 10)
            {
                // 99 remains when Convert.ToUInt32 fails on testParam. The raw VCRange is set
                // first, and then its interpreted value is assigned to itself.
                uint value = 99;
                try
                {
                    value = Convert.ToUInt32(testParam);
                }
                catch (Exception)
                {
                }
                EepromSimul.Miscellaneous.Software_audiology.WindowMiscellaneous.VCRange.RawValue.Scalar = value;
                EepromSimul.Miscellaneous.Software_audiology.WindowMiscellaneous.VCRange.InterpretedValue.Scalar = EepromSimul.Miscellaneous.Software_audiology.WindowMiscellaneous.VCRange.InterpretedValue.Scalar;
           }
            if (TestType == 11)
            {
                // Passes the VCRange attribute of both the Eeprom and EepromSimul layouts to
                // ReadEEPROMAttributesList. The first list is then reused for the Ram layout's
                // Current_program with ReadRAMAttributes.
                LogicalRamLayout ram = _alohaChip.Ram as LogicalRamLayout;
                LogicalEepromLayout eeprom = _alohaChip.Eeprom as LogicalEepromLayout;
                LogicalEepromLayout eepromSimul = _alohaChip.EepromSimul as LogicalEepromLayout;
                AttributeList attributes = new AttributeList();
                attributes.Clear();
                attributes.Add(eeprom.Miscellaneous.Software_audiology.WindowMiscellaneous.VCRange);
                AttributeList attributesE = new AttributeList();
                attributesE.Clear();
                attributesE.Add(eepromSimul.Miscellaneous.Software_audiology.WindowMiscellaneous.VCRange);
                m_fusionChip.ReadEEPROMAttributesList(attributes, attributesE);
                attributes.Clear();
                attributes.Add(ram.Fixed.Mcs_internal.WindowMcsp_internal.Current_program);
                m_fusionChip.ReadRAMAttributes(attributes);

            }


            if (TestType == 12)
            {
                // Loads off-chip settings from the given file name, treated as a full-path file
                // source.
                _alohaChip.IChipSettings.LoadOffChipSettings("Pharos505DM_OffChipSettings.xml", eDATA_SOURCE.FULLPATH_FILE);
 
            }       

            return testResult; 
        }
        
    }
}
