// Stand-in for Belmerex.Lego2mm2.L2PMapping, part of the programming device library (errors, wireless addresses, physical layouts, images).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Belmerex.BaseTypes;
using Belmerex.Lego2mm2.MediumDescriptions;

namespace Belmerex.Lego2mm2
{
    /// <summary>The logical to physical mapping of a chip.</summary>
    public class L2PMapping
    {
        public int CoreVersion { get; internal set; }
        public int ChipVersion { get; internal set; }
        public uint BytesPerCRC => 2;
        /// <summary>Puts the valid attributes of a logical layout into segment 3, one register each.</summary>
        public void Logical2Physical(LogicalChipLayout logical, PhysicalLayout physical)
        {
            PhysicalSegment segment = physical[3];
            segment.Clear();
            foreach (Attribute a in ChipFlowControl.AttributesOf(logical))
                if (a.RawValue.IsValid()) segment.Add(new PhysicalRegister { Address = segment.Count, Value = a.RawValue.Scalar });
        }
    }
}
