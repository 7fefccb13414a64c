/*
 * Defines an EffectRegionsFusion subclass whose constructor only hands its region dictionary to
 * the base constructor.
 */
using System.Collections.Generic;
using Lego2mm2NET;
using Lego2mm2;
using BaseTypes;
using Fusion.Regions;



namespace Fusion.Effects
{
	public partial class EffectRegionsALOHA22 : EffectRegionsFusion
	{
		/// <summary>
		/// No checks happen here, so a null or empty dictionary reaches the base as given.
		/// </summary>
		public EffectRegionsALOHA22(Dictionary<string, RegionDescription> regionDictionary) : base(regionDictionary)
		{
		}
    }
}
