// Stand-in for Belmerex.Lego2mm2.MediumDescriptions.MediumVersionInfo, part of the medium descriptions of the programming device library (programming devices and chip interfaces).
using System;
using System.Collections.Generic;
using Belmerex.BaseTypes;
using Belmerex.Lego2mm2.Connection;

namespace Belmerex.Lego2mm2.MediumDescriptions
{
    public class MediumVersionInfo
    {
        public string Medium { get; set; }
        public string TransportName { get; set; }
        public string SerialNo { get; set; }
        public string FirmwareVersion { get; set; }
        public string DllVersion { get; set; }
        public string DongleSerialNo { get; set; }
        public string DongleFirmwareVersion { get; set; }
    }
}
