/*
 * Replaces the region dictionary's contents with this chip's regions, tying each region to its RAM
 * and EEPROM layout entries.
 */
namespace Fusion.Effects
{
  // The generated half of EffectRegionsALOHA02: the chip's effect regions, read from EffectRegionsALOHA02.xml.
  public partial class EffectRegionsALOHA02
  {
    public override int Initialize(Belmerex.Lego2mm2.LogicalRamLayout _ramLayout, Belmerex.Lego2mm2.LogicalRamLayout _ramWriteLayout, Belmerex.Lego2mm2.LogicalEepromLayout _eepromLayout, Belmerex.Lego2mm2.LogicalEepromLayout _eepromSimulLayout, Belmerex.Lego2mm2.LogicalEepromLayout _eepromCompareLayout)
    {
      // Each "ram" name is looked up in both RAM layouts and each "eeprom" name in all three
      // EEPROM layouts, so the layouts must be passed in this order.
      return EffectRegionData.Load("EffectRegionsALOHA02.xml", m_regionDictionary, _ramLayout, _ramWriteLayout, _eepromLayout, _eepromSimulLayout, _eepromCompareLayout);
    }
  }
}
