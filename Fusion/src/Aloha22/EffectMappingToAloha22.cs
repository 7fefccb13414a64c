/*
 * Maps control-vector region assignments onto the Aloha22 logical EEPROM layout for three region
 * types: fixed, per physical program, and per environment mode. Each method casts the chip's
 * generic layouts to the Aloha22 layout and turns the one-based program, mode and control numbers
 * into zero-based indexes. AssignRegion writes into a layout that is passed in, and
 * GetCurrentAssignedRegion reads from the simulated EEPROM. CheckChangesRegionAssignment compares
 * the simulated EEPROM with the Eeprom layout, and CopyRegionAssignmentToChip copies the simulated
 * value across. Mode regions first resolve a physical mode through
 * EnvironmentModes.GetPhysicalMode; only AssignRegion lets that call allocate a free mode.
 */
using System.Resources;
using Belmerex.Lego2mm2;
using Fusion;
using Belverio.MemoryMaps.ALOHA22;
using LogicalEepromLayout = Belverio.MemoryMaps.ALOHA22.LogicalEepromLayout;

////////////////////////////////////////////////////////////////////////////////////////////////
//
//  DESCRIPTION (max 15 lines):
//
//  Communication Control Block - Effects mapping
//
////////////////////////////////////////////////////////////////////////////////////////////////
namespace  Fusion.Aloha22
{
  /// <summary>
  /// Effect mapping for Aloha22 chips - Communication Control Block
  /// </summary>
  public class EffectMappingToAloha22 : EffectMappingToFusion
  {
    #region Member variables and constants

    private const string ProgramAttributeName = "program"; 
    

    #endregion

    #region Constructor
    /// <summary>
    /// Main Constructor
    /// </summary>
    /// <param name="fusionChip">Used for callbacks from the effect class into the Fusion Chip object. Fusion Chip holds EEPROM values and chip settings.</param>
    public EffectMappingToAloha22(FusionChip fusionChip): base(fusionChip)
    {

    }
    #endregion

    #region Virtual methods
    /// <summary>
    /// Assign region for simulated control vector
    /// </summary>
    /// <param name="eepromlayout">the EEPROM layout with the need changes</param>
    /// <param name="controlIndex">control vector index, one based</param>
    /// <param name="regionNumber">Region number, one based</param>
    /// <param name="programNumber">program number, one based</param>
    public override int AssignRegion(Belmerex.Lego2mm2.LogicalEepromLayout eepromlayout, eRegionType regionType, int controlIndex, int regionNumber, int programNumber, eENVIRONMENT_TYPE environmentType)
    {
      // A physical mode index of zero or less means no mode is assigned, and every MODE branch
      // tests for it before indexing Modes.
      int physicalModeIndex = 0;
      
      switch (regionType)
      {
        case eRegionType.FIXED:
          (eepromlayout as LogicalEepromLayout).Fixed.ControlVector[controlIndex -1] = regionNumber;
          break;
        case eRegionType.PROG:
          (eepromlayout as LogicalEepromLayout).PhysicalPrograms[programNumber - 1].ControlVector[controlIndex - 1] = regionNumber;
          break;
        // Passing true lets GetPhysicalMode store a free mode in the simulated program-mode vector
        // when none is set yet. If it still returns no mode above zero, nothing is written.
        case eRegionType.MODE:
          physicalModeIndex = base._fusionChip.EnvironmentModes.GetPhysicalMode(programNumber, environmentType, true);
          if (physicalModeIndex > 0)
          {
            (eepromlayout as LogicalEepromLayout).Modes[physicalModeIndex -1].ControlVector[controlIndex -1] = regionNumber;
          }
          break;
        default:
          break;
      }
      // The result is 0 on every path, including unknown region types and skipped mode writes, so
      // it carries no status.
      return 0;
    }

    /// <summary>
    /// Get current assigned region
    /// </summary>
    public override int GetCurrentAssignedRegion(eRegionType regionType, int controlIndex, out int regionNumber, int programNumber, eENVIRONMENT_TYPE environmentType)
    {
      // The result stays -1 for an unknown region type, for a program number of zero or less in
      // the PROG and MODE cases, and for a null vector entry through the ?? fallbacks.
      regionNumber = -1; 
      switch (regionType)
      {
        case eRegionType.FIXED:
          regionNumber = (base._fusionChip.EepromSimul as LogicalEepromLayout).Fixed.ControlVector[controlIndex - 1] ?? -1;
          break;
        case eRegionType.PROG:
          if (programNumber > 0)
          {
            regionNumber = (base._fusionChip.EepromSimul as LogicalEepromLayout).PhysicalPrograms[programNumber - 1].ControlVector[controlIndex - 1] ?? -1;
          }
          break;
        // The program's own control vector is read first as a fallback. The mode's entry then
        // replaces it only when a physical mode exists. For example, with no mode assigned and a
        // program entry of 5, the result is 5.
        case eRegionType.MODE:
          if (programNumber > 0)
          {
            regionNumber = (base._fusionChip.EepromSimul as LogicalEepromLayout).PhysicalPrograms[programNumber - 1].ControlVector[controlIndex - 1] ?? -1;
            
            // Passing false means that reading never allocates a mode as a side effect.
            int physicalModeIndex = base._fusionChip.EnvironmentModes.GetPhysicalMode(programNumber, environmentType, false);
            if (physicalModeIndex > 0)
            {
              regionNumber = (base._fusionChip.EepromSimul as LogicalEepromLayout).Modes[physicalModeIndex-1].ControlVector[controlIndex - 1] ?? -1;
            }
          }
          break;

        default:
          break;
      }
      return 0;
    }

    /// <summary>
    /// Check changes between online settings at chip and simulated settings
    /// </summary>
    public override eCHANGES_DETECTED CheckChangesRegionAssignment(eRegionType regionType, int controlIndex, int programNumber, eENVIRONMENT_TYPE environmentType)
    {
      // NO_CHANGE is returned when both values match, when the region type is unknown, or when no
      // physical mode is assigned.
      eCHANGES_DETECTED changesDetected = eCHANGES_DETECTED.NO_CHANGE;
      int physicalModeIndex = 0;

      switch (regionType)
      {
        case eRegionType.FIXED:
          // The != operator is lifted over nullable ints, so two nulls compare equal, while null
          // against a number counts as a change.
          if ((base._fusionChip.EepromSimul as LogicalEepromLayout).Fixed.ControlVector[controlIndex - 1] !=
            (base._fusionChip.Eeprom as LogicalEepromLayout).Fixed.ControlVector[controlIndex - 1])
          {
            changesDetected = eCHANGES_DETECTED.FIXED_CONTROL;
          }
          break;
        case eRegionType.PROG:
          if ((base._fusionChip.EepromSimul as LogicalEepromLayout).PhysicalPrograms[programNumber-1].ControlVector[controlIndex - 1] !=
            (base._fusionChip.Eeprom as LogicalEepromLayout).PhysicalPrograms[programNumber - 1].ControlVector[controlIndex - 1])
          {
            changesDetected = eCHANGES_DETECTED.PROG_CONTROL;
          }
          break;
        case eRegionType.MODE:
          // Passing false keeps the comparison from assigning a free mode.
          physicalModeIndex = base._fusionChip.EnvironmentModes.GetPhysicalMode(programNumber, environmentType, false);

          if (physicalModeIndex > 0)
          {
            if ((base._fusionChip.EepromSimul as LogicalEepromLayout).Modes[physicalModeIndex - 1].ControlVector[controlIndex - 1] !=
              (base._fusionChip.Eeprom as LogicalEepromLayout).Modes[physicalModeIndex - 1].ControlVector[controlIndex - 1])
            {
              changesDetected = eCHANGES_DETECTED.MODE_CONTROL;
            }
          }
          break;

        default:
          break;
      }
      return changesDetected;
    }

    /// <summary>
    /// Copy region assigment to chip
    /// </summary>
    public override void CopyRegionAssignmentToChip(eRegionType regionType, int controlIndex, int programNumber, eENVIRONMENT_TYPE environmentType)
    {
      // The copy always goes from EepromSimul into Eeprom, never the other way.
      int physicalModeIndex = 0;

      switch (regionType)
      {
        case eRegionType.FIXED:
          (base._fusionChip.Eeprom as LogicalEepromLayout).Fixed.ControlVector[controlIndex - 1] = (base._fusionChip.EepromSimul as LogicalEepromLayout).Fixed.ControlVector[controlIndex - 1];
          break;
        case eRegionType.PROG:
          (base._fusionChip.Eeprom as LogicalEepromLayout).PhysicalPrograms[programNumber - 1].ControlVector[controlIndex - 1] = (base._fusionChip.EepromSimul as LogicalEepromLayout).PhysicalPrograms[programNumber - 1].ControlVector[controlIndex - 1];
          break;
        case eRegionType.MODE:
          // A mode with no assigned physical mode copies nothing and raises no error.
          physicalModeIndex = base._fusionChip.EnvironmentModes.GetPhysicalMode(programNumber, environmentType, false);
          if (physicalModeIndex > 0)
          {
            (base._fusionChip.Eeprom as LogicalEepromLayout).Modes[physicalModeIndex - 1].ControlVector[controlIndex - 1] = (base._fusionChip.EepromSimul as LogicalEepromLayout).Modes[physicalModeIndex - 1].ControlVector[controlIndex - 1];
          }
          break;

        default:
          break;
      }
    }

    #endregion
  }
}
