// Stand-in for Belmerex.Lego2mm2.MediumDescriptions.ProgrammingMedium, part of the medium descriptions of the programming device library (programming devices and chip interfaces).
using System;
using System.Collections.Generic;
using Belmerex.BaseTypes;
using Belmerex.Lego2mm2.Connection;

namespace Belmerex.Lego2mm2.MediumDescriptions
{
    public enum ProgrammingMedium { HIPRO = 1, NOAH, HIIF, SIMUL, EXPRESSLINK, CONNECT_LINK, USB_HIPRO, HiProCable, HiProLink, HiProUsb, HiProWam, HiProWireless }
}
