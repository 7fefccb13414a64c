/*
 * Declares a partial subclass of EffectRegionsFusion whose constructor hands its region dictionary
 * to the base class.
 */
using System;
using System.Collections.Generic;
using Fusion;

namespace Fusion.Effects {
    public
    partial class EffectRegionsALOHA21 : EffectRegionsFusion {
        /// <summary>
        /// Adds no setup of its own, so all handling of the dictionary rests with the base
        /// constructor.
        /// </summary>
        public
        EffectRegionsALOHA21(Dictionary<String, RegionDescription>
                                 regionDictionary)
            : base(regionDictionary) {
        }
    }
}
