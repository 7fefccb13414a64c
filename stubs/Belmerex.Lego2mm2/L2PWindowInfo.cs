// Stand-in for Belmerex.Lego2mm2.L2PWindowInfo, part of the memory model of the programming device library (a region, window or attribute of a chip layout, its raw values).
using System;
using System.Collections;
using System.Collections.Generic;

namespace Belmerex.Lego2mm2
{
    public class L2PWindowInfo { public string Name { get; internal set; } public L2PRegionInfo Region { get; internal set; } }
}
