/*
 * Region-effects type that passes its region dictionary unchanged to the base class.
 */
using System.Collections.Generic;
namespace Fusion.Effects
{
  public partial class EffectRegionsALOHA23 : EffectRegionsFusion
  {
    /// <summary>
    /// Does no null or content checks here before passing the dictionary on.
    /// </summary>
    public EffectRegionsALOHA23(Dictionary<string, RegionDescription> regionDictionary)
      : base(regionDictionary)
    {
    }
  }
}
