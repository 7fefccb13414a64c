namespace Fusion.Effects
{
    /// <summary>
    /// Base class for the effect builder.
    /// </summary>
    public abstract class EffectBuilder
    {
        /// <summary>
        /// Build the effects
        /// </summary>
        /// <param name="RegionID">The region ID used for forcing build</param>
        /// <param name="chipFunctionality">The chip functionality to build effects for, could not be ALL</param>
        /// <param name="effectInfo">The effect info object</param>
        protected internal abstract void BuildEffects(HIEffectStateRegion RegionID, eCHIP_FUNCTIONALITY chipFunctionality, EffectInfo effectInfo);

        /// <summary>
        /// Perform the check effect state
        /// </summary>
        /// <returns>The check status</returns>
        protected internal abstract eEFFECT_STATUS CheckEffects();

        /// <summary>
        /// Download the effects to the chip
        /// </summary>
        protected internal abstract void EffectsToChip();
    }
}
