// Stand-in for Belmerex.Lego2mm2.Connection.ConnectStatus, part of the connection types of the programming device library (medium service events, device persistence).
using System;
using System.Collections.Generic;
using Belmerex.BaseTypes;
using Belmerex.Lego2mm2.MediumDescriptions;

namespace Belmerex.Lego2mm2.Connection
{
    public enum ConnectStatus { NO, YES_FOR_NOAH4, YES_NOT_FOR_NOAH4, YES_YES_FOR_NOAH4 }
}
