/*
 * Manages programs and program selection tables for the Aloha01 chip. The constructor creates one
 * program object for each number from 1 to the base maximum of 50. When the caller supplies no
 * programs with effects, it fills a fixed default list instead. PST tables are read from either
 * the RAM read image or the EEPROM simulation image. Changes go to the RAM write image and reach
 * the device only through WriteRam. ActivatePst, UpdatePst and SetAudibleProgram all read
 * ChipStatus.CurrentPST and ChipStatus.Program, so the status must be current before a table is
 * rebuilt or searched.
 */
using System;
using System.Collections.Generic;

using Belmerex.Lego2mm2;
using Evvonex.Common;
using Fusion.Effects;
using Belverio.MemoryMaps.ALOHA01;
using Attribute = Belmerex.Lego2mm2.Attribute;
using LogicalEepromLayout = Belverio.MemoryMaps.ALOHA01.LogicalEepromLayout;
using LogicalRamLayout = Belverio.MemoryMaps.ALOHA01.LogicalRamLayout;

namespace Fusion.Aloha01
{
    internal class AllProgramsAloha01 : AllPrograms
    {
        /// <summary>
        /// Assigned in the constructor by casting the passed chip; the three layout properties
        /// below read through it.
        /// </summary>
        private Aloha01Chip _alohaChip;

        /// <summary>
        /// Source for every non-RAM PST lookup in GetPstTable; the as-cast yields null if the
        /// chip's image is not this layout.
        /// </summary>
        private LogicalEepromLayout _EepromSimul { get { return _alohaChip.EepromSimul as LogicalEepromLayout; } }

        /// <summary>
        /// Every write in this class lands here and takes effect only after WriteRam.
        /// </summary>
        private LogicalRamLayout _RamWrite { get { return _alohaChip.RamWrite as LogicalRamLayout; } }

        /// <summary>
        /// Filled from the device by ReadRAMAttributes in GetCurrentPst; GetPstTable reads RAM
        /// tables from it.
        /// </summary>
        private LogicalRamLayout _RamRead { get { return _alohaChip.Ram as LogicalRamLayout; } }

        public AllProgramsAloha01(FusionChip fusionChip, ICollection<Int32> programNumberList)
            : base(fusionChip, programNumberList)
        {
            for (int i=1; i<=_maxProgramNumber; i++)
            {
                ProgramsAloha01 prog = new ProgramsAloha01(fusionChip,i);
                _programs.Add(prog.ProgramNumber, prog);
                _alohaChip = (Aloha01Chip)fusionChip;
            }

            // If there are no programs with effects added check the build in list.
            if (_programsWithEffects.Count == 0)
            {
                // The built-in list is used only when the caller passed null or an empty list.
                SetProgramsWithEffects();
            }
        }

        private void SetProgramsWithEffects()
        {
            for (int i=1; i<=_maxProgramNumber; i++)
            {
                // Keeps 1 to 20 plus 27, minus the six listed cases, giving 15 programs: 1, 2, 3,
                // 4, 6, 7, 11, 12, 13, 14, 16, 17, 19, 20, 27.
                if ((i <= 20) || (i == 27))
                {
                    switch (i)
                    {
                        case 5:
                        case 8:
                        case 9:
                        case 10:
                        case 15:
                        case 18:
                            //do nothing with these, do not include them
                            break;
                        default:
                            _programsWithEffects.Add(i);
                            break;
                    }
                }   // Else do nothing with the programs above 20, because they do not have an effect
            }
        }

        /// <summary>
        /// Reverse lookup that returns the 1-based column of the first valid cell in row 0 holding
        /// the physical number, or 0 if none matches; e.g. row [3, 7, 12] with physical 7 gives 2.
        /// </summary>
        private int GetPstProgramNumber(int physicalProgramNumber, ePST_GROUP pstGroup, eMEMORY_TYPE memory_type)
        {
            int logicalNumber = 0;

            Attribute pstTable = GetPstTable(pstGroup, memory_type);
            for (int i=0; i<pstTable.ColumnCount; i++)
            {
                if (pstTable.RawValue.IsValid(0, i) && ((int)pstTable.RawValue[0, i]) == physicalProgramNumber)
                {
                    logicalNumber = i + 1;  // Program #0 = PST #1
                    break;
                }
            }
            return logicalNumber;
        }

        /// <summary>
        /// RAM selects the read image; every other memory type falls to the EEPROM simulation. A
        /// group not listed in the switch returns null.
        /// </summary>
        internal override Attribute GetPstTable(ePST_GROUP pstID, eMEMORY_TYPE memory_type)
        {
            Attribute attr = null;

            Belverio.MemoryMaps.ALOHA01.RegionPst_fixed.ProgCtrl_fixedWindow pstRegion;
            if (memory_type == eMEMORY_TYPE.RAM)
            {
                pstRegion = _RamRead.Fixed.Pst_fixed.WindowProgCtrl_fixed;
            }
            else
            {
                pstRegion = _EepromSimul.Fixed.Pst_fixed.WindowProgCtrl_fixed;
            }

            switch (pstID)
            {
                case ePST_GROUP.NORMAL:
                    attr = pstRegion.Pst_normal;
                    break;
                case ePST_GROUP.ANALOG_SHOE:
                    attr = pstRegion.Pst_analog_shoe;
                    break;
                case ePST_GROUP.PHONECLIP_MUSIC:
                    attr = pstRegion.Pst_phoneclip_music;
                    break;
                case ePST_GROUP.PHONECLIP_PHONE:
                    attr = pstRegion.Pst_phoneclip_phone;
                    break;
                case ePST_GROUP.AUTOPHONE_LOCAL:
                    attr = pstRegion.Pst_autophone_local;
                    break;
                case ePST_GROUP.AUTOPHONE_REMOTE:
                    attr = pstRegion.Pst_autophone_remote;
                    break;
                case ePST_GROUP.FACTORY:
                    attr = pstRegion.Pst_factory;
                    break;
                case ePST_GROUP.TECHNICAL:
                    attr = pstRegion.Pst_technical;
                    break;
            }

            return attr;
        }

        /// <summary>
        /// Only RAM and EEPROM are handled; any other memory type changes nothing, and the RAM
        /// value stays in the write image until WriteRam.
        /// </summary>
        internal override void SetDefaultPst(ePST_FLAG pstFlag, eMEMORY_TYPE memoryType)
        {
            if (memoryType == eMEMORY_TYPE.RAM)
            {
                _RamWrite.Fixed.Mcs_internal.WindowProgctrl_internal.Pst_flags.RawValue.Scalar = (uint) pstFlag;
            }
            if (memoryType == eMEMORY_TYPE.EEPROM)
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
        /// Order matters: the PST effect is copied and EEPROM written before the current group's
        /// EEPROM table is mirrored into RAM, so the mirror reflects the new table.
        /// </summary>
        internal override void UpdatePst()
        {
            // Build & write new PST data
            Effect pstEffect = GetEffect("ProgramSelectionTable");
            pstEffect.CopyToChip();

            _alohaChip.WriteEeprom(_alohaChip.Eeprom);

            EffectState pstState = pstEffect.GetIEffectState(pstEffect.GetCurrentState()) as EffectState;
            pstState.MakeStateAudible();
 
            // Copy current PST to RAM
            ePST_GROUP currentPst = m_fusionChip.ChipStatus.CurrentPST;
            Attribute pstAttr = this.GetPstTable(currentPst, eMEMORY_TYPE.EEPROM);
            for (int i = 0; i < pstAttr.ColumnCount; i++)
            {
                // Invalid cells are skipped, so the RAM slot keeps whatever value it held before.
                if (pstAttr.RawValue.IsValid(0, i))
                {
                    _RamWrite.Fixed.Mcs_internal.WindowProgctrl_internal.Current_pst.RawValue[0, i] = pstAttr.RawValue[0, i];
                }
            }

            if (m_fusionChip.ChipStatus.CurrentPST == ePST_GROUP.NORMAL)
            {
                // In NORMAL the audible slot is overwritten with the current program; with the
                // default location 6 this is column 5.
                _RamWrite.Fixed.Mcs_internal.WindowProgctrl_internal.Current_pst.RawValue[0, ((AllPrograms)m_fusionChip.IAllPrograms).AudibleProgramNormalPSTLocation-1] =  (uint)m_fusionChip.ChipStatus.Program;
            }

            _alohaChip.WriteRam();

        }

        /// <summary>
        /// Returns the 1-based PST position used, or 0 when the program is not in the current
        /// group; a nonzero result also updates ChipStatus and _audibleProgramNumber.
        /// </summary>
        internal override int SetAudibleProgram(int progNbr, bool FittingProgram)
        {
            int logNbr = 0;

            if (m_fusionChip.ChipStatus.CurrentPST == ePST_GROUP.NORMAL)
            {
                uint progNbrU = (uint) progNbr;
                int physNbr = ((AllPrograms)m_fusionChip.IAllPrograms).AudibleProgramNormalPSTLocation;
                // A fitting program takes the fixed audible slot directly and is written into it,
                // so it does not need to appear in the table.
                if (FittingProgram)
                {
                    logNbr = physNbr;
                }
                else
                {
                    logNbr = GetPstProgramNumber(progNbr, m_fusionChip.ChipStatus.CurrentPST, eMEMORY_TYPE.EEPROM);
                    // For a program already in the table the audible slot is cleared to 0 rather
                    // than duplicated.
                    progNbrU = 0;
                }
                
                _RamWrite.Fixed.Mcs_internal.WindowProgctrl_internal.Current_pst.RawValue[0, physNbr-1] = progNbrU;
                m_fusionChip.WriteRam();
            }
            else
            {
                // Outside NORMAL nothing is written to RAM; only the position is looked up.
                logNbr = GetPstProgramNumber(progNbr, m_fusionChip.ChipStatus.CurrentPST, eMEMORY_TYPE.EEPROM);
            }

            if (logNbr != 0)
            {
                Log.DetailedFlow("Set (physical) program {0} as audible in logical program {1} {2}", progNbr.ToString(), logNbr.ToString(), m_fusionChip.SideText);
                _alohaChip.ChipStatus.SetProgramNumber(progNbr);
                _audibleProgramNumber = progNbr;
            }
            else
            {
                Log.Warning("Physical program {0} not found in logical (PST) program group {1}", progNbr.ToString(), m_fusionChip.SideText);
            }

            return logNbr;
        }

        internal override eENVIRONMENT_TYPE GetModeEnvironment(int programNbr, int modeNbr)
        {
            return _alohaChip.EnvironmentModes.GetModeEnvironment(programNbr, modeNbr);
        }

        /// <summary>
        /// Set the chip to normal or analog, etc mode.
        /// </summary>
        /// <param name="pstGroup">The selected group.</param>
        public override void ActivatePst(ePST_GROUP pstGroup)
        {
            // The group number is pushed to RAM and ChipStatus is updated before UpdatePst, which
            // reads ChipStatus.CurrentPST to choose the table it mirrors.
            _RamWrite.Fixed.Mcs_internal.WindowProgctrl_internal.Current_pst_number.RawValue.Scalar = (uint)pstGroup;
            m_fusionChip.WriteRam();

            m_fusionChip.ChipStatus.SetCurrentPst(pstGroup);

            UpdatePst();
        }

        /// <summary>
        /// Get the current PST
        /// </summary>
        /// <returns>List of (physical) program numbers in the current PST</returns>
        public override ICollection<Int32> GetCurrentPst()
        {
            AttributeList attrList = new AttributeList();
            List<int> programNumbers = null;

            Attribute pst = _RamRead.Fixed.Mcs_internal.WindowProgctrl_internal.Current_pst;
            attrList.Add(pst);
            // Refreshes Current_pst from the device so the loop reports live values; invalid cells
            // are returned as 0.
            m_fusionChip.ReadRAMAttributes(attrList);

            programNumbers = new List<int>();
            if ((pst != null) && (pst.ColumnCount > 0))
            {
                for (int i = 0; i < pst.ColumnCount; i++)
                {
                    if (pst.RawValue.IsValid(0, i))
                    {
                        programNumbers.Add((int)pst.RawValue[0, i]);
                    }
                    else
                    {
                        programNumbers.Add(0);
                    }
                }
            }

            return programNumbers;
        }

        /// <summary>
        /// Fading off
        /// </summary>
        public override void FadingOff(bool off)
        {
            EffectState state;
            // Uses the current program from ChipStatus; off selects the state with detection and
            // triggering off, otherwise both on.
            Effect effect = Programs[m_fusionChip.ChipStatus.Program].GetEffect("EnvironmentDetection");
            if (off)
            {
                state = effect.GetEffectState("Detection_Off_Triggering_Off");
            }
            else
            {
                state = effect.GetEffectState("Detection_On_Triggering_On");
            }
            state.MakeStateAudibleOnly();
        }
    }
}
