/*
 * Builds one program object per program number and keeps the program selection table (PST) for the
 * chip in step with the chip status. Changes are staged in the RamWrite layout or the simulated
 * EEPROM image and only reach the chip through WriteRam or WriteEeprom. Reads fill the separate
 * Ram layout through ReadRAMAttributes. PST lookups turn a physical program number into a 1-based
 * logical number, with 0 meaning not found. ActivatePst must write the PST number and set the chip
 * status before UpdatePst, which copies the table for the status's current group into RAM.
 */
using System;
using System.Collections.Generic;
using Belverio.MemoryMaps.ALOHA23;
using Evvonex.Common;
using Fusion.Commands;

namespace Fusion.Aloha23
{
	// Summary:
	// Class Holding The Programs (Up to 33) for "Cygnus"
	internal class AllProgramsAloha23 : AllPrograms
	{
        /// <summary>
        /// Set in the constructor loop, and read by the three layout properties below and by most
        /// methods.
        /// </summary>
        private Aloha23Chip _alohaChip;
        /// <summary>
        /// The as casts give null if the chip's image is not an ALOHA23 layout. The EEPROM image is
        /// the source for PST lookups and the target for default EEPROM flags.
        /// </summary>
        private LogicalEepromLayout _EepromSimul
        {
            get { return _alohaChip.EepromSimul as Belverio.MemoryMaps.ALOHA23.LogicalEepromLayout; }
        }

        /// <summary>
        /// Writes are staged in RamWrite, while _RamRead is the image that ReadRAMAttributes fills.
        /// A value read back from the chip therefore never overwrites staged write values.
        /// </summary>
        private LogicalRamLayout _RamWrite
        {
            get { return _alohaChip.RamWrite as Belverio.MemoryMaps.ALOHA23.LogicalRamLayout; }
        }
        private LogicalRamLayout _RamRead
        {
            get { return _alohaChip.Ram as Belverio.MemoryMaps.ALOHA23.LogicalRamLayout; }
        }

        public AllProgramsAloha23(FusionChip fusionChip, ICollection<int> programNumberList)
            :base(fusionChip, programNumberList)
		{
            // Programs are numbered from 1 to _maxProgramNumber inclusive and keyed by their
            // ProgramNumber.
            for (int programNbr = 1; programNbr <= this._maxProgramNumber; programNbr++)
            {
                Programs program = new ProgramsAloha23(fusionChip, programNbr);
                _programs.Add(program.ProgramNumber, program);
                // This is assigned on every pass with the same value. With no programs, the loop
                // never runs and _alohaChip stays null.
                _alohaChip = (Aloha23Chip)fusionChip;
            }

			// The list is only filled while it is empty, so SetProgramsWithEffects cannot add the
			// same numbers twice.
			if( _programsWithEffects.Count == 0 )
			{
				SetProgramsWithEffects();
			}
        }

        /// <summary>
        /// Effects-capable programs are 1 to 20 plus 27 and 33, excluding 5, 8, 9, 10, 15 and 18.
        /// That gives 16 programs when the maximum is 33.
        /// </summary>
        private void SetProgramsWithEffects()
        {
            // With a smaller maximum, only the numbers up to it are checked. For example, a
            // maximum of 8 gives 1, 2, 3, 4, 6 and 7.
            for (int i = 1; i <= _maxProgramNumber; i++)
            {
                if ((i <= 20) || (i == 27) || (i == 33))
                {
                    if (i != 5 && i != 8 && i != 9 && i != 10 && i != 15 && i != 18)
                    {
                        _programsWithEffects.Add(i);
                    }
                }
            }
        }

        #region Private work functions

        //Find the logical program number given the Physical program and PST list
        private int GetPstProgramNumber(int physicalProgramNumber, ePST_GROUP pstGroup, eMEMORY_TYPE memory_type)
        {
            // Stays 0 when no column matches, which SetAudibleProgram treats as not found.
            int logicalProgramNumber = 0;
            Belmerex.Lego2mm2.Attribute attributePst = this.GetPstTable(pstGroup, memory_type);

            for (int i = 0; i < attributePst.ColumnCount; i++)
            {
                // Invalid cells are skipped and only the first match counts. For example, physical
                // program 4 found in column 2 gives logical program 3.
                if (attributePst.RawValue.IsValid(0, i) && attributePst.RawValue[0, i] == physicalProgramNumber)
                {
                    logicalProgramNumber = i + 1;
                    break;
                }
            }

            return logicalProgramNumber;
        }
        #endregion Private work functions

		#region Graphical User Interface specialized access
        /// <summary>
        /// An unknown PST group falls back to NORMAL. DIGITAL_SHOE and any group not listed return
        /// null, which callers that read ColumnCount will throw on.
        /// </summary>
        internal override Belmerex.Lego2mm2.Attribute GetPstTable(ePST_GROUP pstID, eMEMORY_TYPE memory_type)
        {
            if (!this._alohaChip.MemMapContainsPSTNumber(pstID))
            {
                Log.Warning("Unknown PST for this memory map " + pstID.ToString());
                pstID = ePST_GROUP.NORMAL;
            }

            Belmerex.Lego2mm2.Attribute currentPST = null;
            Belverio.MemoryMaps.ALOHA23.RegionPst_fixed.ProgCtrl_fixedWindow pst_fixedWindow;
            // Any memory type other than RAM reads from the simulated EEPROM image.
            if (memory_type == eMEMORY_TYPE.RAM)
            {
                pst_fixedWindow = _RamRead.Fixed.Pst_fixed.WindowProgCtrl_fixed;
            }
            else // eMEMORY_TYPE.EEPROM
            {
                pst_fixedWindow = _EepromSimul.Fixed.Pst_fixed.WindowProgCtrl_fixed;
            }
            switch (pstID)
            {
                case ePST_GROUP.NORMAL:
                    currentPST = pst_fixedWindow.Pst_normal;
                    break;

                case ePST_GROUP.ANALOG_SHOE:
                    currentPST = pst_fixedWindow.Pst_analog_shoe;
                    break;

                case ePST_GROUP.PHONECLIP_MUSIC:
                    currentPST = pst_fixedWindow.Pst_phoneclip_music;
                    break;

                case ePST_GROUP.PHONECLIP_PHONE:
                    currentPST = pst_fixedWindow.Pst_phoneclip_phone;
                    break;

                case ePST_GROUP.PHONECLIP_CONNECTLINE:
                    currentPST = pst_fixedWindow.Pst_phoneclip_cmic;
                    break;

                case ePST_GROUP.AUTOPHONE_LOCAL:
                    currentPST = pst_fixedWindow.Pst_autophone_local;
                    break;

                case ePST_GROUP.AUTOPHONE_REMOTE:
                    currentPST = pst_fixedWindow.Pst_autophone_remote;
                    break;

                case ePST_GROUP.FACTORY:
                    currentPST = pst_fixedWindow.Pst_factory;
                    break;

                case ePST_GROUP.TECHNICAL:
                    currentPST = pst_fixedWindow.Pst_technical;
                    break;

                case ePST_GROUP.PHONECLIP_TV:
                    currentPST = pst_fixedWindow.Pst_phoneclip_tv;
                    break;

                case ePST_GROUP.PHONECLIP_TELECOIL:
                    currentPST = pst_fixedWindow.Pst_phoneclip_telecoil;
                    break;

                case ePST_GROUP.PHONECLIP_MUSIC_BLUETOOTH:
                    currentPST = pst_fixedWindow.Pst_phoneclip_music_bluetooth;
                    break;

                case ePST_GROUP.PHONECLIP_FM:
                    currentPST = pst_fixedWindow.Pst_phoneclip_fm;
                    break;
                case ePST_GROUP.DIGITAL_SHOE:
                default:

                    break;
            }

            return currentPST;
        }

        /// <summary>
        /// This only stages the flag value and sends nothing to the chip. A memory type that is
        /// neither RAM nor EEPROM changes nothing.
        /// </summary>
        internal override void SetDefaultPst(ePST_FLAG pstFlag, eMEMORY_TYPE memoryType)
        {
            if (memoryType == eMEMORY_TYPE.RAM)
            {
                _RamWrite.Fixed.Pst_fixed.WindowProgCtrl_fixed.Pst_flags.RawValue.Scalar = (uint)pstFlag;
            }
            if(memoryType == eMEMORY_TYPE.EEPROM)
            {
                _EepromSimul.Fixed.FixedRegions.Pst_fixed.WindowProgCtrl_fixed.Pst_flags.RawValue.Scalar = (uint)pstFlag;
            }
        }
        #endregion Graphical User Interface specialized access

        #region Private worker functions

        protected override bool IsPgrogramWithEffects(int programNumber)
        {
            if (_programsWithEffects.Contains(programNumber))
            {
                return true;
            }
            return false;
        }
       
        #endregion Private worker functions

		#region Public interface
        // Summary:
        // Update the current PST on the chip and sets chip status and audible programs 
		// correctly to reflect actual PST.
        internal override void UpdatePst()
        {
            // The PST effect is copied and written to EEPROM first, so the EEPROM table read below
            // holds the values just sent.
            Effects.Effect pstEffect = this.GetEffect("ProgramSelectionTable");
            pstEffect.CopyToChip();
            _alohaChip.WriteEeprom(_alohaChip.Eeprom);
            Effects.EffectState pstEffectState = pstEffect.GetIEffectState(pstEffect.GetCurrentState()) as Effects.EffectState;
            pstEffectState.MakeStateAudible();

            ePST_GROUP currentPST =m_fusionChip.ChipStatus.CurrentPST;
			Belmerex.Lego2mm2.Attribute attributePst = GetPstTable(currentPST, eMEMORY_TYPE.EEPROM);

			// Columns that are invalid in the EEPROM table keep whatever value RamWrite already
			// holds.
			for( int c = 0; c < attributePst.ColumnCount; c++ )
			{
				if( attributePst.RawValue.IsValid( 0, c ) )
				{
                    _RamWrite.Fixed.Mcs_internal.WindowProgctrl_internal.Current_pst.RawValue[0, c] = attributePst.RawValue[0, c];
				}
			}

            // This runs after the copy, so the audible program replaces the value the table put in
            // that slot.
            if (m_fusionChip.ChipStatus.CurrentPST == ePST_GROUP.NORMAL)
            {
                // In NORMAL mode, the slot at AudibleProgramNormalPSTLocation (1-based) holds the
                // audible physical program.
                _RamWrite.Fixed.Mcs_internal.WindowProgctrl_internal.Current_pst.RawValue[0, (this.m_fusionChip.IAllPrograms as AllPrograms).AudibleProgramNormalPSTLocation - 1] = (uint)m_fusionChip.ChipStatus.Program;
            }

            // A single write sends the copied table and the audible-slot value together.
            _alohaChip.WriteRam();
        }

		// Set program as audible in logical 33 prog map or in the FW as fitting program
		internal override int SetAudibleProgram( int progNbr, bool FittingProgram )
		{
			// Returns the logical program number, or 0 when the physical program is not in the
			// current group.
			int logicalProgNbr = 0;

			ePST_GROUP currentPST = m_fusionChip.ChipStatus.CurrentPST;

			if( currentPST == ePST_GROUP.NORMAL )
			{
				uint audiblePhysicalProgramNumber = (uint)progNbr;
                int audibleProgramNormalPSTLocation = (this.m_fusionChip.IAllPrograms as AllPrograms).AudibleProgramNormalPSTLocation;
				//for getting, always select Normal PST in PST tables in getting methods
                if (FittingProgram)
                {
                    // For a fitting program, the logical number is the fitting slot itself. For
                    // example, with slot 5 and program 12, index 4 gets 12 and 5 is returned.
                    logicalProgNbr = audibleProgramNormalPSTLocation;
                }
                else
                {
                    // For a normal program, the logical number comes from the EEPROM table lookup
                    // instead.
                    logicalProgNbr = GetPstProgramNumber(progNbr, currentPST, eMEMORY_TYPE.EEPROM);
                    //not used for fitting, normal and do not change value at fitting location
                    audiblePhysicalProgramNumber = 0;
                }

                // This write runs in both NORMAL branches, so a non-fitting call clears the
                // fitting slot to 0.
                _RamWrite.Fixed.Mcs_internal.WindowProgctrl_internal.Current_pst.RawValue[0, audibleProgramNormalPSTLocation - 1] = audiblePhysicalProgramNumber;
				m_fusionChip.WriteRam();
			}
			else
			{
				// For any group other than NORMAL, nothing is written to RAM. Only the lookup
				// decides the result.
				logicalProgNbr = GetPstProgramNumber(progNbr, currentPST, eMEMORY_TYPE.EEPROM);
			}

			// On 0 the chip status and the audible program number stay unchanged, and only a
			// warning is logged.
			if( logicalProgNbr != 0 )
			{
				Log.DetailedFlow( "Set (physical) program " + progNbr + " as audible in logical program " +
										logicalProgNbr + " " + m_fusionChip.SideText );

				_alohaChip.ChipStatus.SetProgramNumber(progNbr);
				_audibleProgramNumber = progNbr;
			}
            else
            {
                Log.Warning("Physical program " + progNbr + "not found in logical (PST) program group " + m_fusionChip.SideText);
            }

			return logicalProgNbr;
		}

        internal override eENVIRONMENT_TYPE GetModeEnvironment(int programNbr, int modeNbr)
        {
            // Delegates to the chip's environment mode table for the given program and mode.
            return _alohaChip.EnvironmentModes.GetModeEnvironment(programNbr, modeNbr);
        }

        /// <summary>
        /// The PST number is remapped for this memory map and written to RAM before the status is
        /// updated and UpdatePst runs, since UpdatePst reads CurrentPST.
        /// </summary>
        public override void ActivatePst(ePST_GROUP pstGroup)
        {
            _RamWrite.Fixed.Mcs_internal.WindowProgctrl_internal.Current_pst_number.RawValue.Scalar = (uint)_alohaChip.RemapMemoryMapSpecificPSTNumber(pstGroup);

            this.m_fusionChip.WriteRam();
            m_fusionChip.ChipStatus.SetCurrentPst(pstGroup);
            UpdatePst();
        }

        public override ICollection<int> GetCurrentPst()
        {
            //Get pst location for all physical programs in mcs memory
            AttributeList attributeToRead = new AttributeList();
            // The attribute is taken from the read image, so ReadRAMAttributes refreshes the same
            // object whose columns are walked below.
            Belmerex.Lego2mm2.Attribute attribMcs = _RamRead.Fixed.Mcs_internal.WindowProgctrl_internal.Current_pst;
            attributeToRead.Add(attribMcs);
            m_fusionChip.ReadRAMAttributes(attributeToRead);
            List<int> dataRead = null;

            // An attribute with no columns gives an empty list, never null.
            dataRead = new List<int>();
            
            if(attribMcs != null)
            {
                if (attribMcs.ColumnCount > 0)
                {
                    for (int column = 0; column < attribMcs.ColumnCount; column++)
                    {
                        if (attribMcs.RawValue.IsValid(0, column))
                        {
                            dataRead.Add((int)attribMcs.RawValue[0, column]);
                        }
                        else
                        {
                            // An invalid column is returned as 0, which keeps list positions
                            // matched to PST columns.
                            dataRead.Add(0);
                        }
                    }
                }
            }
            return dataRead;
        }

        /// <summary>
        /// Switches environment detection and triggering off or on for the current program.
        /// MakeStateAudibleOnly is used for both.
        /// </summary>
        public override void FadingOff(bool off)
        {
            Effects.EffectState effState;
            // The effect is taken from the program that the chip status currently marks as active,
            // so the switch applies to that program only.
            Effects.Effect effEnvDetEffect = this.Programs[m_fusionChip.ChipStatus.Program].GetEffect("EnvironmentDetection");
            if (off)
            {
                effState = effEnvDetEffect.GetEffectState("Detection_Off_Triggering_Off");
            }
            else
            {
                effState = effEnvDetEffect.GetEffectState("Detection_On_Triggering_On");
            }

            effState.MakeStateAudibleOnly();
        }
		
		#endregion Public interface  
    }
}
