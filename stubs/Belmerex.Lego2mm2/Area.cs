// Stand-in for Belmerex.Lego2mm2.Area, part of the logical chip layouts of the programming device library (the bases of the generated memory maps).
using System;
using System.Collections;
using System.Collections.Generic;

namespace Belmerex.Lego2mm2
{
    /// <summary>A part of a layout (fixed, miscellaneous, a program or a mode) that holds regions.</summary>
    public class Area
    {
        public Area(LogicalChipLayout layout, string name) { Layout = layout; Name = name; }
        public LogicalChipLayout Layout { get; }
        public string Name { get; }
    }
}
