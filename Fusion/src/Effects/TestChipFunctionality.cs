/*
 * ChipFunctionality subclass whose BuildEffects passes straight to the base implementation, adding
 * no behaviour of its own.
 */
using Fusion;

namespace Fusion.Effects
{
    public class TestChipFunctionality : ChipFunctionality
    {
        public TestChipFunctionality(FusionChip fusionChip)
            : base(fusionChip)
        {

        }
        protected internal override void BuildEffects(HIEffectStateRegion RegionID, eCHIP_FUNCTIONALITY ChipFunctionality, EffectInfo effectInfo)
        {
            base.BuildEffects(RegionID, ChipFunctionality, effectInfo);
        }
    }
}
