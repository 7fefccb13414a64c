// Stand-in for Belmerex.Lego2mm2.Settings, part of the programming device library (errors, wireless addresses, physical layouts, images).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Belmerex.BaseTypes;
using Belmerex.Lego2mm2.MediumDescriptions;

namespace Belmerex.Lego2mm2
{
    public class Settings { }
}
