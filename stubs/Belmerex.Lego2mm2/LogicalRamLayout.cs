// Stand-in for Belmerex.Lego2mm2.LogicalRamLayout, part of the logical chip layouts of the programming device library (the bases of the generated memory maps).
using System;
using System.Collections;
using System.Collections.Generic;

namespace Belmerex.Lego2mm2
{
    public class LogicalRamLayout : LogicalChipLayout
    {
        public LogicalRamLayout(string target) : base(target, MemTypeEnum.Ram) { }
        public void CopyFrom(LogicalRamLayout other, bool continueOnMissingRead) { if (other != null) CopyRegionsFrom(other); }
    }
}
