// Stand-in for Belmerex.Lego2mm2.Lego2Exception, part of the programming device library (errors, wireless addresses, physical layouts, images).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Belmerex.BaseTypes;
using Belmerex.Lego2mm2.MediumDescriptions;

namespace Belmerex.Lego2mm2
{
    public class Lego2Exception : Exception
    {
        public Lego2Exception(string message, ErrorTypeCode type, int code, Core.LayerCode layer) : base(message) { ErrorType = type; ErrorCode = code; Layer = layer; }
        public ErrorTypeCode ErrorType { get; }
        public int ErrorCode { get; }
        public Core.LayerCode Layer { get; }
    }
}
