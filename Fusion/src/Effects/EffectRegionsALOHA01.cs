/*
 * Builds a region effect whose constructor passes its region dictionary unchanged to
 * EffectRegionsFusion.
 */
using System.Collections.Generic;

namespace Fusion.Effects
{
    public partial class EffectRegionsALOHA01:EffectRegionsFusion
    {
        public EffectRegionsALOHA01(Dictionary<string, RegionDescription> regionDictionary) : base(regionDictionary)
        {
        }

    }
}
