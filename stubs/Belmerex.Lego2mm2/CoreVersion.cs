// Stand-in for Belmerex.Lego2mm2.CoreVersion, part of the logical chip layouts of the programming device library (the bases of the generated memory maps).
using System;
using System.Collections;
using System.Collections.Generic;

namespace Belmerex.Lego2mm2
{
    public class CoreVersion
    {
        public string Target { get; set; }
        public int Version { get; set; }
        public int Revision { get; set; }
        public int Reference { get; set; }
        public string Date { get; set; } = "";
        public static implicit operator int(CoreVersion version) => version.Version;
    }
}
