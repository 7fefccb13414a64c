/*
 * Stores and compares per-control region numbers in the Aloha01 EEPROM layout. Each control index
 * owns a nullable slot in one ControlVector, which belongs to the fixed block, to a physical
 * program or to a physical mode. AssignRegion writes into a layout passed in,
 * GetCurrentAssignedRegion reads from the chip's EepromSimul, CheckChangesRegionAssignment
 * compares EepromSimul against Eeprom, and CopyRegionAssignmentToChip copies EepromSimul into
 * Eeprom. Control, program and mode numbers are all 1-based and are lowered by one before
 * indexing. MODE requests first ask the chip's EnvironmentModes for a physical mode and skip the
 * slot when it returns 0 or less.
 */
using Fusion;
using Aloha01Maps = Belverio.MemoryMaps.ALOHA01;
using Belmerex.Lego2mm2;
using Evvonex.Common;

namespace Fusion.Aloha01
{
    /// <summary>
    /// Summary description for EffectMappingToAloha01.
    /// </summary>
    public class EffectMappingToAloha01 : EffectMappingToFusion
    {
        #region Private member variable
        const string ProgramAttributeName = "program";
        #endregion

        #region Constructor
        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="fusionChip">fusionchip instance</param>
        public EffectMappingToAloha01(FusionChip fusionChip)
            :
            base(fusionChip)
        {
        }
        #endregion

        #region Overriden methods
        /// <summary>
        /// Override of the method AssignRegion
        /// </summary>
        public override int AssignRegion(LogicalEepromLayout eepromlayout, eRegionType regionType, int controlIndex, int regionNumber, int programNumber, eENVIRONMENT_TYPE environmentType)
        {
            // Declared once outside the switch because all switch sections share a single scope;
            // only the MODE section assigns it.
            int phyMode;
            switch (regionType)
            {
                #region FIXED
                // controlIndex is 1-based in every case, so control 3 lands in ControlVector[2].
                // eepromlayout must be an Aloha01 layout, since the result of the as-cast is used
                // directly.
                case eRegionType.FIXED:
                    (eepromlayout as Aloha01Maps.LogicalEepromLayout).Fixed.ControlVector[controlIndex - 1] = regionNumber;
                    break;
                #endregion

                #region PROG
                // programNumber is 1-based and is not range-checked here, so program 1 writes
                // PhysicalPrograms[0]. The reads in GetCurrentAssignedRegion guard with
                // programNumber > 0 instead.
                case eRegionType.PROG:
                    (eepromlayout as Aloha01Maps.LogicalEepromLayout).PhysicalPrograms[programNumber - 1].ControlVector[controlIndex - 1] = regionNumber;
                    break;
                #endregion

                #region MODE
                // Mode slots are found through the physical mode that EnvironmentModes maps the
                // program and environment to, not through programNumber directly.
                case eRegionType.MODE:
                    // Passing true here differs from the reads below, which pass false; when no
                    // mode is free (0 or below) nothing is written.
                    phyMode = _fusionChip.EnvironmentModes.GetPhysicalMode(programNumber, environmentType,true);
                    if (phyMode > 0)
                    {
                        (eepromlayout as Aloha01Maps.LogicalEepromLayout).Modes[phyMode - 1].ControlVector[controlIndex - 1] = regionNumber;
                    }
                    break;
                #endregion
            }

            // Reports 0 in every case, including an unknown regionType and a MODE request where no
            // physical mode was found.
            return 0; //No error
        }

        /// <summary>
        /// Override of the method GetCurrentAssignedRegion
        /// </summary>
        public override int GetCurrentAssignedRegion(eRegionType regionType, int controlIndex, out int regionNumber, int programNumber, eENVIRONMENT_TYPE environmentType)
        {
            // Stays -1 when regionType matches no case, when programNumber is 0 or below, and
            // whenever the stored entry is null.
            regionNumber = -1;
            int phyMode;
            switch (regionType)
            {
                #region FIXED
                case eRegionType.FIXED:
                    // ControlVector entries are nullable, so an unset slot reads back as -1
                    // through the ?? fallback.
                    regionNumber = (_fusionChip.EepromSimul as Aloha01Maps.LogicalEepromLayout).Fixed.ControlVector[controlIndex - 1] ?? -1;
                    break;
                #endregion

                #region PROG
                case eRegionType.PROG:
                    if (programNumber > 0)
                    {
                        regionNumber = (_fusionChip.EepromSimul as Aloha01Maps.LogicalEepromLayout).PhysicalPrograms[programNumber - 1].ControlVector[controlIndex - 1] ?? -1;
                    }
                    break;
                #endregion

                #region MODE
                case eRegionType.MODE:
                    if (programNumber > 0)
                    {
                        // The program's own slot is read first as a fallback and is then replaced
                        // by the mode slot when a physical mode exists. If program 2, control 1
                        // holds 5 but that mode's slot is null, the result becomes -1, not 5.
                        regionNumber = (_fusionChip.EepromSimul as Aloha01Maps.LogicalEepromLayout).PhysicalPrograms[programNumber - 1].ControlVector[controlIndex - 1] ?? -1;
                        phyMode = _fusionChip.EnvironmentModes.GetPhysicalMode(programNumber, environmentType,false);
                        if (phyMode > 0)
                        {
                            regionNumber = (_fusionChip.EepromSimul as Aloha01Maps.LogicalEepromLayout).Modes[phyMode - 1].ControlVector[controlIndex - 1] ?? -1;
                        }
                    }
                    break;
                #endregion

            }

            // Like AssignRegion, this always returns 0; the outcome is carried in regionNumber.
            return 0; //No error
        }

        /// <summary>
        /// Override of the method CheckChangesRegionAssignment
        /// </summary>
        public override eCHANGES_DETECTED CheckChangesRegionAssignment(eRegionType regionType, int controlIndex, int programNumber, eENVIRONMENT_TYPE environmentType)
        {
            // Only one flag is returned, chosen by regionType. NO_CHANGE stands when both values
            // match or when no physical mode exists.
            eCHANGES_DETECTED changedDetected = eCHANGES_DETECTED.NO_CHANGE;
            int phyMode;
            switch (regionType)
            {
                #region FIXED
                case eRegionType.FIXED:
                    // EepromSimul holds the edited values and Eeprom holds the copy compared
                    // against. CopyRegionAssignmentToChip makes the two equal again.
                    int? simulValue = (_fusionChip.EepromSimul as Aloha01Maps.LogicalEepromLayout).Fixed.ControlVector[controlIndex - 1];
                    int? realValue = (_fusionChip.Eeprom as Aloha01Maps.LogicalEepromLayout).Fixed.ControlVector[controlIndex - 1];
                    // Lifted nullable comparison: two nulls count as equal, while null against 4
                    // counts as a change.
                    if (simulValue != realValue)
                    {
                        changedDetected = eCHANGES_DETECTED.FIXED_CONTROL;
                    }
                    break;
                #endregion

                #region PROG
                case eRegionType.PROG:
                    // Reuses simulValue and realValue from the FIXED section, which is legal
                    // because the switch is one scope and both are assigned here before use.
                    simulValue = (_fusionChip.EepromSimul as Aloha01Maps.LogicalEepromLayout).PhysicalPrograms[programNumber - 1].ControlVector[controlIndex - 1];
                    realValue = (_fusionChip.Eeprom as Aloha01Maps.LogicalEepromLayout).PhysicalPrograms[programNumber - 1].ControlVector[controlIndex - 1];
                    if (simulValue != realValue)
                    {
                        changedDetected = eCHANGES_DETECTED.PROG_CONTROL;
                    }
                    break;
                #endregion

                #region MODE
                case eRegionType.MODE:
                    phyMode = _fusionChip.EnvironmentModes.GetPhysicalMode(programNumber, environmentType,false);
                    if (phyMode > 0)
                    {
                        simulValue = (_fusionChip.EepromSimul as Aloha01Maps.LogicalEepromLayout).Modes[phyMode - 1].ControlVector[controlIndex - 1];
                        realValue = (_fusionChip.Eeprom as Aloha01Maps.LogicalEepromLayout).Modes[phyMode - 1].ControlVector[controlIndex - 1];
                        if (simulValue != realValue)
                        {
                            changedDetected = eCHANGES_DETECTED.MODE_CONTROL;
                        }
                    }
                    break;
                #endregion
            }

            return changedDetected;
        }

        /// <summary>
        /// Override of the method CopyRegionAssignmentToChip
        /// </summary>
        public override void CopyRegionAssignmentToChip(eRegionType regionType, int controlIndex, int programNumber, eENVIRONMENT_TYPE environmentType)
        {
            int phyMode;
            switch (regionType)
            {
                // Copies the simulated slot into Eeprom as it is, null included, so a later
                // CheckChangesRegionAssignment with the same FIXED arguments returns NO_CHANGE.
                case eRegionType.FIXED:
                    (_fusionChip.Eeprom as Aloha01Maps.LogicalEepromLayout).Fixed.ControlVector[controlIndex - 1] = (_fusionChip.EepromSimul as Aloha01Maps.LogicalEepromLayout).Fixed.ControlVector[controlIndex - 1];
                    break;
                case eRegionType.PROG:
                    (_fusionChip.Eeprom as Aloha01Maps.LogicalEepromLayout).PhysicalPrograms[programNumber - 1].ControlVector[controlIndex - 1] = (_fusionChip.EepromSimul as Aloha01Maps.LogicalEepromLayout).PhysicalPrograms[programNumber - 1].ControlVector[controlIndex - 1];
                    break;
                case eRegionType.MODE:
                    // Uses the same false flag as the reads; with no physical mode, nothing is
                    // copied.
                    phyMode = _fusionChip.EnvironmentModes.GetPhysicalMode(programNumber, environmentType,false);
                    if (phyMode > 0)
                    {
                        (_fusionChip.Eeprom as Aloha01Maps.LogicalEepromLayout).Modes[phyMode - 1].ControlVector[controlIndex - 1] = (_fusionChip.EepromSimul as Aloha01Maps.LogicalEepromLayout).Modes[phyMode - 1].ControlVector[controlIndex - 1];
                    }
                    break;
            }
        }
        #endregion
    }
}
