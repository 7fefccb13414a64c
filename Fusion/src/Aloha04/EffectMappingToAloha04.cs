/*
 * Reads, writes, compares and copies the region number that each control index holds in the
 * ALOHA04 EEPROM layout, for three region kinds: fixed, per program and per mode. Reads and
 * assignments go through the simulated image _fusionChip.EepromSimul (AssignRegion writes to the
 * layout it is given), and _fusionChip.Eeprom holds the chip-side image.
 * CheckChangesRegionAssignment compares one entry between the two images, and
 * CopyRegionAssignmentToChip copies that entry from the simulated image into Eeprom. The mode
 * cases first resolve the physical mode through EnvironmentModes.GetPhysicalMode, and only
 * AssignRegion lets that call bind a free mode.
 */
using System;
using Evvonex.DataAccessLayer;
using ZALRENO.MemoryMaps.Wind02;
using Belmerex.Lego2mm2; 

namespace Fusion.Aloha04
{
    public class EffectMappingToAloha04 : EffectMappingToFusion
    {
        private const string ProgramAttributeName = "program";

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="fusionChip"> The fusion chip.</param>
        public EffectMappingToAloha04(FusionChip fusionChip)
            : base(fusionChip)
        {
        }

        /// <summary>
        /// Assigns region control to region.
        /// </summary>
        /// <param name="eepromlayout">The eeprom layout.</param>
        /// <param name="regionType">Type of the region.</param>
        /// <param name="controlIndex">Index of the control.</param>
        /// <param name="regionNumber">The region number.</param>
        /// <param name="programNumber">The program number.</param>
        /// <param name="environmentType">Type of the environment.</param>
        public override int AssignRegion(Belmerex.Lego2mm2.LogicalEepromLayout eepromlayout, eRegionType regionType, int controlIndex,
                                         int regionNumber, int programNumber, eENVIRONMENT_TYPE environmentType)
        {
            int foundPhysicalMode;

            // controlIndex, programNumber and physical modes are 1-based, so each is reduced by
            // one before indexing; for example, controlIndex 3 of program 2 writes
            // PhysicalPrograms[1].ControlVector[2].
            switch (regionType)
            {
                // FIXED uses only controlIndex, and programNumber and environmentType are ignored.
                case eRegionType.FIXED :
                    (eepromlayout as Belverio.MemoryMaps.ALOHA04.LogicalEepromLayout).Fixed.ControlVector[controlIndex - 1] = regionNumber;
                    break;

                case eRegionType.PROG :
                    (eepromlayout as Belverio.MemoryMaps.ALOHA04.LogicalEepromLayout).PhysicalPrograms[programNumber - 1].ControlVector[controlIndex - 1] = regionNumber;                          
                    break;

                case eRegionType.MODE :
                    // Passing true makes GetPhysicalMode bind a free mode to this program and
                    // environment when none is bound. If no mode is free it returns -1, and
                    // nothing is written.
                    foundPhysicalMode = _fusionChip.EnvironmentModes.GetPhysicalMode(programNumber, environmentType, true);
                    if (foundPhysicalMode > 0)
                    {
                        (eepromlayout as Belverio.MemoryMaps.ALOHA04.LogicalEepromLayout).Modes[foundPhysicalMode - 1].ControlVector[controlIndex - 1] = regionNumber;
                    }
                    break;
            }

            // The result is 0 whatever happens, including when MODE finds no mode and writes
            // nothing.
            return 0;
        }

        /// <summary>
        /// Gets the current assigned region.
        /// </summary>
        /// <param name="regionType">Type of the region.</param>
        /// <param name="controlIndex">Index of the control.</param>
        /// <param name="regionNumber">The region number.</param>
        /// <param name="programNumber">The program number.</param>
        /// <param name="environmentType">Type of the environment.</param>
        public override int GetCurrentAssignedRegion(eRegionType regionType, int controlIndex, out int regionNumber, int programNumber, eENVIRONMENT_TYPE environmentType)
        {
            // regionNumber stays -1 for an unhandled regionType, and for PROG or MODE when
            // programNumber is not positive. The return value is always 0, so callers must test
            // regionNumber itself.
            regionNumber = -1;
            int foundPhysicalMode;
            Belverio.MemoryMaps.ALOHA04.LogicalEepromLayout eepromlayout;
            Belverio.MemoryMaps.ALOHA04.PhysicalPrograms DfpPhysicalPrograms;
            Belverio.MemoryMaps.ALOHA04.Program DfpPhysicalProgram;
            ControlVector physicalProgramControlVector;

            switch (regionType)
            {
                case eRegionType.FIXED:
                    // Control vector entries are nullable, and an unset (null) entry is reported
                    // as -1.
                    regionNumber = (_fusionChip.EepromSimul as Belverio.MemoryMaps.ALOHA04.LogicalEepromLayout).Fixed.ControlVector[controlIndex - 1] ?? -1;
                    break;

                case eRegionType.PROG:
                    // A programNumber of 0 or less would index PhysicalPrograms[-1], so it is
                    // skipped here and -1 is returned. FIXED needs no program and has no such
                    // guard.
                    if (programNumber > 0)
                    {
                        // Get the control vector for this program.
                        eepromlayout = _fusionChip.EepromSimul as Belverio.MemoryMaps.ALOHA04.LogicalEepromLayout;
                        DfpPhysicalPrograms = (Belverio.MemoryMaps.ALOHA04.PhysicalPrograms)eepromlayout.PhysicalPrograms;
                        DfpPhysicalProgram = (Belverio.MemoryMaps.ALOHA04.Program)DfpPhysicalPrograms[programNumber - 1];
                        physicalProgramControlVector = DfpPhysicalProgram.ControlVector;

                        // Get the region associated with this given region type (fixed, program, mode)
                        regionNumber = physicalProgramControlVector[controlIndex - 1] ?? -1;
                    }
                    break;

                case eRegionType.MODE:
                    // MODE reads in two steps. The program's own control vector gives the default,
                    // and a bound mode replaces it. For example, with program 2 and control 3,
                    // PhysicalPrograms[1].ControlVector[2] is read first, and if the program's
                    // mode entry is 4, Modes[3].ControlVector[2] is used instead.
                    if (programNumber > 0)
                    {
                        //First store the default
                        regionNumber = (_fusionChip.EepromSimul as Belverio.MemoryMaps.ALOHA04.LogicalEepromLayout).PhysicalPrograms[programNumber - 1].ControlVector[controlIndex - 1] ?? -1;
                        // Then search for modes
                        foundPhysicalMode = _fusionChip.EnvironmentModes.GetPhysicalMode(programNumber, environmentType, false);
                        // Passing false never binds a mode during a read. The stored entry is 0
                        // after ClearPhysicalMode and -1 when it is null, and neither passes the >
                        // 0 test.
                        if (foundPhysicalMode > 0)
                        {
                            // Once a mode is bound it wins even when its entry is null, which
                            // gives -1 rather than the program default.
                            regionNumber = (_fusionChip.EepromSimul as Belverio.MemoryMaps.ALOHA04.LogicalEepromLayout).Modes[foundPhysicalMode - 1].ControlVector[controlIndex - 1] ?? -1;
                        }
                        
                    }
                    break;
            }
            
            return 0;
        }

        /// <summary>
        /// Checks for changes region assignment.
        /// </summary>
        /// <param name="regionType">Type of the region.</param>
        /// <param name="controlIndex">Index of the control.</param>
        /// <param name="programNumber">The program number.</param>
        /// <param name="environmentType">Type of the environment.</param>
        public override eCHANGES_DETECTED CheckChangesRegionAssignment(eRegionType regionType, int controlIndex, int programNumber, eENVIRONMENT_TYPE environmentType)
        {
            // NO_CHANGE is also the result for an unhandled regionType and for an unbound mode.
            eCHANGES_DETECTED foundChange = eCHANGES_DETECTED.NO_CHANGE;
            int foundPhysicalMode;

            switch (regionType)
            {
                case eRegionType.FIXED:
                    // The two nullable entries are compared with !=. Two nulls count as equal,
                    // while null against any number counts as a change.
                    if (((Belverio.MemoryMaps.ALOHA04.LogicalEepromLayout)_fusionChip.EepromSimul).Fixed.ControlVector[controlIndex - 1] !=
                        ((Belverio.MemoryMaps.ALOHA04.LogicalEepromLayout)_fusionChip.Eeprom).Fixed.ControlVector[controlIndex - 1])
                    {
                        foundChange = eCHANGES_DETECTED.FIXED_CONTROL;
                    }
                    break;

                case eRegionType.PROG:
                    // Unlike GetCurrentAssignedRegion there is no programNumber > 0 guard here, so
                    // the caller must pass a valid 1-based program.
                    if (((Belverio.MemoryMaps.ALOHA04.LogicalEepromLayout)_fusionChip.EepromSimul).PhysicalPrograms[programNumber - 1].ControlVector[controlIndex - 1] !=
                         ((Belverio.MemoryMaps.ALOHA04.LogicalEepromLayout)_fusionChip.Eeprom).PhysicalPrograms[programNumber - 1].ControlVector[controlIndex - 1])
                    {
                        foundChange = eCHANGES_DETECTED.PROG_CONTROL;
                    }
                    break;

                case eRegionType.MODE:
                    // With false, a program and environment that have no mode are reported as
                    // unchanged instead of being bound.
                    foundPhysicalMode = _fusionChip.EnvironmentModes.GetPhysicalMode(programNumber, environmentType, false);
                    if (foundPhysicalMode > 0)
                    {
                        if (((Belverio.MemoryMaps.ALOHA04.LogicalEepromLayout)_fusionChip.EepromSimul).Modes[foundPhysicalMode - 1].ControlVector[controlIndex - 1] !=
                            ((Belverio.MemoryMaps.ALOHA04.LogicalEepromLayout)_fusionChip.Eeprom).Modes[foundPhysicalMode - 1].ControlVector[controlIndex - 1])
                        {
                            foundChange = eCHANGES_DETECTED.MODE_CONTROL;
                        }
                    }
                    break;
            }
            return foundChange;
        }

        /// <summary>
        /// Copies the region assignment to chip.
        /// </summary>
        /// <param name="regionType">Type of the region.</param>
        /// <param name="controlIndex">Index of the control.</param>
        /// <param name="programNumber">The program number.</param>
        /// <param name="environmentType">Type of the environment.</param>
        public override void CopyRegionAssignmentToChip(eRegionType regionType, int controlIndex, int programNumber, eENVIRONMENT_TYPE environmentType)
        {
            int foundPhysicalMode;
            // Each case copies one entry from EepromSimul into Eeprom. As long as the mode binding
            // is unchanged, CheckChangesRegionAssignment with the same arguments then reports
            // NO_CHANGE.
            switch (regionType)
            {
                case eRegionType.FIXED:
                    ((Belverio.MemoryMaps.ALOHA04.LogicalEepromLayout)_fusionChip.Eeprom).Fixed.ControlVector[controlIndex - 1] = ((Belverio.MemoryMaps.ALOHA04.LogicalEepromLayout)_fusionChip.EepromSimul).Fixed.ControlVector[controlIndex - 1];
                    break;

                case eRegionType.PROG:
                    ((Belverio.MemoryMaps.ALOHA04.LogicalEepromLayout)_fusionChip.Eeprom).PhysicalPrograms[programNumber - 1].ControlVector[controlIndex - 1] = ((Belverio.MemoryMaps.ALOHA04.LogicalEepromLayout)_fusionChip.EepromSimul).PhysicalPrograms[programNumber - 1].ControlVector[controlIndex - 1];                    
                    break;

                case eRegionType.MODE:                   
                    foundPhysicalMode = _fusionChip.EnvironmentModes.GetPhysicalMode(programNumber, environmentType, false);
                    // If no mode is bound, nothing is copied and Eeprom keeps its old value.
                    if (foundPhysicalMode > 0)
                    {
                        ((Belverio.MemoryMaps.ALOHA04.LogicalEepromLayout)_fusionChip.Eeprom).Modes[foundPhysicalMode - 1].ControlVector[controlIndex - 1] = ((Belverio.MemoryMaps.ALOHA04.LogicalEepromLayout)_fusionChip.EepromSimul).Modes[foundPhysicalMode - 1].ControlVector[controlIndex - 1];
                    }
                    break;
            }
        }
    }
}
