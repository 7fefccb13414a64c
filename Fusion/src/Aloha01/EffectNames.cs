/*
 * Extends the shared effect name set with Aloha01-only names. Because the shared constants are
 * inherited, both the shared names and these new ones resolve through this one type name.
 */
using Evvonex.Common;

namespace Fusion.Aloha01
{
    /// <summary>
    /// Summary description for EffectNames.
    /// </summary>
    public class EffectNames : Fusion.Effects.EffectNames
    {
        #region Constructors
        /// <summary>
        /// EffectNames
        /// </summary>
        public EffectNames()
        {
        }
        #endregion

        #region Effect names

        /// <summary>
        /// Lookups use the string values, which in places are spelled differently from their
        /// identifiers. Renaming an identifier leaves the matched string unchanged.
        /// </summary>
        public const string SW_UNDEFINED = "SW_Undefined";
        public const string SW_NOISE_EFFECT_STATES = "SW_NoiseEffectStates";
        public const string SW_PROGRAM_EFFECT_STATES = "SW_ProgramEffectstates";
        public const string SW_PROGRAM_NAME = "SW_ProgramName";
        public const string SW_QUITEFFECT_STATES = "SW_QuietEffectStates";
        public const string SW_SPEECH_EFFECT_STATE = "SW_SpeechEffectStates";
        public const string SW_SPECCH_NOISE_EFFECT_STATES = "SW_SpeechNoiseEffectStates";
        public const string SW_WINDEFFECFT_STATES = "SW_WindEffectStates";
        public const string INDICATOR_VC = "IndicatorVC";
        #endregion
    }
}
