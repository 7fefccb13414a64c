/*
 * Keeps per-control region numbers for the Aloha 2.3 layouts in three places: the fixed block,
 * each physical program, and each physical mode. Each place is reached through a ControlVector,
 * with 1-based control, program and mode numbers. AssignRegion writes a region into a layout
 * passed in, and GetCurrentAssignedRegion reads it back from the chip's EepromSimul layout.
 * CheckChangesRegionAssignment compares the EepromSimul entry with the Eeprom entry, and
 * CopyRegionAssignmentToChip copies the EepromSimul entry into Eeprom. MODE entries first resolve
 * the physical mode through EnvironmentModes.GetPhysicalMode, and only AssignRegion lets it assign
 * a free mode, so a mode must exist before the other methods can reach it.
 */
#region using ...
using Belmerex.Lego2mm2;
using Belverio.MemoryMaps.ALOHA23;
using Evvonex.Common;
using LogicalEepromLayout = Belverio.MemoryMaps.ALOHA23.LogicalEepromLayout;
#endregion

namespace Fusion.Aloha23
{
    /// <summary>
    /// Define the region assignment for Aloha 2.3 HI
    /// </summary>
    public class EffectMappingToAloha23 : EffectMappingToFusion
    {
        private const string ProgramAttributeName = "program";

        /// <summary>
        /// All methods below reach the chip layouts through the _fusionChip field that the base
        /// constructor holds.
        /// </summary>
        public EffectMappingToAloha23(FusionChip fusionChip) : base(fusionChip) {}

        //----------------------------------------------------------------//
        /// <summary>
        /// Set the controle vector according to the Region type
        /// </summary>
        /// <param name="eepromlayout"></param>
        /// <param name="regionType"></param>
        /// <param name="controlIndex"></param>
        /// <param name="regionNumber"></param>
        /// <param name="programNumber"></param>
        /// <param name="environmentType"></param>
        /// <returns></returns>
        public override int AssignRegion(Belmerex.Lego2mm2.LogicalEepromLayout eepromlayout, eRegionType regionType, int controlIndex, int regionNumber, int programNumber, eENVIRONMENT_TYPE environmentType)
        {
            int modeNumber;

            // The layout must be the ALOHA23 LogicalEepromLayout, since any other type makes the
            // as cast yield null and the write throw. Numbers are 1-based, so controlIndex 1
            // writes element 0 and programNumber 3 writes PhysicalPrograms[2].
            switch (regionType)
            {
                case eRegionType.FIXED:
                    (eepromlayout as LogicalEepromLayout).Fixed.ControlVector[controlIndex - 1] = regionNumber;

                    break;
                case eRegionType.PROG:
                    (eepromlayout as LogicalEepromLayout).PhysicalPrograms[programNumber - 1].ControlVector[controlIndex - 1] = regionNumber;

                    break;
                case eRegionType.MODE:
                    // Passing true lets GetPhysicalMode assign a mode when the program has none
                    // for this environment. A result of 0 or less means no mode, and the region is
                    // then not stored anywhere.
                    modeNumber = _fusionChip.EnvironmentModes.GetPhysicalMode(programNumber, environmentType, true);
                    if (modeNumber > 0)
                    {
                        (eepromlayout as LogicalEepromLayout).Modes[modeNumber - 1].ControlVector[controlIndex - 1] = regionNumber;
                    }
                    
                    break;
                default:
                    break;
            }

            // The result is 0 on every path, including unknown region types and a skipped MODE
            // write, so it cannot tell a caller whether anything was stored.
            return 0; // No errors detected
        }

        /// <summary>
        /// Get the assigned region number according to the region type
        /// </summary>
        /// <param name="regionType"></param>
        /// <param name="controlIndex"></param>
        /// <param name="programNumber"></param>
        /// <param name="environmentType"></param>
        /// <param name="regionNumber"></param>
        /// <returns></returns>
        public override int GetCurrentAssignedRegion(eRegionType regionType, int controlIndex
                                                    , out int regionNumber, int programNumber, eENVIRONMENT_TYPE environmentType)
        {
            // -1 is what the caller gets whenever nothing is read: an unknown region type, a
            // program number of 0 or less for PROG or MODE, or an empty (null) vector entry.
            regionNumber = -1;
            int modeNumber;
            switch (regionType)
            {
                case eRegionType.FIXED:
                    // FIXED ignores programNumber and environmentType.
                    regionNumber = (_fusionChip.EepromSimul as LogicalEepromLayout).Fixed.ControlVector[controlIndex - 1] ?? -1;
                    break;
                case eRegionType.PROG:
                    if (programNumber > 0)
                    {
                        LogicalEepromLayout logicalEepromLayout = (_fusionChip.EepromSimul as LogicalEepromLayout);
                        PhysicalPrograms phyPrograms = logicalEepromLayout.PhysicalPrograms;
                        Program program = phyPrograms[programNumber - 1];
                        ControlVector controlVector = program.ControlVector;
                        int? value = controlVector[controlIndex - 1];
                        regionNumber = value ?? -1;

                    }
                    break;
                case eRegionType.MODE:
                    if (programNumber > 0)
                    {
                        // The program's own entry is read first and is the answer when the
                        // environment has no physical mode. For example, program 2 with control 3
                        // reads PhysicalPrograms[1].ControlVector[2].
                        regionNumber = (_fusionChip.EepromSimul as LogicalEepromLayout).PhysicalPrograms[programNumber - 1].ControlVector[controlIndex - 1] ?? -1;
                        // false here, so reading never assigns a new mode.
                        modeNumber = _fusionChip.EnvironmentModes.GetPhysicalMode(programNumber, environmentType, false);
                        if (modeNumber > 0)
                        {
                            // When a mode exists, its entry replaces the program value even if it
                            // is null, which then yields -1.
                            regionNumber = (_fusionChip.EepromSimul as LogicalEepromLayout).Modes[modeNumber - 1].ControlVector[controlIndex - 1] ?? -1;
                        }
                    }
                    break;
                default:
                    break;
            }

            return 0;   // No errors detected
        }

        /// <summary>
        /// Check the changes in the NoahEematch regions
        /// </summary>
        /// <param name="regionType"></param>
        /// <param name="controlIndex"></param>
        /// <param name="programNumber"></param>
        /// <param name="environmentType"></param>
        /// <returns></returns>
        public override eCHANGES_DETECTED CheckChangesRegionAssignment(eRegionType regionType, int controlIndex, int programNumber, eENVIRONMENT_TYPE environmentType)
        {
            eCHANGES_DETECTED detectedChanges = eCHANGES_DETECTED.NO_CHANGE;
            int modeNumber;

            switch (regionType)
            {
                case eRegionType.FIXED:
                    {
                        int? logicalRegionNoNew = (_fusionChip.EepromSimul as LogicalEepromLayout).Fixed.ControlVector[controlIndex - 1];
                        int? loceepromRegNo = (_fusionChip.Eeprom as LogicalEepromLayout).Fixed.ControlVector[controlIndex - 1];

                        // The lifted != on int? treats two empty entries as equal and an empty
                        // entry as different from any number. For example, EepromSimul 5 against
                        // Eeprom null gives FIXED_CONTROL, while null against null gives
                        // NO_CHANGE.
                        if ((logicalRegionNoNew != loceepromRegNo) || (logicalRegionNoNew.HasValue != loceepromRegNo.HasValue))
                        {
                            detectedChanges = eCHANGES_DETECTED.FIXED_CONTROL;
                        };

                        break;
                    }
                case eRegionType.PROG:
                    {
                        // programNumber must be 1 or more here, because unlike
                        // GetCurrentAssignedRegion this case has no guard for it.
                        int? logicalRegionNoNew = (_fusionChip.EepromSimul as LogicalEepromLayout).PhysicalPrograms[programNumber - 1].ControlVector[controlIndex - 1];
                        int? loceepromRegNo = (_fusionChip.Eeprom as LogicalEepromLayout).PhysicalPrograms[programNumber - 1].ControlVector[controlIndex - 1];

                        if ((logicalRegionNoNew != loceepromRegNo) || (logicalRegionNoNew.HasValue != loceepromRegNo.HasValue))
                        {
                            detectedChanges = eCHANGES_DETECTED.PROG_CONTROL;
                        };
                        break;
                    }
                case eRegionType.MODE:
                    // Without an assigned mode (a result of 0 or less), the MODE case reports
                    // NO_CHANGE.
                    modeNumber = _fusionChip.EnvironmentModes.GetPhysicalMode(programNumber, environmentType, false);
                    if (modeNumber > 0)
                    {
                        int? logicalRegionNoNew = (_fusionChip.EepromSimul as LogicalEepromLayout).Modes[modeNumber - 1].ControlVector[controlIndex - 1];
                        int? loceepromRegNo = (_fusionChip.Eeprom as LogicalEepromLayout).Modes[modeNumber - 1].ControlVector[controlIndex - 1];

                        if ((logicalRegionNoNew != loceepromRegNo) || (logicalRegionNoNew.HasValue != loceepromRegNo.HasValue))
                        {
                            detectedChanges = eCHANGES_DETECTED.MODE_CONTROL;
                        };
                    }
                    break;
                default:
                    break;
            }

            // Only one control is checked per call, so the result is a single flag matching the
            // region type, or NO_CHANGE.
            return detectedChanges;
        }

        /// <summary>
        /// Copy the region assignment according to the region type
        /// </summary>
        /// <param name="regionType"></param>
        /// <param name="controlIndex"></param>
        /// <param name="programNumber"></param>
        /// <param name="environmentType"></param>
        public override void CopyRegionAssignmentToChip(eRegionType regionType, int controlIndex, int programNumber, eENVIRONMENT_TYPE environmentType)
        {
            int modeNumber;

            // The direction is always EepromSimul into Eeprom, the same pair of entries that
            // CheckChangesRegionAssignment compares. A null entry is copied as it is.
            switch (regionType)
            {
                case eRegionType.FIXED:
                    (_fusionChip.Eeprom as LogicalEepromLayout).Fixed.ControlVector[controlIndex - 1] = (_fusionChip.EepromSimul as LogicalEepromLayout).Fixed.ControlVector[controlIndex - 1];
                    break;
                case eRegionType.PROG:
                    (_fusionChip.Eeprom as LogicalEepromLayout).PhysicalPrograms[programNumber - 1].ControlVector[controlIndex - 1] = (_fusionChip.EepromSimul as LogicalEepromLayout).PhysicalPrograms[programNumber - 1].ControlVector[controlIndex - 1];
                    break;
                case eRegionType.MODE:
                    // When no mode is assigned, nothing is copied, and this method never assigns
                    // one.
                    modeNumber = _fusionChip.EnvironmentModes.GetPhysicalMode(programNumber, environmentType, false);
                    if (modeNumber > 0)
                    {
                        (_fusionChip.Eeprom as LogicalEepromLayout).Modes[modeNumber - 1].ControlVector[controlIndex - 1] = (_fusionChip.EepromSimul as LogicalEepromLayout).Modes[modeNumber - 1].ControlVector[controlIndex - 1];
                    }
                    break;
                default:
                    break;
                }
        }
    }
}
