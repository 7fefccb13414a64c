// Stand-in for Belmerex.Lego2mm2.MediumDescriptions.FusionIIC, part of the medium descriptions of the programming device library (programming devices and chip interfaces).
using System;
using System.Collections.Generic;
using Belmerex.BaseTypes;
using Belmerex.Lego2mm2.Connection;

namespace Belmerex.Lego2mm2.MediumDescriptions
{
    public class FusionIIC : Chip
    {
        public enum eClockSpeed { Hipro2MHz, Hipro4MHz, UsbHipro2MHz }
        public OutputPin OutputPin3 { get; } = new OutputPin();
        public OutputPin OutputPin4 { get; } = new OutputPin();
        public int HiproProgrammingSpeed { get; set; }
    }
}
