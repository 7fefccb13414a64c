// Stand-in for Belmerex.Lego2mm2.L2PAttributeInfo, part of the memory model of the programming device library (a region, window or attribute of a chip layout, its raw values).
using System;
using System.Collections;
using System.Collections.Generic;

namespace Belmerex.Lego2mm2
{
    public class L2PAttributeInfo
    {
        public string Name { get; internal set; }
        public L2PWindowInfo Window { get; internal set; }
        public MemTypeEnum MemType { get; internal set; }
        public AccessEnum FittingAccess { get; internal set; }
    }
}
