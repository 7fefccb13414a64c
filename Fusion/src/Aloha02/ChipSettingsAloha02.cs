/*
 * Loads settings for an ALOHA02 chip. LoadSettings gives temp_eeprom a new ALOHA02 EEPROM layout
 * before running the base loader, so each load starts from a fresh layout object.
 */
using Belverio.MemoryMaps.ALOHA02;

namespace Fusion.Aloha02
{
    class ChipSettingsAloha02 : ChipSettings
    {
        #region Private_and_Protected
        private Aloha02Chip _alohaChip
        {
            get { return _fusionChip as Aloha02Chip; }
        }
        #endregion
        public ChipSettingsAloha02(FusionChip fusionChip)
            : base(fusionChip)
        { 
        }
        public override void LoadSettings(string settings, eDATA_SOURCE dataSource)
        {
            temp_eeprom = new LogicalEepromLayout();
            base.LoadSettings(settings, dataSource);
        }
    }
}
