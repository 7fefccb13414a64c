// Stand-in for Belmerex.Lego2mm2.PhysicalProgramsContainer, part of the logical chip layouts of the programming device library (the bases of the generated memory maps).
using System;
using System.Collections;
using System.Collections.Generic;

namespace Belmerex.Lego2mm2
{
    public class PhysicalProgramsContainer : AreaList<ProgramContainer> { public PhysicalProgramsContainer(int count, Func<int, ProgramContainer> create) : base(count, create) { } }
}
