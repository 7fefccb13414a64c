/*
 * Abstract base for effect-region handling that stores a name-to-RegionDescription dictionary
 * given by derived constructors. Derived types implement Initialize against five memory layouts:
 * RAM read, RAM write, EEPROM, EEPROM simulation and EEPROM compare.
 */
using System.Collections.Generic;
using Belmerex.Common;
using Belmerex.Targets.FcDotNet;
using Belverio.MemoryMaps.ALOHA01;

namespace Fusion.Effects
{
    /// <summary>
    /// Encapsulation of all the "meta-effects"
    /// </summary>
    public abstract class EffectRegionsFusion
    {
        protected Dictionary<string, RegionDescription> m_regionDictionary;

        public abstract int Initialize(Belmerex.Lego2mm2.LogicalRamLayout _ramLayout, Belmerex.Lego2mm2.LogicalRamLayout _ramWriteLayout, Belmerex.Lego2mm2.LogicalEepromLayout _eepromLayout, Belmerex.Lego2mm2.LogicalEepromLayout _eepromSimulateLayout , Belmerex.Lego2mm2.LogicalEepromLayout _eepromCompareLayout );

        public EffectRegionsFusion(Dictionary<string, RegionDescription> regionDictionary)
        {
            m_regionDictionary = regionDictionary;
        }
    }
}
