using System;
using System.IO;
using Belmerex.Lego2mm2;
using Evvonex.Common;

namespace Fusion
{
    /// <summary>
    /// The settings of a chip as XML: the whole simulation EEPROM saved and loaded (control vectors included),
    /// parts of a layout got and set by "region/window/register" path, read from and written to the chip,
    /// off-chip settings loaded from the "EM" resources, and repairs written to the chip.
    /// </summary>
    public abstract class ChipSettings : IChipSettings
    {
        const string MEMORY_SETTINGS = "memory_settings";
        protected internal FusionChip _fusionChip;
        /// <summary>An empty layout of the chip's map that each load fills; the per-chip class makes it.</summary>
        protected internal LogicalEepromLayout temp_eeprom;

        protected ChipSettings(FusionChip fusionChip)
        {
            _fusionChip = fusionChip;
        }

        /// <summary>Sets a region from the settings of the given name in the "EM" resources.</summary>
        internal void Initialize(Region region, string settingsName)
        {
            Parse(SettingsText(settingsName, eDATA_SOURCE.RESOURCE)).SetRegionSettings(region, region, false);
        }

        internal void CopyFrom(ChipSettings other)
        {
        }

        /// <summary>The XML text of settings given as a string, a resource, a file path or a file in the program's folder.</summary>
        static string SettingsText(string settings, eDATA_SOURCE dataSource)
        {
            switch (dataSource)
            {
                case eDATA_SOURCE.STRING:
                    return settings;
                case eDATA_SOURCE.RESOURCE:
                    using (TextReader reader = new DBAccess().GetOffChipSettings(settings))
                    {
                        return reader.ReadToEnd();
                    }
                case eDATA_SOURCE.FULLPATH_FILE:
                    return File.ReadAllText(settings);
                case eDATA_SOURCE.DATA_DIRECTORY_FILE:
                    return File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, settings));
                default:
                    throw new MiscChipException("Settings source not supported: " + dataSource, eMISC_ERRORS.VALUE_OUT_OF_RANGE);
            }
        }

        static XmlSettings Parse(string text)
        {
            XmlSettings xmlSettings = new XmlSettings("/", "");
            xmlSettings.ReadOnlyEnabled = false;
            xmlSettings.WithContolVector = true;
            xmlSettings.SettingsFromXmlString(text);
            return xmlSettings;
        }

        LogicalEepromLayout Layout(bool simulationSettings) => simulationSettings ? _fusionChip.EepromSimul : _fusionChip.Eeprom;

        /// <summary>Loads settings into temp_eeprom and takes what they hold into the simulation EEPROM.</summary>
        public virtual void LoadSettings(string settings, eDATA_SOURCE dataSource)
        {
            if (temp_eeprom == null)
            {
                temp_eeprom = _fusionChip.GetLayout(eMEMORY_TYPE.EEPROM);
            }
            temp_eeprom.SetInvalid();
            Parse(SettingsText(settings, dataSource)).SetSettings(temp_eeprom);
            CopyValid(temp_eeprom, _fusionChip.EepromSimul);
            Log.DetailedFlow("Settings loaded ({0}) {1}", dataSource, _fusionChip.SideText);
        }

        /// <summary>Copies the valid values of one layout into another of the same map, control vectors included.</summary>
        static void CopyValid(LogicalEepromLayout from, LogicalEepromLayout to)
        {
            var fromRegions = from.GetEnumerator();
            var toRegions = to.GetEnumerator();
            while (fromRegions.MoveNext() && toRegions.MoveNext())
            {
                ((Region)toRegions.Current).CopyFrom((Region)fromRegions.Current, true);
            }
            to.CopyControlFrom(from);
        }

        public void LoadOffChipSettings(string settingsName, eDATA_SOURCE dataSource)
        {
            LoadSettings(settingsName, dataSource);
        }

        public string GetSettingsAsXML(bool simulationSettings)
        {
            XmlSettings xmlSettings = new XmlSettings(MEMORY_SETTINGS, _fusionChip.SideText);
            xmlSettings.AddHeaderInfo = true;
            xmlSettings.WithContolVector = true;
            xmlSettings.GetSettings("//", Layout(simulationSettings), true);
            return xmlSettings.SettingsToXmlString(true);
        }

        public void SaveSettings(string settings, bool simulationSettings)
        {
            File.WriteAllText(settings, GetSettingsAsXML(simulationSettings));
        }

        LogicalChipLayout LocalLayout(eMEMORY_TYPE memoryType) => memoryType == eMEMORY_TYPE.RAM ? (LogicalChipLayout)_fusionChip.Ram : _fusionChip.EepromSimul;

        /// <summary>The settings under a "region/window/register" path of the simulation EEPROM or of the RAM.</summary>
        public string GetXMLSettings(string Settings, eMEMORY_TYPE memoryType)
        {
            XmlSettings xmlSettings = new XmlSettings(MEMORY_SETTINGS, Settings);
            xmlSettings.GetSettings(Settings, LocalLayout(memoryType), false);
            return xmlSettings.SettingsToXmlString(true);
        }

        /// <summary>Reads the region of the path from the chip, then gives the settings under the path.</summary>
        public string ReadXMLSettings(string Settings, eMEMORY_TYPE memoryType)
        {
            string regionName = Settings.Split('/', '\\')[0];
            if (memoryType == eMEMORY_TYPE.RAM)
            {
                _fusionChip.ReadRAMAttributes(RegionAttributes(_fusionChip.Ram, regionName));
            }
            else
            {
                _fusionChip.ReadEEPROMAttributesList(RegionAttributes(_fusionChip.Eeprom, regionName), RegionAttributes(_fusionChip.EepromSimul, regionName));
            }
            return GetXMLSettings(Settings, memoryType);
        }

        static AttributeList RegionAttributes(LogicalChipLayout layout, string regionName)
        {
            AttributeList attributes = new AttributeList();
            foreach (Region region in layout)
            {
                if (region.L2PRegion.Name.ToLowerInvariant() == regionName.ToLowerInvariant())
                {
                    foreach (Window window in region)
                    {
                        foreach (Belmerex.Lego2mm2.Attribute attribute in window)
                        {
                            attributes.Add(attribute);
                        }
                    }
                }
            }
            return attributes;
        }

        /// <summary>Sets the given settings into the simulation EEPROM or the RAM to write; returns how many values were set.</summary>
        public int SetXMLSettings(string Settings, eMEMORY_TYPE memoryType)
        {
            XmlSettings xmlSettings = Parse(Settings);
            return xmlSettings.SetSettings(memoryType == eMEMORY_TYPE.RAM ? (LogicalChipLayout)_fusionChip.RamWrite : _fusionChip.EepromSimul);
        }

        /// <summary>Sets the given settings and writes them to the chip.</summary>
        public int WriteXMLSettings(string Settings, eMEMORY_TYPE memoryType)
        {
            int count = SetXMLSettings(Settings, memoryType);
            if (memoryType == eMEMORY_TYPE.RAM)
            {
                _fusionChip.WriteRam();
            }
            else
            {
                _fusionChip.WriteEeprom(false);
            }
            return count;
        }

        /// <summary>Loads repair settings and writes them to the chip's EEPROM as a whole.</summary>
        public void RepairSettings(string RepairSettings, eDATA_SOURCE dataSource)
        {
            LoadSettings(RepairSettings, dataSource);
            _fusionChip.WriteEeprom(true);
        }
    }
}
