namespace Fusion
{
    /// <summary>
    /// The firmware codes of the PIF application commands (sent as the first data byte of an APPLICATION_CMD).
    /// A chip whose firmware uses other codes sets them in its subclass.
    /// </summary>
    public class PifApplicationCommand
    {
        protected int _FORCE_MODE = 0x25;
        protected int _MUTE = 0x27;
        protected int _RESET_HI = 0x01;
        protected int _UPDATE_MODE_CACHE = 0x2D;
        protected int _DEMONSTRATE_AUDIBLE_INDICATORS = 0x1A;
        protected int _DEMONSTRATE_VISUAL_INDICATORS = 0x24;
        protected int _REGION_EEPROM_TO_RAM = 0x2C;
        protected int _RESET_RECORDED_DATA = 0x30;

        public int FORCE_MODE => _FORCE_MODE;
        public int MUTE => _MUTE;
        public int RESET_HI => _RESET_HI;
        public int UPDATE_MODE_CACHE => _UPDATE_MODE_CACHE;
        public int DEMONSTRATE_AUDIBLE_INDICATORS => _DEMONSTRATE_AUDIBLE_INDICATORS;
        public int DEMONSTRATE_VISUAL_INDICATORS => _DEMONSTRATE_VISUAL_INDICATORS;
        public int REGION_EEPROM_TO_RAM => _REGION_EEPROM_TO_RAM;
        public int RESET_RECORDED_DATA => _RESET_RECORDED_DATA;

        /// <summary>The name of a command code, for the log.</summary>
        public string GetName(int command)
        {
            if (command == _FORCE_MODE) return "FORCE_MODE";
            if (command == _MUTE) return "MUTE";
            if (command == _RESET_HI) return "RESET_HI";
            if (command == _UPDATE_MODE_CACHE) return "UPDATE_MODE_CACHE";
            if (command == _DEMONSTRATE_AUDIBLE_INDICATORS) return "DEMONSTRATE_AUDIBLE_INDICATORS";
            if (command == _DEMONSTRATE_VISUAL_INDICATORS) return "DEMONSTRATE_VISUAL_INDICATORS";
            if (command == _REGION_EEPROM_TO_RAM) return "REGION_EEPROM_TO_RAM";
            if (command == _RESET_RECORDED_DATA) return "RESET_RECORDED_DATA";
            return "0x" + command.ToString("X2");
        }
    }
}
