// Stand-in for Belmerex.Lego2mm2.Connection.MediumChannelErrorEventArgs, part of the connection types of the programming device library (medium service events, device persistence).
using System;
using System.Collections.Generic;
using Belmerex.BaseTypes;
using Belmerex.Lego2mm2.MediumDescriptions;

namespace Belmerex.Lego2mm2.Connection
{
    public class MediumChannelErrorEventArgs : MediumServiceEventArgs { public MediumChannelErrorEventArgs(StrictSide side) : base(side) { } }
}
