/*
 * Carries out chip-level operations for the Aloha01 variant by reading and writing fields in three
 * typed views of the parent chip's memory images: the EEPROM simulation, the RAM write image and
 * the RAM read-back image. Setters change a field in the RAM write image and then push it to the
 * device with WriteRam or ApplyChanges. GetFittingMode first reads the field back from device RAM
 * into the read image. The identification methods decode manufacturer, HI number, brand, serial
 * and target details from the Device_id window of the EEPROM simulation. Test runs one of several
 * diagnostic actions chosen by an integer code.
 */
using System;
using System.IO;
using System.Text;
using Belmerex.Common;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using Belmerex.Lego2mm2;
using Belmerex.HiConnection;
using Belmerex.Targets.FcDotNet;
using Belmerex.NearFieldCommunication;
using Belverio.MemoryMaps.ALOHA01;
using Evvonex.Common.Localize;
using LogicalEepromLayout = Belverio.MemoryMaps.ALOHA01.LogicalEepromLayout;
using LogicalRamLayout = Belverio.MemoryMaps.ALOHA01.LogicalRamLayout;

namespace Fusion.Aloha01
{
    public class GeneralPurposeAloha01 : GeneralPurpose
    {
        /// <summary>
        /// Set once in the constructor; every layout property below dereferences it, so each call
        /// on this class goes through the same Aloha01Chip instance.
        /// </summary>
        Aloha01Chip _alohaChip = null;	// Helper pointer

        /// <summary>
        /// The 'as' cast yields null if the chip holds a different layout type, and the first
        /// member access on the result then throws NullReferenceException.
        /// </summary>
        LogicalEepromLayout EepromSimul
        {
            get
            {
                return _alohaChip.EepromSimul as LogicalEepromLayout;
            }
        }

        /// <summary>
        /// Setters modify this image, and the changes reach the device only when WriteRam or
        /// ApplyChanges is called afterwards.
        /// </summary>
        LogicalRamLayout _ramWrite
        {
            get
            {
                return _alohaChip.RamWrite as LogicalRamLayout;
            }
        }

        /// <summary>
        /// Holds values read back from the device; its fields are current only after a
        /// ReadAttributesListFromRam or ReadRAMAttributes call has filled them.
        /// </summary>
        LogicalRamLayout _ramRead
        {
            get
            {
                return _alohaChip.Ram as LogicalRamLayout;
            }
        }

        /// <summary>
        /// Constructor that initializes itself based on the given
        /// FusionChip object.
        /// </summary>
        /// <param name="fusionChip">The parent FusionChip instance</param>
        public GeneralPurposeAloha01(FusionChip fusionChip)
            : base(fusionChip)
        {
            // An explicit cast, so constructing this class with any FusionChip that is not an
            // Aloha01Chip throws InvalidCastException.
            _alohaChip = (Aloha01Chip)fusionChip;
        }

        /// <summary>
        /// Fitting server communication initialisation step
        /// </summary>
        internal override void Initialize()
        {
            // Adds nothing to the base initialisation.
            base.Initialize();
        }

        /// <summary>
        /// Toggle mute on/off
        /// </summary>
        /// <param name="mute">Set mute on/off</param>
        public override void DoMute(bool mute)
        {
            if (mute)
            {
                // Both branches send the mute command; unmuting also clears the mute-output field
                // that DoShortMute sets, so an unmute ends a short mute as well.
                Evvonex.Common.Log.DebugFlow("Mute {0}", _alohaChip.SideText);
                _alohaChip.PIFCommands.Mute(mute);
            }
            else
            {
				Evvonex.Common.Log.DebugFlow("Unmute {0}", _alohaChip.SideText);
                _alohaChip.PIFCommands.Mute(mute);
                _ramWrite.Miscellaneous.Frontend_status.WindowRbh_control.MuteirqMute_output.RawValue.Scalar = 0;
            }

            // The RAM write happens before the status update, so ChipStatus reports the new mute
            // state only after the chip has been written.
            m_fusionChip.WriteRam();			
            m_fusionChip.ChipStatus.SetMute(mute);
            

        }

        /// <summary>
        /// Toggle very short short-mute on/off, this is short for controlling the Denoise/NR
        /// </summary>
        /// <param name="mute"></param>
        internal override void DoShortMute(bool mute)
        {
           if (mute)
            {
                Evvonex.Common.Log.DebugFlow("Short Mute {0}", _alohaChip.SideText);
                // Only the RAM field is changed; no PIF command is sent and ChipStatus is not
                // updated, so a short mute is not reflected in the chip's mute status.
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
        /// Toggle freezeGain on/off
        /// </summary>
        /// <param name="Freeze">Set freeze on/off</param>
        public override void FreezeGain(bool Freeze)
        {
            if (Freeze)
            {
                Evvonex.Common.Log.DebugFlow("Freeze gain {0}", _alohaChip.SideText);
                // A value of 1 stops filter updates and 0 resumes them; WriteRam below sends
                // whichever value was set.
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
        /// Generate the chip HI identification object, bases on information in EEPROM simulation Device ID
        /// </summary>
        /// <param name="hiIdentification">Returned chip HI identification object</param>
        public override void GetSimulateChipID(ref HIIdentification hiIdentification)
        {
            hiIdentification.Side = m_fusionChip.DefinedSide;

            //Generate byte register with EEPROM simulation content

            byte[] hiNumberBytes = new byte[2];

            hiIdentification.Clear();

            //Generate all the chip info from the register
            //extrat value from byte array
            hiIdentification.Manifacturer = (int)EepromSimul.Miscellaneous.Device_id.WindowDevice_id.Manufacturer_id.RawValue.Scalar;
            // Both family-id bytes go into one two-byte array, from which ExtractHINumber and
            // ExtractBrandID each decode their value.
            hiNumberBytes[0] = (byte)EepromSimul.Miscellaneous.Device_id.WindowDevice_id.Family_id_b0.RawValue.Scalar;
            hiNumberBytes[1] = (byte)EepromSimul.Miscellaneous.Device_id.WindowDevice_id.Family_id_b1.RawValue.Scalar;
			int hiNumber = HIIdentification.ExtractHINumber(hiNumberBytes);
			int brandID = HIIdentification.ExtractBrandID(hiNumberBytes);
			hiIdentification.HINumber = hiNumber;
			hiIdentification.BrandID = brandID;
			// Fills the target name, version and revision from the same Device_id window.
			GetMMTarget(ref hiIdentification);
		}

        /// <summary>
        /// Get the serial and packet numbers from the EEPROM simulation
        /// </summary>
        /// <param name="deviceInfo">Data structure that should be initialized with the number</param>
		public override void GetSimulateDeviceInfo(ref DeviceInfo deviceInfo)
        {
            //Device serial number
            uint[] serial = new uint[4];
            serial[0] = EepromSimul.Miscellaneous.Device_id.WindowDevice_id.Serial_number_b0.RawValue.Scalar;
            serial[1] = EepromSimul.Miscellaneous.Device_id.WindowDevice_id.Serial_number_b1.RawValue.Scalar;
            serial[2] = EepromSimul.Miscellaneous.Device_id.WindowDevice_id.Serial_number_b2.RawValue.Scalar;
            serial[3] = EepromSimul.Miscellaneous.Device_id.WindowDevice_id.Serial_number_b3.RawValue.Scalar;
            // The four bytes are combined with b0 as the lowest byte; for example b0=0x78,
            // b1=0x56, b2=0x34, b3=0x12 give 0x12345678.
            uint serialNumber = serial[0] | (serial[1] << 8) | (serial[2] << 16) | (serial[3] << 24);
            deviceInfo.SerialNumber = serialNumber;
            deviceInfo.PacketNumber = EepromSimul.Miscellaneous.Software_audiology_formula.WindowVersioning.PacketNumberMajor.RawValue.Scalar;
			deviceInfo.MinorPacketNumber = EepromSimul.Miscellaneous.Software_audiology_formula.WindowVersioning.PacketNumberMinor.RawValue.Scalar;
        }

        /// <summary>
        /// Changes the fitting mode of the chip
        /// </summary>
        /// <param name="fittingMode"></param>
        public override void SetFittingMode(eFITTING_MODE fittingMode)
        {
            Evvonex.Common.Log.DebugFlow("Set fitting mode {0} {1}", fittingMode.ToString(), _alohaChip.SideText);
            // The enum's integer value is stored in Dummy9, and ApplyChanges with the AUDIBLE_ONLY
            // strategy sends the change to the chip.
            _ramWrite.Fixed.Software_fixed.WindowDummy_fixed.Dummy9.RawValue.Scalar = (UInt32)fittingMode;
            _alohaChip.ApplyChanges(eAPPLY_CHANGES_STRATEGY.AUDIBLE_ONLY);
        }

        /// <summary>
        /// Gets the fitting mode of the chip
        /// </summary>
        /// <returns>fittingMode</returns>
        public override eFITTING_MODE GetFittingMode()
        {
            // We will return normal if no mode is found
            AttributeList attList = new AttributeList();
            attList.Clear();
            attList.Add(_ramRead.Fixed.Software_fixed.WindowDummy_fixed.Dummy9);
            // Reads Dummy9 from device RAM into the read image first, so the result reflects the
            // chip rather than the last value written.
            _alohaChip.ReadAttributesListFromRam(attList);
            eFITTING_MODE mode = eFITTING_MODE.NORMAL;
            UInt32 rawValue = _ramRead.Fixed.Software_fixed.WindowDummy_fixed.Dummy9.RawValue.Scalar;
            // Raw values that are not a defined eFITTING_MODE member leave the result at NORMAL.
            if (Enum.IsDefined(typeof(eFITTING_MODE), (eFITTING_MODE)(int)rawValue))
            {
                mode = (eFITTING_MODE)rawValue;
            }
            return mode;
        }

		void GetMMTarget(ref HIIdentification hiIdentification)
        {
            StringBuilder target = new StringBuilder();


            // The attributes are walked in enumeration order with a 1-based counter. Only
            // positions 13 through 38 contribute, and each nonzero value is appended as one
            // character. Zeros are skipped rather than ending the name, so the values 65, 0, 66
            // give "AB".
            IEnumerator enumerator = EepromSimul.Miscellaneous.Device_id.WindowDevice_id.GetEnumerator();
            int i = 0;
            while (enumerator.MoveNext())
            {
                i++;
                IAttributeScalarReadWrite attr = (IAttributeScalarReadWrite)enumerator.Current;

                if (i > 12 && i < 39 && attr.RawValue.Scalar != 0)
                {
                    target.Append((char)attr.RawValue.Scalar);
                }
            }

            hiIdentification.TargetName = target.ToString();
            hiIdentification.TargetVersion = (int)EepromSimul.Miscellaneous.Device_id.WindowDevice_id.Core_00_version.RawValue.Scalar;
            hiIdentification.TargetRevision = (int)EepromSimul.Miscellaneous.Device_id.WindowDevice_id.Core_01_revision.RawValue.Scalar;
        }

        protected    internal override void MakeBranding(HIIdentification hiIdentification, Belmerex.Lego2mm2.LogicalEepromLayout layout)
        {
            // Only the second merged byte is written, into Family_id_b1. A result shorter than two
            // bytes leaves the layout unchanged.
            byte[] registerBindings = HIIdentification.MergeBrandAndHiNumber(hiIdentification.BrandID, hiIdentification.HINumber);
            if (registerBindings.Length > 1)
                (layout as LogicalEepromLayout).Miscellaneous.Device_id.WindowDevice_id.Family_id_b1.RawValue.Scalar = (uint)registerBindings[1];

        }

        /// <summary>
        /// Test function
        /// </summary>
        /// <param name="TestType">Select special test type</param>
        /// <param name="testParam">Test parameter</param>
        /// <returns>Return string content for some test type</returns>
        public string Test(int TestType, string testParam)
        {
            // Voice prompt. set VPB control word
            //
            string ret = "";

            // Each code is tested by its own if statement and unknown codes do nothing. Only code
            // 8 sets the returned string; every other code returns an empty string.
            if (TestType == 2)
            {
                EepromSimul.PhysicalPrograms[0].ControlVector[15] = 0x92;//146
                m_fusionChip.WriteEeprom(false); //Eeprom is not validated
            }

            if (TestType == 3)
            {
                object mm = m_fusionChip.EepromSimul;
                Type type = mm.GetType();

                XmlSerializer ser = new XmlSerializer(mm.GetType());
                FileStream file = new FileStream("MemorySetting.xml", FileMode.Open, FileAccess.Read);
                file.Close();
            }

            if (TestType == 4) //Write to eeprom using different Modes
            {
                // Changes only the EEPROM simulation image; nothing is written to the device here.
                EepromSimul.Modes[0].ControlVector[0] = 150;
            }

            if (TestType == 5) //Write bypass prog trig to 4 -> hearaid mute
            {
                EepromSimul.Fixed.Pst_fixed.WindowProgCtrl_fixed.Pst_normal.RawValue[1] = 4; //Bypass program fast
                m_fusionChip.WriteEeprom(false); //Eeprom is not validated
            }

            if (TestType == 6) //Write bypass prog trig to 1
            {
                EepromSimul.Fixed.Pst_fixed.WindowProgCtrl_fixed.Pst_normal.RawValue[1] = 1; //Bypass program fast
                m_fusionChip.WriteEeprom(false); //Eeprom is not validated
            }

            if (TestType == 7) //Write VC 151 to 0
            {
                EepromSimul.Modes[0].ControlVector[0] = 151;
                {
                    EepromPhysicalLayout layoutP = new EepromPhysicalLayout();
                    LogicalEepromLayout layoutL = new LogicalEepromLayout();
                    LogicalRamLayout layoutR = new LogicalRamLayout();



                    // Builds a separate logical layout from a copy of the simulation's control
                    // data and marks it invalid. The target's L2P converter then maps it into a
                    // physical layout.
                    layoutL.CopyControlFrom(m_fusionChip.EepromSimul);
                    layoutL.SetInvalid();
                    layoutL.Modes[0].ControlVector[0] = 151;

                    _alohaChip.Target.L2P.Logical2Physical(layoutL, layoutP);

                    PhysicalSegment physSegment = layoutP[3];

                    foreach (PhysicalRegister pR in physSegment)
                    {

                    }
                    // Sends a newly constructed RAM layout to the target.
                    m_fusionChip.Target.WriteRAM(layoutR);
                }
            }

            if (TestType == 8) //Get progne effect 
            {
                // Serialises the program effect states as indented XML and returns them as the
                // method's result.
                System.IO.StringWriter writer = new StringWriter();
                XmlTextWriter xmlWriter = new XmlTextWriter(writer);
                xmlWriter.Formatting = Formatting.Indented;

                EepromSimul.Miscellaneous.Software_audiology_formula.WindowProgramEffectStates.WriteXml(xmlWriter);
                xmlWriter.Formatting = Formatting.Indented;
                ret = writer.ToString();
            }
            if (TestType == 9) //Set progne effect 
            {
                XmlDocument xmlDoc = new XmlDocument();
                // With no resolver, external DTDs and entities referenced by testParam are not
                // fetched. LoadXml throws XmlException on malformed input, and that exception
                // leaves Test uncaught.
                xmlDoc.XmlResolver = null;
                xmlDoc.LoadXml(testParam);

                XmlElement xmlElement = xmlDoc.DocumentElement;
                System.Xml.XPath.XPathNavigator nav = xmlElement.CreateNavigator();

                // Loads the program effect states from the parsed document into the EEPROM
                // simulation image only.
                EepromSimul.Miscellaneous.Software_audiology_formula.WindowProgramEffectStates.ReadXml(nav);
            }

            if (TestType == 10) //Set VCRange (EEPROM only)
            {
                uint val = 99;
                try
                {
                    // Convert.ToUInt32 returns 0 for a null string. Empty, non-numeric or
                    // out-of-range text throws, and the exception is swallowed, so val stays 99.
                    val = Convert.ToUInt32(testParam);
                }
                catch (Exception)
                {
                }
                EepromSimul.Miscellaneous.Software_audiology.WindowMiscellaneous.VCRange.RawValue.Scalar = val;
                EepromSimul.Miscellaneous.Software_audiology.WindowMiscellaneous.VCRange.InterpretedValue.Scalar = EepromSimul.Miscellaneous.Software_audiology.WindowMiscellaneous.VCRange.InterpretedValue.Scalar;
            }

            if (TestType == 11) // Reads VC range and current program
            {
                LogicalRamLayout ramRead = _alohaChip.Ram as LogicalRamLayout;
                LogicalEepromLayout eepromRead = _alohaChip.Eeprom as LogicalEepromLayout;
                LogicalEepromLayout eepromSimulWrite = _alohaChip.EepromSimul as LogicalEepromLayout;
                AttributeList attListE = new AttributeList();
                attListE.Clear();
                attListE.Add(eepromRead.Miscellaneous.Software_audiology.WindowMiscellaneous.VCRange);
                AttributeList attListRead = new AttributeList();
                attListRead.Clear();
                attListRead.Add(eepromSimulWrite.Miscellaneous.Software_audiology.WindowMiscellaneous.VCRange);
                // Reads VCRange from device EEPROM, pairing the EEPROM read image's attribute with
                // the simulation's attribute. The list is then reused to read the current program
                // from RAM. The values stay in the layouts and ret remains empty.
                m_fusionChip.ReadEEPROMAttributesList(attListE, attListRead);
                attListE.Clear();
                attListE.Add(ramRead.Fixed.Mcs_internal.WindowMcsp_internal.Current_program);
                m_fusionChip.ReadRAMAttributes(attListE);
            }

            if (TestType == 12) // Load OffChipSettings from Resource
            {
                // Loads off-chip settings from an embedded resource identified by name.
                _alohaChip.IChipSettings.LoadOffChipSettings("Pharos505DM_OffChipSettings", eDATA_SOURCE.RESOURCE);
            }
            
            //
            return ret;
        }

        /// <summary>
        /// An override with no body, so a forced mode change does nothing for this chip.
        /// </summary>
        internal protected override void ForceModeChange()
        {
        }
    }
}
