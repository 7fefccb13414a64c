namespace Fusion.Aloha04
{
    /// <summary>
    /// Fusion Effect Name
    /// </summary>
    public class EffectNames : Fusion.Effects.EffectNames
    {
        /// <summary>
        /// New effect name
        /// </summary>
        public const string ENHANCED_LIVE_MUSIC = "EnhancedLiveMusic";

        /// <summary>
        /// Temporaly Feature
        /// </summary>
        public const string ENHANCED_LIVE_MUSIC_BASIC = "EnhancedLiveMusicBasic";

        /// <summary>
        /// New effect for 128 segment memory problem
        /// </summary>
        public const string RESIDENT_SERIAL_NUMBER = "ResidentSerialNumber";

        /// <summary>
        /// These values are matched as exact strings, so changing the case, such as
        /// "StartupConnectedstate", changes which effect is looked up.
        /// </summary>
        public const string BINAURAL_TONE_DETECTOR = "BinauralToneDetector";

        public const string TRANSIENT_NOISE_REDUCTION = "TransientNoiseReduction";

        public const string INDICATOR_VC_LIMIT = "IndicatorVCLimit";

        public const string INDICATOR_VC_CLICK = "IndicatorVCClick";

        public const string INDICATOR_ADAPTIVE_LEVEL = "IndicatorAdaptiveLevel";

        public const string STARTUP_CONNECTED_STATE = "StartupConnectedstate";

        public const string STARTUP_DELAY = "StartupDelay";

        public const string DATA_RECORDING_MASTER_ID = "DatarecordingMasterID";
    }

    /// <summary> 
    /// Fusion State Effect Name
    /// </summary> 
    internal class EffectStateNames : Fusion.Effects.EffectStateNames
    {
        /// <summary>
        /// The state name uses underscores, unlike the effect name RESIDENT_SERIAL_NUMBER in
        /// EffectNames, so the two strings are not interchangeable.
        /// </summary>
        public const string RESIDENT_SERIAL_NUMBER = "Resident_Serial_Number";
    }

}
