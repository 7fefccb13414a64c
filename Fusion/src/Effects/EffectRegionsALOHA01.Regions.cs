/*
 * Fills the region dictionary from this chip's resource file, matching each region against the
 * five layouts passed in.
 */
namespace Fusion.Effects
{
  // The generated half of EffectRegionsALOHA01: the chip's effect regions, read from EffectRegionsALOHA01.xml.
  public partial class EffectRegionsALOHA01
  {
    public override int Initialize(Belmerex.Lego2mm2.LogicalRamLayout _ramLayout, Belmerex.Lego2mm2.LogicalRamLayout _ramWriteLayout, Belmerex.Lego2mm2.LogicalEepromLayout _eepromLayout, Belmerex.Lego2mm2.LogicalEepromLayout _eepromSimulLayout, Belmerex.Lego2mm2.LogicalEepromLayout _eepromCompareLayout)
    {
      // The dictionary is cleared first, and the count it ends with is returned; a region name
      // that is missing from a layout throws MiscChipException.
      return EffectRegionData.Load("EffectRegionsALOHA01.xml", m_regionDictionary, _ramLayout, _ramWriteLayout, _eepromLayout, _eepromSimulLayout, _eepromCompareLayout);
    }
  }
}
