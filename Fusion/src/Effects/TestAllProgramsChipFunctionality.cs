/*
 * Subclass of AllPrograms that registers one TestProgramChipFunctionality as program 1 and answers
 * the PST, audible-program and environment calls with fixed values or by doing nothing.
 */
using System;
using System.Collections.Generic;
using Belmerex.Lego2mm2;
using System.Collections;

namespace Fusion.Effects
{
    public class TestAllProgramsChipFunctionality : AllPrograms
    {
        public TestAllProgramsChipFunctionality(FusionChip fusionChip, List<int> programNumberList)
            :base(fusionChip, programNumberList)
        {
            // Registered under the program's own ProgramNumber rather than a literal 1, so the key
            // follows whatever the program object reports.
            Programs program = new TestProgramChipFunctionality(fusionChip, 1);
            _programs.Add(program.ProgramNumber, program);
        }
        protected internal override void BuildEffects(HIEffectStateRegion RegionID, eCHIP_FUNCTIONALITY ChipFunctionality, EffectInfo effectInfo)
        {
            base.BuildEffects(RegionID, ChipFunctionality, effectInfo);
        }
        internal override void UpdatePst()
        {
        }

        internal override Belmerex.Lego2mm2.Attribute GetPstTable(ePST_GROUP pstID, eMEMORY_TYPE memory_type)
        {
            return null;
        }

        /// <summary>
        /// Every program number counts as having effects.
        /// </summary>
        protected override bool IsPgrogramWithEffects(int programNumber)
        {
            return true;
        }

        internal override void SetDefaultPst(ePST_FLAG pstFlag, eMEMORY_TYPE memoryType)
        {
        }

        /// <summary>
        /// Returns 0 without changing any program.
        /// </summary>
        internal override int SetAudibleProgram(int progNbr, bool FittingProgram)
        {
            return 0;
        }

        /// <summary>
        /// Every program and mode gives SPEECH.
        /// </summary>
        internal override eENVIRONMENT_TYPE GetModeEnvironment(int programNbr, int modeNbr)
        {
            return eENVIRONMENT_TYPE.SPEECH;
        }

        public override void ActivatePst(ePST_GROUP pstGroup)
        {
        }

        /// <summary>
        /// Returns null rather than an empty collection.
        /// </summary>
        public override ICollection<int> GetCurrentPst()
        {
            return null;
        }

        public override void FadingOff(bool off)
        {
        }
    }
}
