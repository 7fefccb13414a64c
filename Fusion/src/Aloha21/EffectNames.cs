using Belmerex.Lego2mm2;
using Belverio.MemoryMaps.ALOHA21;
using Evvonex.Common;

namespace Fusion.Aloha21
{
    /// <summary>
    /// Effect names identifying the signal processing functions OR software settings.
    /// </summary>
    public class EffectNames : Fusion.Effects.EffectNames
    {
        // Additional Effect names for Aloha21
        public const string ENHANCED_LIVE_MUSIC = "EnhancedLiveMusic";
        /// <summary>
        /// These strings are the keys that identify the effects, so changing one breaks every
        /// lookup that uses the old text.
        /// </summary>
        public const string ENHANCED_LIVE_MUSIC_BASIC = "EnhancedLiveMusicBasic";
        public const string RESIDENT_SERIAL_NUMBER = "ResidentSerialNumber";
        public const string BINAURAL_TONE_DETECTOR = "BinauralToneDetector";
        public const string TRANSIENT_NOISE_REDUCTION = "TransientNoiseReduction";
        public const string INDICATOR_VC_LIMIT = "IndicatorVCLimit";
        public const string INDICATOR_VC_CLICK = "IndicatorVCClick";
        public const string INDICATOR_ADAPTIVE_LEVEL = "IndicatorAdaptiveLevel";
        /// <summary>
        /// The value text keeps its lowercase "state"; matching uses the string as written, not the
        /// constant name.
        /// </summary>
        public const string STARTUP_CONNECTED_STATE = "StartupConnectedstate";
        public const string STARTUP_DELAY = "StartupDelay";
        public const string DATA_RECORDING_MASTER_ID = "DatarecordingMasterID";

        public const string SW_VERSIONING = "SW_Versioning";
    }

    /// <summary>
    /// Effect state names identifying the signal processing functions OR software settings.
    /// </summary>
    internal class EffectStateNames : Fusion.Effects.EffectStateNames
    {
        // Additional Effect State names for Aloha21
        public const string RESIDENT_SERIAL_NUMBER = "Resident_Serial_Number";
    }

}
