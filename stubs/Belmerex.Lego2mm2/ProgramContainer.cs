// Stand-in for Belmerex.Lego2mm2.ProgramContainer, part of the logical chip layouts of the programming device library (the bases of the generated memory maps).
using System;
using System.Collections;
using System.Collections.Generic;

namespace Belmerex.Lego2mm2
{
    public class ProgramContainer : ModeContainer
    {
        public ProgramContainer(LogicalChipLayout layout, string name, int controlLength, int modes) : base(layout, name, controlLength) { ProgramModeVector = new ProgramModeControlVector(modes); }
        public ProgramModeControlVector ProgramModeVector { get; }
    }
}
