using Belverio.MemoryMaps.ALOHA01;

namespace Fusion.Aloha01
{
    class ChipSettingsAloha01 : ChipSettings
    {
        #region Private_and_Protected
        private Aloha01Chip _alohaChip
        {
            get { return _fusionChip as Aloha01Chip; }
        }
        #endregion
        public ChipSettingsAloha01(FusionChip fusionChip)
            : base(fusionChip)
        { 
        }
        /// <summary>
        /// A fresh ALOHA01 EEPROM layout must be set before the base load runs, so that the
        /// settings are parsed into the memory map of this chip.
        /// </summary>
        public override void LoadSettings(string settings, eDATA_SOURCE dataSource)
        {
            temp_eeprom = new LogicalEepromLayout();
            base.LoadSettings(settings, dataSource);
        }
    }
}
