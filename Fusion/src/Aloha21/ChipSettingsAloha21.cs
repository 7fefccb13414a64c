/*
 * Loads chip settings through the base class after giving it a new, empty ALOHA21 EEPROM layout to
 * work in.
 */
using Evvonex.Common;
using Belmerex.Lego2mm2;
using Belverio.MemoryMaps.ALOHA21;
using Fusion.ChipLibrary;
using LogicalEepromLayout = Belverio.MemoryMaps.ALOHA21.LogicalEepromLayout;

namespace Fusion.Aloha21
{
    internal class ChipSettingsAloha21: ChipSettings
    {
        private Aloha21Chip _alohaChip
        {
            get { return _fusionChip as Aloha21Chip; }
        }

        public ChipSettingsAloha21(FusionChip fusionChip)
            : base(fusionChip)
        {

        }

        public override void LoadSettings(string settings, eDATA_SOURCE dataSource)
        {
            // The temporary layout is replaced on every call before the base loads the settings,
            // so no earlier values remain.
            temp_eeprom = new LogicalEepromLayout();

            base.LoadSettings(settings, dataSource);
        }
    }
}
