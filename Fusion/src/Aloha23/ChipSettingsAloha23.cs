using Belmerex.Lego2mm2;
using Belverio.MemoryMaps.ALOHA23;

namespace Fusion.Aloha23
{
    /// <summary>
    /// This class is the interface between the persistent state of the chip, i.e. its settings, parameters and fitting properties, and the world outside.
    /// All accesses to the load and store methods of the chip go through this object.
    /// </summary>
    internal class ChipSettingsAloha23 : ChipSettings
    {
        private Aloha23Chip _alohaChip { get { return (_fusionChip as Aloha23Chip); } }

        public ChipSettingsAloha23(FusionChip fusionChip)
            : base(fusionChip)
        {
        }

        /// <summary>
        /// Load the contents from an external and persistent storage into this row.
        /// </summary>
        /// <param name="settings"></param>
        /// <param name="dataSource"></param>
        public override void LoadSettings(string settings, eDATA_SOURCE dataSource)
        {
            // A fresh layout of this generation is set before the base load, so settings are
            // parsed into a clean ALOHA23 image.
            temp_eeprom = new Belverio.MemoryMaps.ALOHA23.LogicalEepromLayout();
            base.LoadSettings(settings, dataSource);
        }
    }
}
