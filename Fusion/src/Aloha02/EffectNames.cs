namespace Fusion.Aloha02
{
    /// <summary>
    /// Extends the shared effect names with the names that exist only on this chip.
    /// </summary>
    public class EffectNames : Fusion.Effects.EffectNames
    {
        // EffectNames added only for Aloha02
       public const string ENHANCED_LIVE_MUSIC = "EnhancedLiveMusic";
       public const string ENHANCED_LIVE_MUSIC_BASIC = "EnhancedLiveMusicBasic"; 

        public const string RESIDENT_SERIAL_NUMBER = "ResidentSerialNumber";
        
        public const string BINAURAL_TONE_DETECTOR = "BinauralToneDetector";
        public const string INDICATOR_VC = "IndicatorVC";
    }

    /// <summary>
    /// These state names are declared here, not copied from the base list, so the base constants of
    /// the same name are hidden.
    /// </summary>
    internal class EffectStateNames : Fusion.Effects.EffectStateNames
    {
        //EffectStateNames added(and not copied as in other chips) only for Aloha02
        public const string RESIDENT_SERIAL_NUMBER = "Resident_Serial_Number";
    }
}
