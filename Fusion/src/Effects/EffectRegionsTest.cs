/*
 * Replaces the region dictionary with two fixed regions under the effect name "Effect Name"; the
 * layouts passed in are only cast to their ALOHA01 types.
 */
using System.Collections.Generic;
using Belmerex.Lego2mm2;
using Belverio.MemoryMaps.ALOHA01;

namespace Fusion.Effects
{
    public class EffectRegionsTest : EffectRegionsFusion
    {
        public EffectRegionsTest(Dictionary<string, RegionDescription> regionDictionary)
            : base(regionDictionary)
        {
        }

        public override int Initialize(Belmerex.Lego2mm2.LogicalRamLayout _ramLayout, Belmerex.Lego2mm2.LogicalRamLayout _ramWriteLayout, Belmerex.Lego2mm2.LogicalEepromLayout _eepromLayout, Belmerex.Lego2mm2.LogicalEepromLayout _eepromSimulLayout, Belmerex.Lego2mm2.LogicalEepromLayout _eepromCompareLayout)
        {
            // Both casts throw InvalidCastException when the layouts are not ALOHA01 layouts, so
            // the call fails before the dictionary is cleared.
            Belverio.MemoryMaps.ALOHA01.LogicalEepromLayout eepromLayout = (Belverio.MemoryMaps.ALOHA01.LogicalEepromLayout)_eepromLayout;
            Belverio.MemoryMaps.ALOHA01.LogicalRamLayout ramLayout = (Belverio.MemoryMaps.ALOHA01.LogicalRamLayout)_ramLayout;
            // Cleared first, so the Add calls below never meet a duplicate key, even when
            // Initialize runs again.
            m_regionDictionary.Clear();
            RegionDescription regionInstanceDescriptionOne = new RegionDescription("Effect Name", 0, "Region Name", "Region Instance", true, false, eRegionType.FIXED,
                0, null, null, null, null, null, "");
            // Keyed by the same instance name passed to the RegionDescription.
            m_regionDictionary.Add("Region Instance", regionInstanceDescriptionOne);

            regionInstanceDescriptionOne = new RegionDescription("Effect Name", 0, "New Region Map", "New Region Instance", true, false, eRegionType.FIXED,
                0, null, null, null, null, null, "");
            m_regionDictionary.Add("New Region Instance", regionInstanceDescriptionOne);

            // Returns 0 whenever the call does not throw.
            return 0;
        }
    }
}
