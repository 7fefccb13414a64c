/*
 * Implements general chip operations for the Aloha02 chip on top of the shared GeneralPurpose
 * base. Mute, short mute, gain freeze and fitting mode set fields in the chip's RAM write image
 * and then push it with WriteRam or ApplyChanges. Fitting mode is read back by fetching its field
 * into the RAM read image. Identification, serial number and target name are decoded from the
 * device ID fields of the simulated EEPROM image, and branding writes a merged family ID byte into
 * a given layout. Test runs a single diagnostic action picked by a number.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using Belverio.MemoryMaps.ALOHA02;
using Belmerex.Lego2mm2;
using Fusion;
using System.Xml.Serialization;
using System.Xml;
using LogicalEepromLayout = Belverio.MemoryMaps.ALOHA02.LogicalEepromLayout;
using LogicalRamLayout = Belverio.MemoryMaps.ALOHA02.LogicalRamLayout;

namespace Fusion.Aloha02
{
    public class GeneralPurposeAloha02 : GeneralPurpose
    {
        /// <summary>
        /// Same chip object as the base holds, kept with its Aloha02 type; the constructor's cast
        /// throws InvalidCastException for any other chip type.
        /// </summary>
        Aloha02Chip _alohaChip;

        /// <summary>
        /// This property and the two below re-cast the chip's current image on every access; an
        /// image of another layout type yields null.
        /// </summary>
        private LogicalEepromLayout EepromSimul
        {
            get
            {
                return this._alohaChip.EepromSimul as LogicalEepromLayout;
            }
        }

        /// <summary>
        /// Staging image: fields set here reach the device only after WriteRam or ApplyChanges.
        /// </summary>
        private LogicalRamLayout _ramWrite
        {   
            get 
            { 
                return this._alohaChip.RamWrite as LogicalRamLayout; 
            } 
        }
        /// <summary>
        /// Image filled by reads from the device, such as ReadAttributesListFromRam in
        /// GetFittingMode.
        /// </summary>
        private LogicalRamLayout _ramRead
        {
            get 
            { 
                return this._alohaChip.Ram as LogicalRamLayout; 
            }
        }

        public GeneralPurposeAloha02(FusionChip fusionChip)
            : base(fusionChip)
        {
            _alohaChip = (Aloha02Chip)fusionChip;
        }

        #region INTERNAL FUNCTIONS
        internal override void Initialize()
        {
            base.Initialize();
        }
        #endregion

        #region PUBLIC FUNCTIONS
        /// <summary>
        /// Both branches send the mute command, then write RAM and record the state in ChipStatus.
        /// Unmute also clears the output mute field that DoShortMute sets, so an unmute lifts a
        /// short mute as well.
        /// </summary>
        public override void DoMute(bool mute)
        {
            if (mute == true)
            {
                Evvonex.Common.Log.DebugFlow("Mute {0}", _alohaChip.SideText);
                _alohaChip.PIFCommands.Mute(mute);
            }
            else
            {
                Evvonex.Common.Log.DebugFlow("Unmute {0}", _alohaChip.SideText);
                _alohaChip.PIFCommands.Mute(mute);
                _ramWrite.Miscellaneous.Frontend_status.WindowRbh_control.MuteirqMute_output.RawValue.Scalar = 0;
            }


            m_fusionChip.WriteRam();
            m_fusionChip.ChipStatus.SetMute(mute);

        }

        /// <summary>
        /// Short mute only toggles the output mute field in RAM: no PIF command is sent and
        /// ChipStatus is not updated, unlike DoMute.
        /// </summary>
        internal override void DoShortMute(bool mute)
        {
            if (mute)
            {
                Evvonex.Common.Log.DebugFlow("Short Mute {0}", _alohaChip.SideText);
                _ramWrite.Miscellaneous.Frontend_status.WindowRbh_control.MuteirqMute_output.RawValue.Scalar = 1;
            }
            else
            {
                Evvonex.Common.Log.DebugFlow("Short Unmute {0}", _alohaChip.SideText);
                _ramWrite.Miscellaneous.Frontend_status.WindowRbh_control.MuteirqMute_output.RawValue.Scalar = 0;
            }

            m_fusionChip.WriteRam();
        }

        /// <summary>
        /// Writes 1 to freeze or 0 to unfreeze into the stop_filter_update field, then pushes the
        /// RAM image.
        /// </summary>
        public override void FreezeGain(bool Freeze)
        {
            if (Freeze)
            {
                Evvonex.Common.Log.DebugFlow("Freeze gain {0}", _alohaChip.SideText);
                _ramWrite.Fixed.Gainp_routing.WindowGainp_fd_fixed.Stop_filter_update.RawValue.Scalar = 1;
            }
            else
            {
                Evvonex.Common.Log.DebugFlow("Unfreeze gain {0}", _alohaChip.SideText);
                _ramWrite.Fixed.Gainp_routing.WindowGainp_fd_fixed.Stop_filter_update.RawValue.Scalar = 0;
            }
            m_fusionChip.WriteRam();
        }

        /// <summary>
        /// Read chip identification from eepromsimul.
        /// </summary>
        /// <param name="hiIdentification">Out parameter.</param>
        public override void GetSimulateChipID(ref HIIdentification hiIdentification)
        {
            hiIdentification.Side = m_fusionChip.DefinedSide;

            // The two family ID bytes carry both the HI number and the brand; the HIIdentification
            // helpers split them, and MakeBranding merges them back.
            byte[] familyID = new byte[2];
            hiIdentification.Clear();
            hiIdentification.Manifacturer = (int)EepromSimul.Miscellaneous.Device_id.WindowDevice_id.Manufacturer_id.RawValue.Scalar;

            familyID[0] = (byte)EepromSimul.Miscellaneous.Device_id.WindowDevice_id.Family_id_b0.RawValue.Scalar;
            familyID[1] = (byte)EepromSimul.Miscellaneous.Device_id.WindowDevice_id.Family_id_b1.RawValue.Scalar;

            int hiNbr = HIIdentification.ExtractHINumber(familyID);
            int brand = HIIdentification.ExtractBrandID(familyID);

            hiIdentification.HINumber = hiNbr;
            hiIdentification.BrandID = brand;

            // Target name, version and revision are taken from the same device ID window.
            GetMMTarget(ref hiIdentification);

        }

        /// <summary>
        /// Read deviceinfo from eepromsimul.
        /// </summary>
        /// <param name="deviceInfo">Out parameter.</param>
        public override void GetSimulateDeviceInfo(ref DeviceInfo deviceInfo)
        {
            // The four serial fields are combined little-endian with b0 as the lowest byte:
            // b0=0x78, b1=0x56, b2=0x34 and b3=0x12 give 0x12345678.
            uint[] serial = new uint[4];
            serial[0] = EepromSimul.Miscellaneous.Device_id.WindowDevice_id.Serial_number_b0.RawValue.Scalar;
            serial[1] = EepromSimul.Miscellaneous.Device_id.WindowDevice_id.Serial_number_b1.RawValue.Scalar;
            serial[2] = EepromSimul.Miscellaneous.Device_id.WindowDevice_id.Serial_number_b2.RawValue.Scalar;
            serial[3] = EepromSimul.Miscellaneous.Device_id.WindowDevice_id.Serial_number_b3.RawValue.Scalar;

            UInt32 serialNumber = serial[0] | ((uint)serial[1]) << 8 | ((uint)serial[2]) << 16 | ((uint)serial[3]) << 24;

            deviceInfo.SerialNumber = serialNumber;
            deviceInfo.PacketNumber = EepromSimul.Miscellaneous.Software_settings_validity.WindowVersioning.PacketNumberMajor.RawValue.Scalar;
            deviceInfo.MinorPacketNumber = EepromSimul.Miscellaneous.Software_settings_validity.WindowVersioning.PacketNumberMinor.RawValue.Scalar;

            // New in Aloha02
            try
            {
                // The resident serial number is used only when the device ID serial is 0 and its
                // first byte passes IsValid. Any exception in this block is dropped, which leaves
                // the serial taken from the device ID fields.
                if (deviceInfo.SerialNumber == 0 && EepromSimul.Miscellaneous.Resident_serial_number.WindowDevice_id_serial_number.Serial_number_b0.RawValue.IsValid(0, 0))
                {
                    serial[0] = EepromSimul.Miscellaneous.Resident_serial_number.WindowDevice_id_serial_number.Serial_number_b0.RawValue.Scalar;
                    serial[1] = EepromSimul.Miscellaneous.Resident_serial_number.WindowDevice_id_serial_number.Serial_number_b1.RawValue.Scalar;
                    serial[2] = EepromSimul.Miscellaneous.Resident_serial_number.WindowDevice_id_serial_number.Serial_number_b2.RawValue.Scalar;
                    serial[3] = EepromSimul.Miscellaneous.Resident_serial_number.WindowDevice_id_serial_number.Serial_number_b3.RawValue.Scalar;

                    serialNumber = serial[0] | ((uint)serial[1]) << 8 | ((uint)serial[2]) << 16 | ((uint)serial[3]) << 24;
                    deviceInfo.SerialNumber = serialNumber;
                }
            }
            catch (Exception)
            {   
            }
        }

        /// <summary>
        /// Stores the enum's integer value in a RAM field, then applies it with the audible-only
        /// strategy rather than a plain WriteRam.
        /// </summary>
        public override void SetFittingMode(eFITTING_MODE fittingMode)
        {
            Evvonex.Common.Log.DebugFlow("Set fitting mode {0} {1}", fittingMode.ToString(), _alohaChip.SideText);
            _ramWrite.Fixed.Software_fixed.WindowDummy_fixed.Dummy9.RawValue.Scalar = (uint)fittingMode;

            _alohaChip.ApplyChanges(eAPPLY_CHANGES_STRATEGY.AUDIBLE_ONLY);
        }

        /// <summary>
        /// Reads the field from the device into the RAM read image before using it, so the result
        /// reflects the chip rather than the last value set. A value that is not a defined
        /// eFITTING_MODE member falls back to NORMAL.
        /// </summary>
        public override eFITTING_MODE GetFittingMode()
        {
            AttributeList list = new AttributeList();
            list.Clear();
            list.Add(_ramRead.Fixed.Software_fixed.WindowDummy_fixed.Dummy9);
            _alohaChip.ReadAttributesListFromRam(list);

            eFITTING_MODE fittingMode = eFITTING_MODE.NORMAL;

            uint Result = _ramRead.Fixed.Software_fixed.WindowDummy_fixed.Dummy9.RawValue.Scalar;

            if (Enum.IsDefined(typeof(eFITTING_MODE), (int)Result))
            {
                fittingMode = (eFITTING_MODE)Result;
            }

            return fittingMode;
        }

        /// <summary>
        /// Builds the target name by walking the device ID window's attributes in enumeration
        /// order; each must implement IAttributeScalarReadWrite or the cast throws.
        /// </summary>
        private void GetMMTarget(ref HIIdentification hiIdentification)
        {
            System.Text.StringBuilder strBuild = new System.Text.StringBuilder();

            System.Collections.IEnumerator numer = EepromSimul.Miscellaneous.Device_id.WindowDevice_id.GetEnumerator();

            int idx = 0;

            while (numer.MoveNext())
            {
                idx++;
                IAttributeScalarReadWrite attributeScalar = (IAttributeScalarReadWrite)numer.Current;
                // idx is raised before this test, so the first attribute counts as 1. Positions 13
                // through 38, which is 26 attributes, are read as one character each, and zero
                // values are skipped rather than ending the name.
                if (idx > 12 && idx < 39)
                {
                    if (attributeScalar.RawValue.Scalar != 0)
                        strBuild.Append((char)attributeScalar.RawValue.Scalar);
                }
            }
            hiIdentification.TargetName = strBuild.ToString();
            hiIdentification.TargetVersion = (int)EepromSimul.Miscellaneous.Device_id.WindowDevice_id.Core_00_version.RawValue.Scalar;
            hiIdentification.TargetRevision = (int)EepromSimul.Miscellaneous.Device_id.WindowDevice_id.Core_01_revision.RawValue.Scalar;

        }

        // Branding - Merge a HI brand to 4/5 -digit HIX model number
        protected internal override void MakeBranding(HIIdentification hiIdentification, Belmerex.Lego2mm2.LogicalEepromLayout layout)
        {
            // Only byte 1 of the merged family ID is written into the layout. Byte 0 is left as it
            // was, and a result shorter than two bytes writes nothing.
            byte[] familyID = HIIdentification.MergeBrandAndHiNumber(hiIdentification.BrandID, hiIdentification.HINumber);

            if (familyID.Length > 1)
            {
                (layout as Belverio.MemoryMaps.ALOHA02.LogicalEepromLayout).Miscellaneous.Device_id.WindowDevice_id.Family_id_b1.RawValue.Scalar = (uint)familyID[1];
            }
        }
        #endregion


        #region TEST
        /// <summary>
        /// Runs one diagnostic action chosen by TestType; each branch checks a different value, so
        /// at most one runs. retVal is reassigned only by type 8.
        /// </summary>
        public string Test(int TestType, string testParam)
        {
            string retVal = "";
            
            if (TestType == 2)
            {
                // Type 2 sets control 16 of the first physical program and writes EEPROM.
                EepromSimul.PhysicalPrograms[0].ControlVector[15] = 146;
                m_fusionChip.WriteEeprom(false);
            }

            if (TestType == 3)
            {
                Type fusioncontrol = (m_fusionChip.EepromSimul.GetType());
                XmlSerializer regSerializer = new XmlSerializer(fusioncontrol);
                // FileMode.Open throws FileNotFoundException when the file is not in the working
                // directory; the stream is closed right after it is opened.
                FileStream fs = new FileStream("MemorySetting.xml", FileMode.Open, FileAccess.Read);
                fs.Close();
            }
            
            if (TestType == 4)
            {
                EepromSimul.Modes[0].ControlVector[0 ] = 150;
            }
            if (TestType ==5)
            {
                // Types 5 and 6 set element 1 of Pst_normal to 4 or to 1, then write EEPROM.
                EepromSimul.Fixed.Pst_fixed.WindowProgCtrl_fixed.Pst_normal.RawValue[1] = 4;
                m_fusionChip.WriteEeprom(false);
            }
            if (TestType ==6)
            {
                EepromSimul.Fixed.Pst_fixed.WindowProgCtrl_fixed.Pst_normal.RawValue[1] = 1;
                m_fusionChip.WriteEeprom(false);
            }
            if (TestType == 7)
            {
                EepromSimul.Modes[0].ControlVector[0] = 151;

                // debug L2P  
                PhysicalLayout physec = new EepromPhysicalLayout();

                // Logical Eeprom control
                LogicalEepromLayout logic = new LogicalEepromLayout();
                LogicalRamLayout ramlayout = new LogicalRamLayout();

                // Type 7 copies the control data into a new logical layout and marks it invalid.
                // It then sets one mode control, converts the layout to physical form and takes
                // the segment at index 3.
                logic.CopyControlFrom(m_fusionChip.EepromSimul);
                logic.SetInvalid();

                logic.Modes[0].ControlVector[0] = 151;

                this._alohaChip.Target.L2P.Logical2Physical(logic, physec);
                Belmerex.Lego2mm2.PhysicalSegment Phy_TDA_RAW_ADDR = physec[3];
                foreach (PhysicalRegister p in Phy_TDA_RAW_ADDR)
                {
                }
                // The RAM layout written here is the one newly constructed above, not the chip's
                // RAM image.
                m_fusionChip.Target.WriteRAM(ramlayout);
            }

            // TestType 8 code - write in a string.
            if (TestType == 8)
            {
                StringWriter sw = new StringWriter();
                XmlTextWriter xtw = new XmlTextWriter(sw);
                xtw.Formatting = Formatting.Indented;

                xtw.Formatting = Formatting.Indented;
                
                retVal = sw.ToString();
            }

            // TestType 9 code - loading with XmlDocument
            if (TestType == 9)
            {
                XmlDocument doc = new XmlDocument();
                // With XmlResolver set to null, the document resolves no external resources while
                // parsing testParam; malformed XML makes LoadXml throw XmlException.
                doc.XmlResolver = null;
                doc.LoadXml(testParam);

                XmlElement el = doc.DocumentElement;
                System.Xml.XPath.XPathNavigator xNav = el.CreateNavigator();
            }
            if (TestType == 10)
            {
                uint value = 99;
                try
                {
                    // A failed conversion leaves value at 99, while a null testParam converts to 0
                    // without throwing.
                    value = Convert.ToUInt32(testParam);
                }
                catch (Exception)
                {

                }
                EepromSimul.Miscellaneous.Software_audiology.WindowMiscellaneous.VCRange.RawValue.Scalar = value;
                EepromSimul.Miscellaneous.Software_audiology.WindowMiscellaneous.VCRange.InterpretedValue.Scalar =
                    EepromSimul.Miscellaneous.Software_audiology.WindowMiscellaneous.VCRange.InterpretedValue.Scalar;
            }

            if (TestType == 11)
            {
                LogicalRamLayout tempRam = this._alohaChip.Ram as LogicalRamLayout;
                LogicalEepromLayout tempEeprom = this._alohaChip.Eeprom as LogicalEepromLayout;
                LogicalEepromLayout tempSimulEeprom = this._alohaChip.EepromSimul as LogicalEepromLayout;

                AttributeList list = new AttributeList();
                list.Clear();
                list.Add(tempEeprom.Miscellaneous.Software_audiology.WindowMiscellaneous.VCRange);
                AttributeList list2 = new AttributeList();
                list2.Clear();
                list2.Add(tempSimulEeprom.Miscellaneous.Software_audiology.WindowMiscellaneous.VCRange);

                // Type 11 reads VCRange from the device into both the chip and simulated EEPROM
                // images, then reuses list to read the current program from RAM.
                m_fusionChip.ReadEEPROMAttributesList(list,list2);

                list.Clear();
                list.Add(tempRam.Fixed.Mcs_internal.WindowMcsp_internal.Current_program);
                m_fusionChip.ReadRAMAttributes(list);

            }

            // TestType 12 code to setoffchipsetting to oboard
            if (TestType == 12)
            {
                // Type 12 loads off-chip settings from a fixed file name.
                _alohaChip.IChipSettings.LoadOffChipSettings("Pharos505DM_OffChipSettings.xml", eDATA_SOURCE.FULLPATH_FILE);
            }
            return retVal;
        }
        #endregion
    }
}
