// Stand-in for Belmerex.Lego2mm2.ProgramModeControlVector, part of the logical chip layouts of the programming device library (the bases of the generated memory maps).
using System;
using System.Collections;
using System.Collections.Generic;

namespace Belmerex.Lego2mm2
{
    public class ProgramModeControlVector : ControlVector { public ProgramModeControlVector(int length) : base(length) { } }
}
