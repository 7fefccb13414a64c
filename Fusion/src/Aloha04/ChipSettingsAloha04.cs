namespace Fusion.Aloha04
{
    using Evvonex.Common;
    using Belverio.MemoryMaps.ALOHA04;
    using Body.Fitting.models.chips.ChipSettings;
    using Belmerex.Lego2mm2;

    /// <summary>
    /// ChipSettingsAloha04 Class: read and write individual chip settings
    /// </summary>
    internal class ChipSettingsAloha04 : ChipSettings
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ChipSettingsAloha04"/> class. 
        /// </summary>
        /// <param name="fusionChip">
        /// the parameter </param>
        public ChipSettingsAloha04(FusionChip fusionChip) : base (fusionChip) 
        {
        }

        /// <summary>
        /// Gets the chip as Aloha04 chip, or null if it is of another type.
        /// </summary>
        private Aloha04Chip _alohaChip
        {
            get { return this._fusionChip as Aloha04Chip; } 
        }

        /// <summary>
        /// Load all device configuration settings.
        /// </summary>
        /// <param name="settings">
        /// the settings to load.
        /// </param>
        /// <param name="dataSource">
        /// the source of the settings.
        /// </param>
        public override void LoadSettings(string settings, eDATA_SOURCE dataSource)
        {
            // An empty ALOHA04 layout is set as the target before the base class loads. The
            // settings are then loaded step by step into this fresh layout and never into the
            // existing memory images.
            this.temp_eeprom = new Belverio.MemoryMaps.ALOHA04.LogicalEepromLayout();//do a empty temp configuarion and start to load step by step
            base.LoadSettings(settings, dataSource);
            return;
        }
    }
}
