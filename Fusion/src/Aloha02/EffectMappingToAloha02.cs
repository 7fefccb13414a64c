/*
 * Routes a control's region number for the Aloha02 chip to one of three places in a logical EEPROM
 * layout: the fixed section, a physical program, or the physical mode that a program and
 * environment map to. AssignRegion writes into a layout the caller passes in. The other methods
 * work on stored images: they read the simulated image, compare it with the chip image to spot
 * changes, or copy single entries from the simulated image into the chip image. Mode cases get the
 * mode number from the chip's EnvironmentModes. Only AssignRegion lets that lookup claim a new
 * mode; the others pass false and skip the entry when no mode is mapped. Control and program
 * numbers are 1-based.
 */
using Belmerex.Lego2mm2;

namespace Fusion.Aloha02
{
    public class EffectMappingToAloha02 : EffectMappingToFusion
    {
        const string ProgramAttributeName="program";

 
        public EffectMappingToAloha02(FusionChip fusionChip)
            :base (fusionChip)
        {
        }

        /// <summary>
        /// Stores regionNumber in the control vector chosen by regionType, so control 1 of program
        /// 2 lands at PhysicalPrograms[1].ControlVector[0]. The layout must be the Aloha02 type,
        /// because the as-cast gives null for any other type and the member access then throws
        /// NullReferenceException. A region type not listed in the switch writes nothing.
        /// </summary>
        public override int AssignRegion(Belmerex.Lego2mm2.LogicalEepromLayout eepromlayout, eRegionType regionType, int controlIndex, int regionNumber, int programNumber, eENVIRONMENT_TYPE environmentType)
        {
            int modeNbr = 0;
            switch (regionType)
            {
                case eRegionType.FIXED:
                    (eepromlayout as Belverio.MemoryMaps.ALOHA02.LogicalEepromLayout).Fixed.ControlVector[controlIndex - 1] = regionNumber;
                    break;

                case eRegionType.PROG:
                    (eepromlayout as Belverio.MemoryMaps.ALOHA02.LogicalEepromLayout).PhysicalPrograms[programNumber - 1].ControlVector[controlIndex - 1] = regionNumber;
                    break;

                case eRegionType.MODE:
                    // Passing true lets a free physical mode be claimed, which writes into the
                    // program's mode vector in EepromSimul. If no mode is free the result is -1,
                    // and nothing is written.
                    modeNbr = _fusionChip.EnvironmentModes.GetPhysicalMode(programNumber, environmentType, true);
                    if (modeNbr > 0)
                    {
                        (eepromlayout as Belverio.MemoryMaps.ALOHA02.LogicalEepromLayout).Modes[modeNbr-1].ControlVector[controlIndex - 1] = regionNumber;
                    }
                    break;

            }
            // The result is 0 on every path, including when no mode could be claimed, so callers
            // cannot tell from it whether anything was written.
            return 0;
        }

        /// <summary>
        /// Reports the region a control currently uses in the simulated EEPROM. regionNumber stays
        /// -1 for an unlisted region type, for a program number of 0 or less, or for an empty
        /// (null) vector entry, and the return value is always 0.
        /// </summary>
        public override int GetCurrentAssignedRegion(eRegionType regionType, int controlIndex, out int regionNumber, int programNumber, eENVIRONMENT_TYPE environmentType)
        {
            int modeNbr=0;
            regionNumber = -1;

            switch (regionType)
            {
                case eRegionType.FIXED:
                    regionNumber = (_fusionChip.EepromSimul as Belverio.MemoryMaps.ALOHA02.LogicalEepromLayout).Fixed.ControlVector[controlIndex - 1] ?? -1;
                    break;

                case eRegionType.PROG:
                    // A program number of 0 or less leaves regionNumber at -1 instead of indexing
                    // at -1.
                    if (programNumber > 0)
                        regionNumber = (_fusionChip.EepromSimul as Belverio.MemoryMaps.ALOHA02.LogicalEepromLayout).PhysicalPrograms[programNumber - 1].ControlVector[controlIndex - 1] ?? -1;
                    break;

                case eRegionType.MODE:
                    if (programNumber > 0)
                    {
                        // The program's own entry is read first as a fallback. It is replaced only
                        // when GetPhysicalMode, called without claiming, finds a mapped mode, and
                        // a null mode entry then turns the result into -1. Example: program 2 with
                        // no mode for this environment returns
                        // PhysicalPrograms[1].ControlVector[controlIndex-1].
                        regionNumber = (_fusionChip.EepromSimul as Belverio.MemoryMaps.ALOHA02.LogicalEepromLayout).PhysicalPrograms[programNumber - 1].ControlVector[controlIndex - 1] ?? -1;
                        modeNbr = _fusionChip.EnvironmentModes.GetPhysicalMode(programNumber, environmentType, false);
                        if (modeNbr > 0)
                        {
                            regionNumber = (_fusionChip.EepromSimul as Belverio.MemoryMaps.ALOHA02.LogicalEepromLayout).Modes[modeNbr - 1].ControlVector[controlIndex - 1] ?? -1;
                        }
                    }
                    break;

            }
            return 0;
        }

        /// <summary>
        /// Compares one control vector entry between the simulated image and the chip image and
        /// reports which section differs, so a call returns at most one flag. The entries are
        /// nullable: two nulls count as equal, and a null against a number counts as a change.
        /// </summary>
        public override eCHANGES_DETECTED CheckChangesRegionAssignment(eRegionType regionType, int controlIndex, int programNumber, eENVIRONMENT_TYPE environmentType)
        {
            eCHANGES_DETECTED Result = eCHANGES_DETECTED.NO_CHANGE;
            int modeNbr = 0;

            switch (regionType)
            {
                case eRegionType.FIXED:
                    if ((_fusionChip.EepromSimul as Belverio.MemoryMaps.ALOHA02.LogicalEepromLayout).Fixed.ControlVector[controlIndex - 1] !=
                        (_fusionChip.Eeprom as Belverio.MemoryMaps.ALOHA02.LogicalEepromLayout).Fixed.ControlVector[controlIndex - 1])
                    {
                        Result = eCHANGES_DETECTED.FIXED_CONTROL;
                    }
                    break;

                case eRegionType.PROG:
                    if ((_fusionChip.EepromSimul as Belverio.MemoryMaps.ALOHA02.LogicalEepromLayout).PhysicalPrograms[programNumber - 1].ControlVector[controlIndex - 1] !=
                        (_fusionChip.Eeprom as Belverio.MemoryMaps.ALOHA02.LogicalEepromLayout).PhysicalPrograms[programNumber - 1].ControlVector[controlIndex - 1])
                    {
                        Result = eCHANGES_DETECTED.PROG_CONTROL;
                    }
                    break;

                case eRegionType.MODE:
                    // No mode is claimed here, so a program and environment with no mapped mode
                    // give NO_CHANGE.
                    modeNbr = _fusionChip.EnvironmentModes.GetPhysicalMode(programNumber, environmentType, false);
                    if (modeNbr > 0)
                    {
                        if ((_fusionChip.EepromSimul as Belverio.MemoryMaps.ALOHA02.LogicalEepromLayout).Modes[modeNbr - 1].ControlVector[controlIndex - 1] !=
                            (_fusionChip.Eeprom as Belverio.MemoryMaps.ALOHA02.LogicalEepromLayout).Modes[modeNbr - 1].ControlVector[controlIndex - 1])
                        {
                            Result = eCHANGES_DETECTED.MODE_CONTROL;
                        }
                    }
                    break;
            }
            return Result;
        }

        /// <summary>
        /// Copies one entry from the simulated image into the chip image, the same pair
        /// CheckChangesRegionAssignment compares, so a copied entry then reports NO_CHANGE; only
        /// the in-memory chip image is changed here.
        /// </summary>
        public override void CopyRegionAssignmentToChip(eRegionType regionType, int controlIndex, int programNumber, eENVIRONMENT_TYPE environmentType)
        {
            int modeNbr = 0;
            switch (regionType)
            {
                case eRegionType.FIXED:
                    (_fusionChip.Eeprom as Belverio.MemoryMaps.ALOHA02.LogicalEepromLayout).Fixed.ControlVector[controlIndex - 1] =
                        (_fusionChip.EepromSimul as Belverio.MemoryMaps.ALOHA02.LogicalEepromLayout).Fixed.ControlVector[controlIndex - 1];
                    break;

                case eRegionType.PROG:
                    (_fusionChip.Eeprom as Belverio.MemoryMaps.ALOHA02.LogicalEepromLayout).PhysicalPrograms[programNumber - 1].ControlVector[controlIndex - 1] =
                        (_fusionChip.EepromSimul as Belverio.MemoryMaps.ALOHA02.LogicalEepromLayout).PhysicalPrograms[programNumber - 1].ControlVector[controlIndex - 1];
                    break;

                case eRegionType.MODE:
                    // Passing false keeps a copy from claiming a mode; when none is mapped, the
                    // chip image is left as it is.
                    modeNbr = _fusionChip.EnvironmentModes.GetPhysicalMode(programNumber, environmentType, false);
                    if (modeNbr > 0)
                    {
                        (_fusionChip.Eeprom as Belverio.MemoryMaps.ALOHA02.LogicalEepromLayout).Modes[modeNbr - 1].ControlVector[controlIndex - 1] =
                            (_fusionChip.EepromSimul as Belverio.MemoryMaps.ALOHA02.LogicalEepromLayout).Modes[modeNbr - 1].ControlVector[controlIndex - 1];
                    }
                    break;
            }

        }
    }
}
