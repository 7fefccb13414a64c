namespace Fusion.Aloha01
{
    /// <summary>
    /// State names of the effects.
    /// </summary>
    internal class EffectStateNames : Fusion.Effects.EffectStateNames
    {
        /// <summary>
        /// EffectStateNames
        /// </summary>
        public EffectStateNames()
        {
        }
    }
}
