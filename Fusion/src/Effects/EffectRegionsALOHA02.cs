/*
 * A partial effect-regions subclass that only forwards construction to its Fusion base.
 */
namespace Fusion.Effects {
    using System.Collections.Generic;

    public partial class EffectRegionsALOHA02 : EffectRegionsFusion {
        /// <summary>
        /// The region dictionary goes straight to the base constructor, unchecked here.
        /// </summary>
        public EffectRegionsALOHA02(Dictionary<string, RegionDescription> regionDictionary) : base(regionDictionary) { }
    }
}
