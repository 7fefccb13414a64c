/*
 * Adds Aloha 2.3 effect identifiers to the shared Fusion.Effects.EffectNames set. Each constant is
 * a fixed string that other code can use as an effect name key.
 */
#region using ...
#endregion 

namespace Fusion.Aloha23
{
    /// <summary>
    /// Effect names for the Aloha23 chip
    /// </summary>
    public class EffectNames : Fusion.Effects.EffectNames
    {
        public const string ENHANCED_LIVE_MUSIC = "EnhancedLiveMusic";
        public const string ENHANCED_LIVE_MUSIC_BASIC = "EnhancedLiveMusicBasic";
        public const string RESIDENT_SERIAL_NUMBER = "ResidentSerialNumber";
        public const string BINAURAL_TONE_DETECTOR = "BinauralToneDetector";
        public const string TRANSIENT_NOISE_REDUCTION = "TransientNoiseReduction";
        public const string INDICATOR_VC_LIMIT = "IndicatorVCLimit";
        public const string INDICATOR_VC_CLICK = "IndicatorVCClick";
        public const string INDICATOR_ADAPTIVE_LEVEL = "IndicatorAdaptiveLevel";

        /// <summary>
        /// Some values differ in casing from their constant names, for example
        /// StartupConnectedstate, so lookups should use the constants rather than a retyped name.
        /// </summary>
        public const string STARTUP_CONNECTED_STATE = "StartupConnectedstate";
        public const string STARTUP_DELAY = "StartupDelay";


        /// <summary>
        /// SW_VERSIONING and SW_VC_TYPE keep the underscore in their string values.
        /// </summary>
        public const string DATA_RECORDING_MASTER_ID = "DatarecordingMasterID";
        public const string SW_VERSIONING = "SW_Versioning";
        public const string FREQUENCY_COMPRESSION = "FrequencyCompression";
        public const string FREQUENCY_COMPRESSION_GAIN = "FrequencyCompressionGain";
        public const string REVERBERATION_REDUCTION = "ReverberationReduction";
        public const string LEVEL_ANALYSIS = "LevelAnalysis";
        public const string LED_CONNECTED_STATE = "LEDConnectedstate";
        public const string LED_PREFERRED_VOLUME = "LEDPreferredVolume";
        public const string LED_PRE_WARNING = "LEDPrewarning";
        public const string LED_PROGRAM_INDICATOR = "LEDProgramIndicator";
        public const string LED_VOLUME_LIMIT = "LEDVolumeLimit";
        public const string PROGRAM_SELECTION_TECHNICAL = "ProgramSelectionTechnical";
        public const string REMOTECONTROL_VC = "RemoteControlVC";
        public const string INDICATOR_VC_PREFERRED = "IndicatorVCPreferred";
        public const string SW_VC_TYPE = "SW_VCType";
        public const string VC_TABLE = "VCTable";
    }
}
