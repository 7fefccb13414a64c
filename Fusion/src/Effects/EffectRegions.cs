/*
 * Keeps the effect regions in a name-keyed table of region descriptions and fills it by reflection
 * from a class chosen by the target name. Initialize builds that class with the shared dictionary,
 * then calls its Initialize with the chip's RAM, RAM-write, EEPROM, simulated EEPROM and compare
 * EEPROM layouts, which adds the entries. An empty target name leaves the table empty.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Fusion.Effects
{
    public class EffectRegions : ICloneable
    {
        /// <summary>
        /// The loaded target class gets this same dictionary instance, so its entries land here.
        /// </summary>
        protected Dictionary<string, RegionDescription> _regionDictionary;
        private FusionChip _fusionChip;

        public Dictionary<string, RegionDescription> RegionDictionary
        {
            get { return _regionDictionary; }
        }

        public EffectRegions(FusionChip fusionChip)
        {
            _fusionChip = fusionChip;
            _regionDictionary = new Dictionary<string, RegionDescription>();
        }

        public void Initialize(HIIdentification hiIdentification)
        {
            if (hiIdentification.TargetName != "")
            {
                // Fusion has shared namespace
                string classPath = String.Format("Fusion.Effects.EffectRegions{0}", hiIdentification.TargetName);
                Assembly asmbl = System.Reflection.Assembly.GetExecutingAssembly();
                // For target name X this looks up Fusion.Effects.EffectRegionsX; exceptions from
                // the lookup, the construction or the cast are not caught here.
                Type classType = asmbl.GetType(classPath);
                object[] initializeList = new object[] { _regionDictionary };  // forward arguments to EffectRegionsFusion constructor
                object loadRegions = Activator.CreateInstance(classType, initializeList);
                
                EffectRegionsFusion regionsFusion = (EffectRegionsFusion)loadRegions;
                // During Initialize instances are added in the region dictionary
                regionsFusion.Initialize(_fusionChip.Ram, _fusionChip.RamWrite, _fusionChip.Eeprom, _fusionChip.EepromSimul, _fusionChip.EepromCompare);
            }
        }

        public object Clone()
        {
            EffectRegions newEffectRegions = new EffectRegions(_fusionChip);
            // The copy gets its own dictionary, so adding or removing names in one leaves the
            // other alone, but both hold the same RegionDescription objects.
            newEffectRegions._regionDictionary = new Dictionary<string, RegionDescription>(this.RegionDictionary);
            return newEffectRegions;
        }
    }
}
