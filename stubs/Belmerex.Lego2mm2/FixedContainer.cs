// Stand-in for Belmerex.Lego2mm2.FixedContainer, part of the logical chip layouts of the programming device library (the bases of the generated memory maps).
using System;
using System.Collections;
using System.Collections.Generic;

namespace Belmerex.Lego2mm2
{
    public class FixedContainer : Area
    {
        public FixedContainer(LogicalChipLayout layout, int controlLength) : base(layout, "Fixed") { ControlVector = new ControlVector(controlLength); }
        public ControlVector ControlVector { get; }
    }
}
