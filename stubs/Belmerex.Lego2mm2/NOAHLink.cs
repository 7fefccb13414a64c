// Stand-in for Belmerex.Lego2mm2.MediumDescriptions.NOAHLink, part of the medium descriptions of the programming device library (programming devices and chip interfaces).
using System;
using System.Collections.Generic;
using Belmerex.BaseTypes;
using Belmerex.Lego2mm2.Connection;

namespace Belmerex.Lego2mm2.MediumDescriptions
{
    public class NOAHLink : Medium { public NOAHLink() : base(ProgrammingMedium.NOAH) { } public ConnectStatus ConnectionStatus { get; set; } }
}
