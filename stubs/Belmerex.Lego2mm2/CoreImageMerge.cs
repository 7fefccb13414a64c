// Stand-in for Belmerex.Lego2mm2.CoreImageMerge, part of the programming device library (errors, wireless addresses, physical layouts, images).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Belmerex.BaseTypes;
using Belmerex.Lego2mm2.MediumDescriptions;

namespace Belmerex.Lego2mm2
{
    public static class CoreImageMerge
    {
        /// <summary>The image holds no logical map in this stand-in, so the layout keeps its values.</summary>
        public static void Merge(LogicalEepromLayout layout, CoreImage image) { }
    }
}
