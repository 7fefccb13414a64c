// Stand-in for Belmerex.Lego2mm2.InterpretedValue, part of the memory model of the programming device library (a region, window or attribute of a chip layout, its raw values).
using System;
using System.Collections;
using System.Collections.Generic;

namespace Belmerex.Lego2mm2
{
    public class InterpretedValue
    {
        readonly Attribute _attribute;
        internal InterpretedValue(Attribute attribute) { _attribute = attribute; }
        public double Scalar { get => _attribute.CalculateInterpreted(_attribute.RawValue.Scalar); set => _attribute.RawValue.Scalar = _attribute.CalculateRaw(value); }
    }
}
