/*
 * Declares the abstract operations a subclass must provide on a FusionChip: assigning a region,
 * checking an assignment for changes, reading the assigned region and copying it to the chip. Each
 * is keyed by region type, control index, program number and environment type.
 */
using Belmerex.Lego2mm2;

namespace Fusion
{
   public abstract class EffectMappingToFusion
   {
      protected FusionChip _fusionChip;

      abstract public int AssignRegion(LogicalEepromLayout eepromlayout, eRegionType regionType, int controlIndex, int regionNumber, int progModeNumber, eENVIRONMENT_TYPE environmentType);
      abstract public eCHANGES_DETECTED CheckChangesRegionAssignment(eRegionType regionType, int controlIndex, int programNumber, eENVIRONMENT_TYPE environmentType);
      abstract public int GetCurrentAssignedRegion(eRegionType regionType, int controlIndex, out int regionNumber, int programNumber, eENVIRONMENT_TYPE environmentType);
      abstract public void CopyRegionAssignmentToChip(eRegionType regionType, int controlIndex, int programNumber, eENVIRONMENT_TYPE environmentType);

      /// <summary>
      /// This internal constructor is the only way to set _fusionChip, so every subclass must live
      /// in this assembly.
      /// </summary>
      internal EffectMappingToFusion(FusionChip fusionChip)
      {
         _fusionChip = fusionChip;
      }
   }
}
