// Stand-in for Belmerex.Lego2mm2.LogicalEepromLayout, part of the logical chip layouts of the programming device library (the bases of the generated memory maps).
using System;
using System.Collections;
using System.Collections.Generic;

namespace Belmerex.Lego2mm2
{
    public class LogicalEepromLayout : LogicalChipLayout
    {
        public LogicalEepromLayout(string target) : base(target, MemTypeEnum.Eeprom) { }
        public FixedContainer FixedContainer { get; protected set; }
        public ModesContainer ModesContainer { get; protected set; }
        public PhysicalProgramsContainer PhysicalProgramsContainer { get; protected set; }
        internal override IEnumerable<ControlVector> ControlVectors
        {
            get
            {
                if (FixedContainer != null) yield return FixedContainer.ControlVector;
                if (ModesContainer != null) foreach (var m in ModesContainer) yield return m.ControlVector;
                if (PhysicalProgramsContainer != null) foreach (var p in PhysicalProgramsContainer) { yield return p.ControlVector; yield return p.ProgramModeVector; }
            }
        }
        public void CopyFrom(LogicalEepromLayout other, bool continueOnMissingRead)
        {
            if (other == null) return;
            CopyRegionsFrom(other);
            CopyControlFrom(other);
        }
        public void CopyControlFrom(LogicalEepromLayout other)
        {
            using (var mine = ControlVectors.GetEnumerator())
            using (var theirs = other.ControlVectors.GetEnumerator())
                while (mine.MoveNext() && theirs.MoveNext()) mine.Current.CopyFrom(theirs.Current);
        }
        public void ClearStructure() { foreach (var v in ControlVectors) v.Clear(); }
    }
}
