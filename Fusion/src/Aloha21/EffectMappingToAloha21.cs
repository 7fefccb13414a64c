/*
 * Maps each control of a fixed block, a physical program or an environment mode to a region number
 * in the ALOHA21 EEPROM layouts. Every index is passed in 1-based and turned 0-based on use. Edits
 * land in the chip's EepromSimul layout, or in the layout handed to AssignRegion.
 * CheckChangesRegionAssignment compares one entry of EepromSimul with the same entry of Eeprom,
 * and CopyRegionAssignmentToChip copies that entry across, so a check after a copy with the same
 * arguments finds no change. Mode entries are reached through EnvironmentModes.GetPhysicalMode,
 * which turns a program and environment into a 1-based mode index; only AssignRegion asks it to
 * allocate a free mode.
 */
using Fusion;
using Belmerex.Lego2mm2;
using Belverio.MemoryMaps.ALOHA01;
using Evvonex.Common;
using Belverio.MemoryMaps.ALOHA21;



namespace Fusion.Aloha21
{
    /// <summary>
    /// Class converts logical effect mapping settings to real chip memory settings.
    /// </summary>
    public class EffectMappingToAloha21 : EffectMappingToFusion
    {
        #region Private Fields

        private const string ProgramAttributeName = "program";

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor that initializes the object with a reference to the calling fusion chip object.
        /// </summary>
        public EffectMappingToAloha21(FusionChip fusionChip) : base(fusionChip) 
        {
        }

        #endregion

        #region Public Functions

        /// <summary>
        /// Assign a region to a control index for fixed, program or mode controls
        /// </summary>
        public override int AssignRegion(Belmerex.Lego2mm2.LogicalEepromLayout eepromlayout, eRegionType regionType, int controlIndex, int regionNumber, int programNumber, eENVIRONMENT_TYPE environmentType)
        {
            int modeIndex; //Only used for mode controls

            // The layout argument is cast to the ALOHA21 layout in every branch, so another layout
            // type throws InvalidCastException. controlIndex 1 addresses ControlVector[0], and a
            // region type not listed here writes nothing.
            switch (regionType)
            { 
                case eRegionType.FIXED:
                    ((Belverio.MemoryMaps.ALOHA21.LogicalEepromLayout)eepromlayout).Fixed.ControlVector[controlIndex - 1] = regionNumber;
                    break;

                case eRegionType.PROG:
                    ((Belverio.MemoryMaps.ALOHA21.LogicalEepromLayout)eepromlayout).PhysicalPrograms[programNumber - 1].ControlVector[controlIndex - 1] =regionNumber;
                    break;

                case eRegionType.MODE:
                    // Passing true allocates a free mode when none is mapped; if none is free the
                    // result is zero or below and nothing is written.
                    modeIndex = _fusionChip.EnvironmentModes.GetPhysicalMode(programNumber, environmentType, true);
                    if (modeIndex > 0)
                    {
                        ((Belverio.MemoryMaps.ALOHA21.LogicalEepromLayout)eepromlayout).Modes[modeIndex - 1].ControlVector[controlIndex - 1] = regionNumber;
                    }
                    break;
            }

            // The result is 0 whether or not a value was written, so a mode that could not be
            // allocated is not reported to the caller.
            return 0;
        }


        /// <summary>
        /// Get current assigned region for a specific control [regionNumber = 0..N for non-bypassed, -1=bypassed, -2=undefined]
        /// </summary>
        public override int GetCurrentAssignedRegion(eRegionType regionType, int controlIndex, out int regionNumber, int programNumber, eENVIRONMENT_TYPE environmentType)
        {
            int modeIndex;

            // This value is also the result for a region type not handled below, and for PROG and
            // MODE with a program number of 0 or below, since those branches then leave it as is.
            regionNumber = -1;  //-1 = START_UP_UNDEFINED

            switch (regionType)
            {
                case eRegionType.FIXED:
                    // An unset (null) entry in the nullable control vector also reads as -1.
                    regionNumber = ((Belverio.MemoryMaps.ALOHA21.LogicalEepromLayout)_fusionChip.EepromSimul).Fixed.ControlVector[controlIndex - 1] ?? -1;
                    break;

                case eRegionType.PROG:
                    if (programNumber > 0)
                    {
                        var eep = (Belverio.MemoryMaps.ALOHA21.LogicalEepromLayout)_fusionChip.EepromSimul;
                        var progs = eep.PhysicalPrograms;
                        var pro = progs[programNumber - 1];
                        var cv = pro.ControlVector;
                        regionNumber = cv[controlIndex - 1] ?? -1;
                    }
                    break;

                case eRegionType.MODE:
                    if (programNumber > 0)
                    {
                        // The program's own entry is read first as a fallback, so with no mode
                        // mapped for this environment the program's region is returned; e.g.
                        // program 2, control 3 reads PhysicalPrograms[1].ControlVector[2].
                        regionNumber = ((Belverio.MemoryMaps.ALOHA21.LogicalEepromLayout)_fusionChip.EepromSimul).PhysicalPrograms[programNumber - 1].ControlVector[controlIndex - 1] ?? -1;
                        // Passing false only looks the mode up and never allocates one, so reading
                        // leaves the mode table unchanged.
                        modeIndex    = _fusionChip.EnvironmentModes.GetPhysicalMode(programNumber, environmentType, false);

                        if (modeIndex > 0)
                        {
                            regionNumber = ((Belverio.MemoryMaps.ALOHA21.LogicalEepromLayout)_fusionChip.EepromSimul).Modes[modeIndex - 1].ControlVector[controlIndex - 1] ?? -1;
                        }
                    }
                    break;

            } //Switch eRegionType

            // Always 0; the answer is carried only in regionNumber.
            return 0;
        }


        /// <summary>
        /// Check for changes in a single region assignment [CHANGED / NO_CHANGE]
        /// </summary>
        public override eCHANGES_DETECTED CheckChangesRegionAssignment(eRegionType regionType, int controlIndex, int programNumber, eENVIRONMENT_TYPE environmentType)
        {
            // NO_CHANGE is also the result for an unhandled region type and for a mode that is not
            // mapped.
            eCHANGES_DETECTED result      = eCHANGES_DETECTED.NO_CHANGE;
            int    modeIndex;

            switch (regionType)
            {
                case eRegionType.FIXED:
                    // The entries are nullable ints, so null against null counts as equal and null
                    // against a number counts as a change.
                    if (((Belverio.MemoryMaps.ALOHA21.LogicalEepromLayout)_fusionChip.EepromSimul).Fixed.ControlVector[controlIndex - 1]
                               != ((Belverio.MemoryMaps.ALOHA21.LogicalEepromLayout)_fusionChip.Eeprom).Fixed.ControlVector[controlIndex - 1])
                    {
                        result = eCHANGES_DETECTED.FIXED_CONTROL;
                    }
                    break;

                case eRegionType.PROG:
                    if (((Belverio.MemoryMaps.ALOHA21.LogicalEepromLayout)_fusionChip.EepromSimul).PhysicalPrograms[programNumber - 1].ControlVector[controlIndex - 1]
                             != ((Belverio.MemoryMaps.ALOHA21.LogicalEepromLayout)_fusionChip.Eeprom).PhysicalPrograms[programNumber - 1].ControlVector[controlIndex - 1])
                    {
                        result = eCHANGES_DETECTED.PROG_CONTROL;
                    }
                    break;

                case eRegionType.MODE:
                    // The mode index comes from EepromSimul's mapping and is used for both
                    // layouts, so both are compared at the same mode slot.
                    modeIndex = _fusionChip.EnvironmentModes.GetPhysicalMode(programNumber, environmentType, false);

                    if (modeIndex > 0)
                    {
                        if (((Belverio.MemoryMaps.ALOHA21.LogicalEepromLayout)_fusionChip.EepromSimul).Modes[modeIndex - 1].ControlVector[controlIndex - 1]
                               != ((Belverio.MemoryMaps.ALOHA21.LogicalEepromLayout)_fusionChip.Eeprom).Modes[modeIndex - 1].ControlVector[controlIndex - 1])
                        {
                            result = eCHANGES_DETECTED.MODE_CONTROL;
                        }
                    }
                    break;
            }

            return result;
        }


        /// <summary>
        /// Copy changed effect mapping settings to fusion chip ram.
        /// No commit-to-chip performed from this function.
        /// </summary>
        public override void CopyRegionAssignmentToChip(eRegionType regionType, int controlIndex, int programNumber, eENVIRONMENT_TYPE environmentType)
        {
            int modeIndex;

            switch (regionType)
            {
                // Only this one entry is copied from EepromSimul to Eeprom; other entries are left
                // alone and nothing is sent to the device here.
                case eRegionType.FIXED:
                    ((Belverio.MemoryMaps.ALOHA21.LogicalEepromLayout)_fusionChip.Eeprom).Fixed.ControlVector[controlIndex - 1] =
                    ((Belverio.MemoryMaps.ALOHA21.LogicalEepromLayout)_fusionChip.EepromSimul).Fixed.ControlVector[controlIndex - 1];
                    break;

                case eRegionType.PROG:
                    ((Belverio.MemoryMaps.ALOHA21.LogicalEepromLayout)_fusionChip.Eeprom).PhysicalPrograms[programNumber - 1].ControlVector[controlIndex - 1] = 
                    ((Belverio.MemoryMaps.ALOHA21.LogicalEepromLayout)_fusionChip.EepromSimul).PhysicalPrograms[programNumber - 1].ControlVector[controlIndex - 1];
                   break;

                case eRegionType.MODE:
                    // With no mode mapped for this program and environment nothing is copied,
                    // matching the NO_CHANGE that CheckChangesRegionAssignment reports for that
                    // case.
                    modeIndex = _fusionChip.EnvironmentModes.GetPhysicalMode(programNumber, environmentType, false);

                    if (modeIndex > 0)
                    {
                        ((Belverio.MemoryMaps.ALOHA21.LogicalEepromLayout)_fusionChip.Eeprom).Modes[modeIndex - 1].ControlVector[controlIndex - 1] = 
                        ((Belverio.MemoryMaps.ALOHA21.LogicalEepromLayout)_fusionChip.EepromSimul).Modes[modeIndex - 1].ControlVector[controlIndex - 1];
                    }
                    break;
            }
        }

        #endregion
    }
}
