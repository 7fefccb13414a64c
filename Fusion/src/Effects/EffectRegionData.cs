using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using Belmerex.Lego2mm2;

namespace Fusion.Effects
{
    /// <summary>
    /// Reads the effect regions of a chip from its data file in the "EM" resources, one element a region:
    /// &lt;region effect="" number="" map="" name="" onchip="1" formula="0" type="FIXED" control="0" ram="" eeprom="" settings=""/&gt;.
    /// "ram" and "eeprom" name the region in the RAM and EEPROM layouts, as "Name" or "Name#n" for the n-th region
    /// of that name (one per program or mode); empty where the effect has no region there.
    /// </summary>
    internal static class EffectRegionData
    {
        internal static int Load(string fileName, Dictionary<string, RegionDescription> regions, LogicalRamLayout ram, LogicalRamLayout ramWrite,
            LogicalEepromLayout eeprom, LogicalEepromLayout eepromSimul, LogicalEepromLayout eepromCompare)
        {
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            using (TextReader reader = new Evvonex.Common.ResourceService("EM").GetTextReaderResourceByName(fileName))
            {
                doc.Load(reader);
            }
            regions.Clear();
            foreach (XmlElement e in doc.DocumentElement.SelectNodes("region"))
            {
                string ramName = e.GetAttribute("ram");
                string eepromName = e.GetAttribute("eeprom");
                string name = e.GetAttribute("name");
                regions[name] = new RegionDescription(e.GetAttribute("effect"), Int32.Parse(e.GetAttribute("number")), e.GetAttribute("map"), name,
                    e.GetAttribute("onchip") == "1", e.GetAttribute("formula") == "1", (eRegionType)Enum.Parse(typeof(eRegionType), e.GetAttribute("type")),
                    Int32.Parse(e.GetAttribute("control")), Find(ram, ramName), Find(ramWrite, ramName),
                    Find(eeprom, eepromName), Find(eepromSimul, eepromName), Find(eepromCompare, eepromName), e.GetAttribute("settings"));
            }
            return regions.Count;
        }

        static Region Find(LogicalChipLayout layout, string path)
        {
            if (String.IsNullOrEmpty(path))
            {
                return null;
            }
            string[] parts = path.Split('#');
            int skip = parts.Length > 1 ? Int32.Parse(parts[1]) : 0;
            foreach (Region region in layout)
            {
                if (region.L2PRegion.Name == parts[0] && skip-- == 0)
                {
                    return region;
                }
            }
            throw new MiscChipException("No region " + path + " in " + layout.CoreVersion.Target, eMISC_ERRORS.VALUE_OUT_OF_RANGE);
        }
    }
}
