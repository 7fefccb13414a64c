using System;
using System.Collections.Generic;

using Belverio.MemoryMaps.ALOHA02;
using Belverio.MemoryMaps.ALOHA02.IS;

using Belmerex.Lego2mm2;
using Fusion;
using Fusion.Effects;

using Evvonex.Common;

namespace Fusion.Aloha02
{
    /// <summary>
    /// This class contains an instance of all the programs, there are 32 of them
    /// This class also controls advanced features like noise suppression and 
    /// telephone handling (PST).
    /// </summary>
    internal class AllProgramsAloha02 : AllPrograms
    {
        #region Private properties

        private Aloha02Chip _alohaChip;

        private Belverio.MemoryMaps.ALOHA02.LogicalEepromLayout _EepromSimul
        {
            get { return _alohaChip.EepromSimul as Belverio.MemoryMaps.ALOHA02.LogicalEepromLayout; }
        }

        private Belverio.MemoryMaps.ALOHA02.LogicalRamLayout _RamWrite
        {
            get { return _alohaChip.RamWrite as Belverio.MemoryMaps.ALOHA02.LogicalRamLayout; }
        }

        private Belverio.MemoryMaps.ALOHA02.LogicalRamLayout _RamRead
        {
            get { return _alohaChip.Ram as Belverio.MemoryMaps.ALOHA02.LogicalRamLayout; }
        }
        #endregion

        #region Constructors

        /// <summary>
        /// Class constructor
        /// </summary>
        /// <param name="fusionChip"></param>
        public AllProgramsAloha02(FusionChip fusionChip, ICollection<int> programNumberList)
            : base(fusionChip, programNumberList)
        {
            // Programs are numbered 1.._maxProgramNumber and keyed by their ProgramNumber.
            for (int loop = 1; loop <= _maxProgramNumber; loop++)
            {
                ProgramsAloha02 program = new ProgramsAloha02(fusionChip, loop);
                _programs.Add(program.ProgramNumber, program);
                _alohaChip = (Aloha02Chip)fusionChip;
            }

            // Fills the list only when it is empty, so a list the base class already holds is
            // kept.
            if (_programsWithEffects.Count == 0)
            {
                SetProgramsWithEffects();
            }
        }
        #endregion

        #region Methods for All Programs

        /// <summary>
        /// 
        /// This method sets all valid programs and the corresponding pst groups
        /// </summary>
        private void SetProgramsWithEffects()
        {
            for (int loop = 1; loop <= _maxProgramNumber; loop++)
            {
                //p5 and p8 are unvalid
                //p9,p10 and p15 are phone clip programs (different fitting sofware)
                //p18 is "Street" (available in Calibrator only)
                //p27-32 not used in Aloha2
                if (loop <= 20 || loop == 27)
                {
                    // Do not add p 5,8,9,10,15,18 They are unvalid
                    // p19,p20 add auxiliary programs
                    switch (loop)
                    {
                        case(5):
                            continue;
                        case(8):
                            continue;
                    }

                    if (loop == 9 || loop == 10 || loop == 15 || loop == 18)
                        continue;

                    _programsWithEffects.Add(loop);
                }
            }
        }

        /// <summary>
        /// This method gets the PST number from the physical program number and pst group
        /// 
        /// </summary>
        /// <param name="physicalProgramNumber"></param>
        /// <param name="pstGroup"></param>
        /// <param name="memory_type"></param>
        /// <returns>logical program</returns>
        private int GetPstProgramNumber(int physicalProgramNumber, ePST_GROUP pstGroup, eMEMORY_TYPE memory_type)
        {
            // 0 means not found; table positions start at 1. Example: the physical program in
            // column 2 gives logical program 3.
            int pstProgramNumber = 0;

            Belmerex.Lego2mm2.Attribute pst = GetPstTable(pstGroup, memory_type);
            for (int loop = 0; loop < pst.ColumnCount; loop++)
            {
                // Columns that are not valid are skipped, never matched.
                if (pst.RawValue.IsValid(0, loop))
                {
                    if (pst.RawValue[0, loop] == (uint)physicalProgramNumber)
                    {
                        pstProgramNumber = loop + 1;
                        break;
                    }
                }
            }
            return pstProgramNumber;
        }

        /// <summary>
        /// Gets the requested PST group reference.
        /// </summary>
        internal override Belmerex.Lego2mm2.Attribute GetPstTable(ePST_GROUP pstID, eMEMORY_TYPE memory_type)
        {
            Belmerex.Lego2mm2.Attribute retAttr = null;

            Belverio.MemoryMaps.ALOHA02.RegionPst_fixed.ProgCtrl_fixedWindow pstRegion;
            if (memory_type == eMEMORY_TYPE.RAM)
            {
                pstRegion = _RamRead.Fixed.Pst_fixed.WindowProgCtrl_fixed;
            }
            else
            {
                pstRegion = _EepromSimul.Fixed.Pst_fixed.WindowProgCtrl_fixed;
            }

            // An unknown group returns null, and callers then use it without a check.
            switch (pstID)
            {
                case ePST_GROUP.NORMAL:
                    retAttr = pstRegion.Pst_normal;
                    break;
                case ePST_GROUP.ANALOG_SHOE:
                    retAttr = pstRegion.Pst_analog_shoe;
                    break;
                case ePST_GROUP.PHONECLIP_MUSIC:
                    retAttr = pstRegion.Pst_phoneclip_music;
                    break;
                case ePST_GROUP.PHONECLIP_PHONE:
                    retAttr = pstRegion.Pst_phoneclip_phone;
                    break;
                case ePST_GROUP.AUTOPHONE_LOCAL:
                    retAttr = pstRegion.Pst_autophone_local;
                    break;
                case ePST_GROUP.AUTOPHONE_REMOTE:
                    retAttr = pstRegion.Pst_autophone_remote;
                    break;
                case ePST_GROUP.FACTORY:
                    retAttr = pstRegion.Pst_factory;
                    break;
                case ePST_GROUP.TECHNICAL:
                    retAttr = pstRegion.Pst_technical;
                    break;
            }
            return retAttr;
        }

        /// <summary>
        /// This method sets the PST default behavior - used by the Target Booster
        /// </summary>
        internal override void SetDefaultPst(ePST_FLAG pstFlag, eMEMORY_TYPE memoryType)
        {
            if (memoryType == eMEMORY_TYPE.RAM)
            {
                (_RamWrite.Fixed.Mcs_internal.WindowProgctrl_internal.Pst_flags).RawValue.Scalar = (uint)pstFlag;

            }
            else if (memoryType == eMEMORY_TYPE.EEPROM )
            {
                _EepromSimul.Fixed.FixedRegions.Mcs_internal.WindowProgctrl_internal.Pst_flags.RawValue.Scalar = (uint)pstFlag;
            }
        }

        protected override bool IsPgrogramWithEffects(int programNumber)
        {
            if (_programsWithEffects.Contains(programNumber))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 
        /// This method copies the entire PST to Ram
        /// </summary>
        internal override void UpdatePst()
        {
            // Writes the PST effect to EEPROM before Current_pst in RAM is rebuilt from the EEPROM
            // table.
            Effect pst = GetEffect("ProgramSelectionTable");
            pst.CopyToChip();
            _alohaChip.WriteEeprom(_alohaChip.Eeprom);

            EffectState effectState = pst.GetIEffectState(pst.GetCurrentState()) as EffectState;
            effectState.MakeStateAudible();

            ePST_GROUP pstGroup = m_fusionChip.ChipStatus.CurrentPST;

            Belmerex.Lego2mm2.Attribute pstTable = GetPstTable(pstGroup, eMEMORY_TYPE.EEPROM);

            // Only valid columns are copied; invalid ones keep their old RAM value.
            for (int loop = 0; loop < pstTable.ColumnCount; loop++)
            {
                if (pstTable.RawValue.IsValid(0, loop))
                {
                    _RamWrite.Fixed.Mcs_internal.WindowProgctrl_internal.Current_pst.RawValue[0, loop] = pstTable.RawValue[0, loop];
                }
            }

            // Sets the audible program in PST number 1
            if (m_fusionChip.ChipStatus.CurrentPST == ePST_GROUP.NORMAL)
            {
                // AudibleProgramNormalPSTLocation is 1-based, hence the -1 when indexing the
                // column.
                _RamWrite.Fixed.Mcs_internal.WindowProgctrl_internal.Current_pst.RawValue[0,
                     (m_fusionChip.IAllPrograms as AllPrograms).AudibleProgramNormalPSTLocation - 1] = (uint)m_fusionChip.ChipStatus.Program;
            }
            _alohaChip.WriteRam();
        }

        /// <summary>
        /// 
        /// This method updates the active normal pst group with the requested program number
        /// </summary>
        /// <returns>logical pst number</returns>
        internal override int SetAudibleProgram(int progNbr, bool FittingProgram)
        {
            int location = 0;

            if (m_fusionChip.ChipStatus.CurrentPST == ePST_GROUP.NORMAL)
            {
                uint savedPhysicalProgram = (uint)progNbr;

                int slot = (m_fusionChip.IAllPrograms as AllPrograms).AudibleProgramNormalPSTLocation;

                if (FittingProgram)
                {
                    location = slot;
                }
                else
                {
                    //determine the location of the program nubmer inside PST
                    location = GetPstProgramNumber(progNbr, m_fusionChip.ChipStatus.CurrentPST, eMEMORY_TYPE.EEPROM); ;
                    // Outside fitting the audible slot is cleared to 0 and the program is looked
                    // up in the table.
                    savedPhysicalProgram = 0;
                }

                // In the normal group the audible slot is always written, whichever branch ran.
                _RamWrite.Fixed.Mcs_internal.WindowProgctrl_internal.Current_pst.RawValue[0,
                    slot - 1] = savedPhysicalProgram;

                m_fusionChip.WriteRam();
            }
            else
            {
                //determine the location of the program nubmer inside PST
                location = GetPstProgramNumber(progNbr, m_fusionChip.ChipStatus.CurrentPST, eMEMORY_TYPE.EEPROM);
            }

            // Program state is updated only when a location was found; otherwise only a warning is
            // logged.
            if (location != 0)
            {
                Log.DetailedFlow("Set (physical) program {0} as audible in logical program {1} {2}", progNbr.ToString(), location.ToString(), m_fusionChip.SideText);
                _alohaChip.ChipStatus.SetProgramNumber(progNbr);
                _audibleProgramNumber = progNbr;
            }
            else
            {
                Log.Warning("Physical program {0}not found in logical (PST) program group {1}", progNbr.ToString(), m_fusionChip.SideText);
            }
            return location;
        }

        /// <summary>
        /// 
        /// This method returns the mode environment type. The value is determined by the Remote control.
        /// <seealso cref="ePROGRAM_TYPE"/> 
        /// </summary>
        /// <returns> the environment</returns>
        internal override eENVIRONMENT_TYPE GetModeEnvironment(int programNbr, int modeNbr)
        {
            return _alohaChip.EnvironmentModes.GetModeEnvironment(programNbr, modeNbr);
        }

        /// <summary>
        /// 
        /// This method activates a PST.
        /// </summary>
        /// <param name="pstGroup">Pst type to activate. The type is set during call of
        /// the method. The PST activated remains the active PST until a new PST is
        /// activate</param>
        public override void ActivatePst(ePST_GROUP pstGroup)
        {
            // Order matters: the chip and ChipStatus must hold the new group before UpdatePst
            // reads CurrentPST.
            _RamWrite.Fixed.Mcs_internal.WindowProgctrl_internal.Current_pst_number.RawValue.Scalar = (uint)pstGroup;
            m_fusionChip.WriteRam();
            m_fusionChip.ChipStatus.SetCurrentPst(pstGroup);

            UpdatePst();
        }

        /// <summary>
        /// 
        /// This method returns the configured PST.
        /// </summary>
        /// <returns> the configured PST</returns>
        public override ICollection<int> GetCurrentPst()
        {
            AttributeList readAttribList = new AttributeList();

            Belmerex.Lego2mm2.Attribute att = _RamRead.Fixed.Mcs_internal.WindowProgctrl_internal.Current_pst;

            readAttribList.Add(att);

            m_fusionChip.ReadRAMAttributes(readAttribList);

            List<int> ret = null;

            ret = new List<int>();

            // Each column yields one entry, with 0 for invalid ones, so positions line up with the
            // table.
            if (att != null && att.ColumnCount > 0)
            {
                for (int loop = 0; loop < att.ColumnCount; loop++)
                {
                    if (att.RawValue.IsValid(0, loop))
                    {
                        ret.Add((int)att.RawValue[0, loop]);
                    }
                    else
                    {
                        ret.Add(0);
                    }
                }
            }
            return ret;
        }

        public override void FadingOff(bool off)
        {
            EffectState detection;
            // Uses the effect of the program currently in ChipStatus, not of a given program.
            Effect dectetionEffect = this.Programs[m_fusionChip.ChipStatus.Program].GetEffect("EnvironmentDetection");
            if (off)
            {
                detection = dectetionEffect.GetEffectState("Detection_Off_Triggering_Off");
            }
            else
            {
                detection = dectetionEffect.GetEffectState("Detection_On_Triggering_On");
            }
            detection.MakeStateAudibleOnly();
        }
        #endregion
    }
}
