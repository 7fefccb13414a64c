// Stand-in for Belmerex.Lego2mm2.MediumDescriptions.Impedance, part of the medium descriptions of the programming device library (programming devices and chip interfaces).
using System;
using System.Collections.Generic;
using Belmerex.BaseTypes;
using Belmerex.Lego2mm2.Connection;

namespace Belmerex.Lego2mm2.MediumDescriptions
{
    public enum Impedance { Ohm_12k, Ohm_35k, Ohm_37k }
}
