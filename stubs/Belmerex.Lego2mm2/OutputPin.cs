// Stand-in for Belmerex.Lego2mm2.MediumDescriptions.OutputPin, part of the medium descriptions of the programming device library (programming devices and chip interfaces).
using System;
using System.Collections.Generic;
using Belmerex.BaseTypes;
using Belmerex.Lego2mm2.Connection;

namespace Belmerex.Lego2mm2.MediumDescriptions
{
    public class OutputPin { public PinLevel HighLevel { get; } = new PinLevel(); public PinLevel DataInput { get; } = new PinLevel(); }
}
