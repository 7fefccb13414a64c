// Stand-in for Belmerex.Lego2mm2.MediumDescriptions.Medium, part of the medium descriptions of the programming device library (programming devices and chip interfaces).
using System;
using System.Collections.Generic;
using Belmerex.BaseTypes;
using Belmerex.Lego2mm2.Connection;

namespace Belmerex.Lego2mm2.MediumDescriptions
{
    public class Medium
    {
        public Medium(ProgrammingMedium type) { Type = type; Name = type.ToString(); }
        public ProgrammingMedium Type { get; }
        public string Name { get; set; }
        public string SerialNumber { get; set; }
        public long NearLinkDeviceID { get; set; }
        public int NearLinkVendorID { get; set; }
        public virtual Medium Clone() => (Medium)MemberwiseClone();
    }
}
