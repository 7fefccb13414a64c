/*
 * Replaces the base application command codes for five commands with this chip's values, set once
 * at construction.
 */
using Fusion;

namespace Fusion.Aloha23
{
    class PifApplicationCommand : Fusion.PifApplicationCommand
    {
        internal PifApplicationCommand()
        {
            _UPDATE_MODE_CACHE = 0x2d;
            _DEMONSTRATE_AUDIBLE_INDICATORS = 26;
            _DEMONSTRATE_VISUAL_INDICATORS = 36;
            _REGION_EEPROM_TO_RAM = 0x2C;
            _RESET_RECORDED_DATA = 0x30;
        }
    }
}
