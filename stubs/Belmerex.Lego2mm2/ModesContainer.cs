// Stand-in for Belmerex.Lego2mm2.ModesContainer, part of the logical chip layouts of the programming device library (the bases of the generated memory maps).
using System;
using System.Collections;
using System.Collections.Generic;

namespace Belmerex.Lego2mm2
{
    public class ModesContainer : AreaList<ModeContainer> { public ModesContainer(int count, Func<int, ModeContainer> create) : base(count, create) { } }
}
