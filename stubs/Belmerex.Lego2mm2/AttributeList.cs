// Stand-in for Belmerex.Lego2mm2.AttributeList, part of the memory model of the programming device library (a region, window or attribute of a chip layout, its raw values).
using System;
using System.Collections;
using System.Collections.Generic;

namespace Belmerex.Lego2mm2
{
    public class AttributeList : List<Attribute> { }
}
