/*
 * Reuses the base effect building unchanged but turns gain tables off: SetGain ignores its input,
 * and GetGain returns null for every table ID, so callers must accept a null table.
 */
namespace Fusion.Effects
{
    public class TestProgramChipFunctionality  : Programs
    {
        public TestProgramChipFunctionality(FusionChip fusionChip, int progNumber)
            : base(fusionChip, progNumber)
        {
        }

        public override void SetGain(int tableID, IGainTable gainTable)
        {
            // Do nothing
        }

        protected internal override void BuildEffects(HIEffectStateRegion RegionID, eCHIP_FUNCTIONALITY ChipFunctionality, EffectInfo effectInfo)
        {
            base.BuildEffects(RegionID, ChipFunctionality, effectInfo);
        }

        
        public override IGainTable  GetGain(int tableID)
        {
            return null;
        }

    }
}
