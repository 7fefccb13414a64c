using System;
using System.Collections.Generic;
using Evvonex.Model.BaseTypes;
using Belverio.MemoryMaps.ALOHA21;
using Belverio.MemoryMaps.ALOHA21.RegionPst_fixed;
using Evvonex.Model.Aloha21Net;
using Evvonex.ModelNet;
using Belmerex.Lego2mm2;
using Attribute = Belmerex.Lego2mm2.Attribute;
using LogicalEepromLayout = Belverio.MemoryMaps.ALOHA21.LogicalEepromLayout;
using LogicalRamLayout = Belverio.MemoryMaps.ALOHA21.LogicalRamLayout;

namespace Fusion.Aloha21
{
	/// <summary>
	/// Program collection for Aloha21 chips. It also manages the program selection tables (PST),
	/// the audible program and environment-detection fading.
	/// </summary>
	internal class AllProgramsAloha21: AllPrograms
	{
        #region Data fields
        private Aloha21Chip _alohaChip;
        #endregion

        #region Properties

         private LogicalEepromLayout _EepromSimul
            {
                get { return _alohaChip.EepromSimul as LogicalEepromLayout; }
            }

         private LogicalRamLayout _RamWrite
         {
             get { return _alohaChip.RamWrite as LogicalRamLayout; }
         }

         private LogicalRamLayout _RamRead
         {
             get { return _alohaChip.Ram as LogicalRamLayout; }
         }

		
		#endregion

        #region Constructor
        public AllProgramsAloha21(FusionChip fusionChip, ICollection<int> programNumberList)
			:base(fusionChip, programNumberList)
		{
			/**
			 * We need 33 Auds program objects because there are physical images of all the
			 * programs in this chip type.
			 */
			
			for (int i = 1; i <= _maxProgramNumber; i++)
			{
                    // Programs are numbered from 1 to _maxProgramNumber, and each one is keyed by
                    // its own number.
                    Programs newProgram = new ProgramsAloha21(fusionChip, i);
					_programs.Add(newProgram.ProgramNumber, newProgram);
                    _alohaChip = (Aloha21Chip)fusionChip;
			}
			
			if (_programsWithEffects.Count==0)
			{
				SetProgramsWithEffects();
			}
            
		}

        #endregion

        #region Methods
        private void SetProgramsWithEffects()
        {            
			for (int programNumber = 1; programNumber <= _maxProgramNumber; programNumber++)
			{
				// Only programs 1–20, 27 and 33 can carry effects; from these, the
				// non-programmable numbers listed below are left out.
				if ((programNumber <= 20) || (programNumber==27) || (programNumber==33))
				{                    
					switch(programNumber)
					{
					    case 5:
					    case 8:
					    case 9:
					    case 10:
					    case 15:
					    case 18:
						{
							break; //since these programmes is non-programmable.
						}
						default:
						{
							_programsWithEffects.Add(programNumber);
							break;
						}
					}
				}
			}	
        }

        /// <summary>
        /// Find the pst program number for the given PHYSICAL program number/pstID combination
        /// </summary>
        /// <param name="physicalProgramNumber">
        /// unique 0 based physical program number
        /// </param>
        /// <param name="pstGroup">
        /// Pst group enum</param>
        /// <param name="memory_type">RAM/EEPROM</param>
        /// <returns>a number between 0 and 4 representing the logical number of the 
        /// physical program number in the pst</returns>
        private int GetPstProgramNumber(int physicalProgramNumber, ePST_GROUP pstGroup,eMEMORY_TYPE memory_type)
        {
            // A result of 0 means the physical program was not found. Otherwise the result is the
            // 1-based column in the PST; for example, a match in column 2 returns 3.
            int returnValue = 0;
            Attribute pstTable = GetPstTable(pstGroup,memory_type);
            for (int i = 0; i < pstTable.ColumnCount; i++)
            {
                // Invalid cells are skipped, so an unset entry never matches program 0.
                if (pstTable.RawValue.IsValid(0,i) && (long)pstTable.RawValue[0,i] == physicalProgramNumber)
                {
                    returnValue = i + 1;
                    break;
                }
            }
            return returnValue;
        }

        /// <summary>
        /// Get an attribute from the pst table
        /// </summary>
        /// <param name="pstID"></param>
        /// <returns></returns>
        internal override Attribute GetPstTable(ePST_GROUP pstID, eMEMORY_TYPE memory_type)
        {
            Attribute attrReturn = null;
            ProgCtrl_fixedWindow pstTable;

            // RAM reads use the read layout, not the write layout, so they see what was last read
            // from the chip.
            if (memory_type == eMEMORY_TYPE.RAM)
            {
                pstTable = _RamRead.Fixed.Pst_fixed.WindowProgCtrl_fixed;
            }
            else
            {
                pstTable = _EepromSimul.Fixed.Pst_fixed.WindowProgCtrl_fixed;
            }
            switch (pstID)
            {
                case ePST_GROUP.NORMAL:
                    attrReturn = pstTable.Pst_normal;
                    break;
                case ePST_GROUP.ANALOG_SHOE:
                    attrReturn = pstTable.Pst_analog_shoe;
                    break;
                case ePST_GROUP.PHONECLIP_MUSIC:
                    attrReturn = pstTable.Pst_phoneclip_music;
                    break;
                case ePST_GROUP.PHONECLIP_PHONE:
                    attrReturn = pstTable.Pst_phoneclip_phone;
                    break;
                case ePST_GROUP.AUTOPHONE_LOCAL:
                    attrReturn = pstTable.Pst_autophone_local;
                    break;
                case ePST_GROUP.AUTOPHONE_REMOTE:
                    attrReturn = pstTable.Pst_autophone_remote;
                    break;
                case ePST_GROUP.FACTORY:
                    attrReturn = pstTable.Pst_factory;
                    break;
                case ePST_GROUP.TECHNICAL:
                    attrReturn = pstTable.Pst_technical;
                    break;
                default:
                    break;
            }
            // An unhandled group returns null.
            return attrReturn;
        }

        internal override void SetDefaultPst(ePST_FLAG pstFlag, eMEMORY_TYPE memoryType)
        {
            if (memoryType == eMEMORY_TYPE.RAM)
            {
                // The RAM flag goes to the write layout and is only sent once WriteRam is called.
                _RamWrite.Fixed.Mcs_internal.WindowProgctrl_internal.Pst_flags.RawValue.Scalar = (uint)pstFlag;


            }
            if (memoryType == eMEMORY_TYPE.EEPROM)
            {
                _EepromSimul.Fixed.FixedRegions.Mcs_internal.WindowProgctrl_internal.Pst_flags.RawValue.Scalar = (uint)pstFlag;


            }
        }

		protected override bool IsPgrogramWithEffects(int programNumber)
		{
			if(_programsWithEffects.Contains(programNumber))
				return true;
			else
				return false;
		}

        
        

        /// <summary>
        /// Order matters here: the PST effect is written to EEPROM first, its current state is made
        /// audible, and then the active table is mirrored into the RAM current PST.
        /// </summary>
        internal override void UpdatePst()
        {
            Fusion.Effects.Effect PST_Table = GetEffect("ProgramSelectionTable");
            PST_Table.CopyToChip();
            _alohaChip.WriteEeprom(_alohaChip.Eeprom);

            Fusion.Effects.EffectState PstState = (PST_Table.GetIEffectState(PST_Table.GetCurrentState()) as Fusion.Effects.EffectState);
            PstState.MakeStateAudible();

            ePST_GROUP CurrentPst = m_fusionChip.ChipStatus.CurrentPST;
            Attribute pstTable = GetPstTable(CurrentPst,eMEMORY_TYPE.EEPROM);
            /*
             * Copy the current pst table to the ram current pst.
             */
            for (int i = 0; i < pstTable.ColumnCount; i++)
            {
                // Invalid cells are skipped, so those RAM entries keep their earlier values.
                if (pstTable.RawValue.IsValid(0, i))
                {
                    _RamWrite.Fixed.Mcs_internal.WindowProgctrl_internal.Current_pst.RawValue[0,i]
                        = pstTable.RawValue[0,i];
                }
            }
            /*
             * However, when loading the casing program, this is not enough. The audible program number,
             * in normal logical pst number must be written too.
             */
            if (m_fusionChip.ChipStatus.CurrentPST == (int)ePST_GROUP.NORMAL)
            {
                // The location is 1-based, hence the -1 for the column index.
                _RamWrite.Fixed.Mcs_internal.WindowProgctrl_internal.Current_pst.RawValue[
                    0,((AllPrograms)m_fusionChip.IAllPrograms).AudibleProgramNormalPSTLocation - 1]
                    = (uint)m_fusionChip.ChipStatus.Program;
            }
            _alohaChip.WriteRam();
        }


		/* Set the program as audible by:
		 * 1. Set the physical program number as audible in the appropriate effect 
		 * 			To find the appropriate effect, see ASW_EMO_Init() in asw_emo_init.c.
		 * @2. Set the physical program number as audible in RAM.
		 * 3. Set the pst to the audible program (via ProgramSelectionTable in AlgorithmSelected).
		 * 
		 * This operation is done by ASW_PCT_set_audible_prog_and_mode that calls
		 * ASW_PCT_set_audible_prog_and_mode(ASW_PCT_FITTING_PROGRAM, uiPrgm, FALSE)
		 * or ASW_PCT_set_audible_prog_and_mode(ASW_PCT_DIAL_POSITION_PROGRAM, uiPrgm, FALSE).
		 * 
		 * ASW_PCT_set_audible_prog_and_mode calls ASW_PCT_set_audible_prog
		 * -> point 3. is done by ASW_PCT_set_audible_prog_in_all_psts(uiProg);
		 * -> point @2 ASW_PCT_NORMAL logical PST program = uiProg;
		 *
		 * The input parameter FittingProgram is set to true when loading the fitting program.
		 * Normally this is done when selecting a Behind-the-Ear program (casing program).
		 * 
		 * Setting the physical program numbers is done by the following call:
		 *		int ASW_EMO_SetAudibleProgram( int progNbr );
		 */
		internal override int SetAudibleProgram(int progNbr, bool FittingProgram)
		{
            // The return value is the 1-based logical PST location, or 0 when the program is not
            // found.
            int returnValue = 0;
            if (m_fusionChip.ChipStatus.CurrentPST == (int)ePST_GROUP.NORMAL)
            {
                uint logicalProgramNumber = (uint)progNbr;
                int logicalLocation = ((AllPrograms)m_fusionChip.IAllPrograms).AudibleProgramNormalPSTLocation;
                if (FittingProgram)
                {
                    returnValue = logicalLocation;
                }
                else
                {
                    returnValue = GetPstProgramNumber(progNbr, m_fusionChip.ChipStatus.CurrentPST,eMEMORY_TYPE.EEPROM);
                    // For a non-fitting program, the normal-PST slot in RAM is cleared to 0
                    // instead of being set to the program number.
                    logicalProgramNumber = 0;
                }
                //Set the PHYSICAL audible program into the corresponding portion of the
                //CURRENT PST in RAM.
                _RamWrite.Fixed.Mcs_internal.WindowProgctrl_internal.Current_pst.RawValue[0, logicalLocation -1] = logicalProgramNumber;
                m_fusionChip.WriteRam();
            }
            else
            {
                // Outside the normal PST, RAM is not touched; only the location is looked up.
                returnValue = GetPstProgramNumber(progNbr, m_fusionChip.ChipStatus.CurrentPST,eMEMORY_TYPE.EEPROM);
            }
			// The chip status and the audible program are only updated when a location was found.
			if(returnValue != 0)
			{
				Evvonex.Common.Log.DetailedFlow("Set (physical) program {0} as audible in logical program {1} {2}", progNbr.ToString(), returnValue.ToString(),m_fusionChip.SideText);
                _alohaChip.ChipStatus.SetProgramNumber(progNbr);		
                _audibleProgramNumber = progNbr;			
			}
			else
			{	
				Evvonex.Common.Log.Warning("Physical program {0}not found in logical (PST) program group {1}", progNbr.ToString(), m_fusionChip.SideText);
			}
			return returnValue;
		}

		/// <summary>
		/// Tells the environment type of the mode in a given program.
		/// </summary>
		/// <returns>The environment type of the mode.</returns>
		internal override eENVIRONMENT_TYPE GetModeEnvironment(int programNbr, int modeNbr)
		{
			return _alohaChip.EnvironmentModes.GetModeEnvironment(programNbr, modeNbr);
		}

        /// <summary>
        /// Activate a Program Selection Table (PST)
        /// </summary>
        /// <param name="pst">The PST to activate</param>
        public override void ActivatePst(ePST_GROUP pstGroup)
        {
            // The PST number is written to RAM before the chip status is updated, because
            // UpdatePst reads CurrentPST from the chip status.
            _RamWrite.Fixed.Mcs_internal.WindowProgctrl_internal.Current_pst_number.RawValue.Scalar = (uint)pstGroup;
            m_fusionChip.WriteRam();
            m_fusionChip.ChipStatus.SetCurrentPst(pstGroup);			
            UpdatePst();
        }


        /// <summary>
        /// I.e. in the normal pst, find the current physical program in logical programs in position 1 to 5.
        /// </summary>
        public override ICollection<int> GetCurrentPst()
        {
            AttributeList pstTableValue = new AttributeList();
            Attribute pstTable = _RamRead.Fixed.Mcs_internal.WindowProgctrl_internal.Current_pst;
            pstTableValue.Add(pstTable);
            m_fusionChip.ReadRAMAttributes(pstTableValue);
            List<int> result = null;
            result = new List<int>();
            // Invalid cells are reported as 0, so the result has one entry per column.
            if (pstTable != null && pstTable.ColumnCount > 0)
            {
                for (int i = 0; i < pstTable.ColumnCount; i++)
                {
                    if(pstTable.RawValue.IsValid(0,i))
                    {
                        result.Add((int)pstTable.RawValue[0,i]);
                    }
                    else
                    {
                        result.Add(0);
                    }
					
                }
            }
            return (ICollection<int>)result;
        }


		/// <summary>
		/// The fading is controlled by the effects: "Detection_Off_Triggering_Off", "Detection_On_Triggering_On".  
		/// These two effects control the fading of the automatic environment detection.  
		/// 1.Detection_Off_Triggering_Off: it turns off the automatic environment detection and also it gradually decreases its influences in the Triggering_Off.
		/// 2.Detection_On_Triggering_On: it turns on the automatic environment detection and also it gradually increases its influences in the Triggering_On.
		/// </summary>
		/// <param name="off"></param>
		/// 
		public override void FadingOff(bool off)
		{
			Fusion.Effects.EffectState outState;
			// Acts on the EnvironmentDetection effect of the program that is currently in the chip
			// status.
			Fusion.Effects.Effect mEnvironmentDetection = (Fusion.Effects.Effect)Programs [m_fusionChip.ChipStatus.Program].GetEffect("EnvironmentDetection");
			if(off)
			{
				//"Detection_Off_Triggering_Off"
				outState = (Fusion.Effects.EffectState)mEnvironmentDetection.GetEffectState("Detection_Off_Triggering_Off");
			}
			else
			{
				//"Detection_On_Triggering_On"
				outState = (Fusion.Effects.EffectState)mEnvironmentDetection.GetEffectState("Detection_On_Triggering_On");
			}
			// Only the selected state is made audible.
			outState.MakeStateAudibleOnly();

		}

        #endregion
    }
}
