// Stand-in for Belmerex.Lego2mm2.Connection.BatteryLowEventArgs, part of the connection types of the programming device library (medium service events, device persistence).
using System;
using System.Collections.Generic;
using Belmerex.BaseTypes;
using Belmerex.Lego2mm2.MediumDescriptions;

namespace Belmerex.Lego2mm2.Connection
{
    public class BatteryLowEventArgs : MediumServiceEventArgs { public BatteryLowEventArgs(StrictSide side) : base(side) { } }
}
