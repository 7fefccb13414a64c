// Stand-in for Belmerex.Lego2mm2.ModeContainer, part of the logical chip layouts of the programming device library (the bases of the generated memory maps).
using System;
using System.Collections;
using System.Collections.Generic;

namespace Belmerex.Lego2mm2
{
    public class ModeContainer : Area
    {
        public ModeContainer(LogicalChipLayout layout, string name, int controlLength) : base(layout, name) { ControlVector = new ControlVector(controlLength); }
        public ControlVector ControlVector { get; }
    }
}
