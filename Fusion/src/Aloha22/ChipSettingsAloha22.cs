/*
 * Loads ALOHA22 settings by putting a new LogicalEepromLayout into temp_eeprom before each base
 * load, so every load starts with a layout of its own.
 */
using Belverio.MemoryMaps.ALOHA22;

namespace Fusion.Aloha22
{
    internal class ChipSettingsAloha22 : ChipSettings
    {
        private Aloha22Chip _alohaChip { get { return this._fusionChip as Aloha22Chip; } }

        public ChipSettingsAloha22(FusionChip fusionChip): base(fusionChip)
        { }

        public override void LoadSettings(string settings, eDATA_SOURCE dataSource)
        {
            this.temp_eeprom = new LogicalEepromLayout();

            base.LoadSettings(settings, dataSource);
        }
    }
}
