// Stand-in for Belmerex.Lego2mm2.PhysicalLayout, part of the programming device library (errors, wireless addresses, physical layouts, images).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Belmerex.BaseTypes;
using Belmerex.Lego2mm2.MediumDescriptions;

namespace Belmerex.Lego2mm2
{
    /// <summary>A chip memory as segments of registers.</summary>
    public class PhysicalLayout
    {
        readonly Dictionary<int, PhysicalSegment> _segments = new Dictionary<int, PhysicalSegment>();
        public PhysicalSegment this[int segment] { get { if (!_segments.TryGetValue(segment, out PhysicalSegment s)) _segments[segment] = s = new PhysicalSegment(); return s; } }
    }
}
