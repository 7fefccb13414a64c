/*
 * Specializes EffectRegionsFusion by passing its region dictionary straight to the base
 * constructor.
 */
using System.Collections.Generic;

namespace Fusion.Effects
{
  public partial class EffectRegionsALOHA04 : EffectRegionsFusion
  {
    /// <summary>
    /// Null or empty dictionaries reach the base unchecked.
    /// </summary>
    public EffectRegionsALOHA04(Dictionary<string, RegionDescription> regionDictionary)
      : base(regionDictionary) { }
  }
}
