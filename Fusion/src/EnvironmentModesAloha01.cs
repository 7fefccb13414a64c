/*
 * Reads and edits the per-program mode vectors in an Aloha01 chip's simulated EEPROM, where each
 * entry, indexed by environment type, names the physical mode used for that environment. A lookup
 * treats null, 0 and negative entries as unassigned. It can also claim a mode number that no
 * program's vector uses, found by scanning every vector. The clearing methods write 0 or -1, which
 * a lookup also sees as unassigned. Methods taking programNbr expect 1-based numbers, while
 * programIndex and pogNumber are 0-based.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evvonex.Common;

namespace Fusion
{
    public class EnvironmentModesAloha01 : EnvironmentModes
    {
        private Fusion.Aloha01.Aloha01Chip _alohaChip;

        public EnvironmentModesAloha01(FusionChip fusionChip, int nbrOfPrograms, int nbrOfEnvironment, int nbrOfModeRegion)
            : base(fusionChip, nbrOfPrograms, nbrOfEnvironment, nbrOfModeRegion)
        {
            // Throws InvalidCastException unless the chip is an Aloha01Chip.
            this._alohaChip = (Aloha01.Aloha01Chip)fusionChip;
        }


        public override int GetPhysicalMode(int programNbr, eENVIRONMENT_TYPE environmentType, bool assignFreeMode)
        {
            // Stays -1 when the entry is null; a stored 0 or negative value is returned as it is
            // unless a free mode is requested.
            int retValue = -1;
            Belverio.MemoryMaps.ALOHA01.LogicalEepromLayout logicalEepromLayout =
                _alohaChip.EepromSimul as Belverio.MemoryMaps.ALOHA01.LogicalEepromLayout;
            Belmerex.Lego2mm2.ProgramModeControlVector programModeControlVector =
                logicalEepromLayout.PhysicalPrograms[programNbr - 1].ProgramModeVector;
            // The enum value is used directly as the vector index.
            int? programMode = programModeControlVector[(int)environmentType];

            if (programMode != null)
            {
                retValue = programMode.Value;
            }
            // For example, a null entry with assignFreeMode false returns -1, an entry of 3
            // returns 3, and an entry of 0 with assignFreeMode true returns whatever GetFreeMode
            // gives.
            if (retValue <= 0)
            {
                if (assignFreeMode)
                {
                    int freeMode = GetFreeMode(programNbr, environmentType);
                    // Only a positive result is stored, but the result is returned either way, so
                    // a caller can receive 0 or -1 with nothing written.
                    if (freeMode > 0)
                    {
                        programModeControlVector[(int)environmentType] = freeMode;
                    }
                    retValue = freeMode;
                }
            }
            return retValue;
        }

        /// <summary>
        /// Clears the given environment
        /// </summary>
        /// <param name="programNbr">Program number</param>
        /// <param name="environmentType">Environment</param>
        public override void ClearPhysicalMode(int programNbr, eENVIRONMENT_TYPE environmentType)
        {
            Belverio.MemoryMaps.ALOHA01.LogicalEepromLayout logicalEepromLayout =
                _alohaChip.EepromSimul as Belverio.MemoryMaps.ALOHA01.LogicalEepromLayout;
            Belmerex.Lego2mm2.ProgramModeControlVector programModeControlVector =
                logicalEepromLayout.PhysicalPrograms[programNbr - 1].ProgramModeVector;
            // 0 counts as unassigned in GetPhysicalMode, so the next lookup with assignFreeMode
            // may claim a new mode for this environment.
            programModeControlVector[(int)environmentType] = 0;
        }

        /// <summary>
        /// Searches for a program mode that is not used in any program
        /// </summary>
        /// <returns>The first free program mode, or -1 if none is free</returns>
        protected override int GetFreeMode()
        {
            Belverio.MemoryMaps.ALOHA01.LogicalEepromLayout logicalEepromLayout =
                _alohaChip.EepromSimul as Belverio.MemoryMaps.ALOHA01.LogicalEepromLayout;
            // Starts true so the outer loop is entered; each mode number resets it to false before
            // its check.
            bool usedProgramMode = true;
            int progMode;
            int retValue = -1;
            // Mode numbers start at 1; with modes 1 and 2 present somewhere and 3 unused, the scan
            // returns 3, and if every number up to _maxPhysicalModes is used, or _maxPhysicalModes
            // is below 1, it returns -1.
            for (progMode = 1; progMode <= _maxPhysicalModes && usedProgramMode != false; progMode++)
            {
                usedProgramMode = false;
                for (int prog = 0; prog < _nbrOfPrograms; prog++)
                {
                    Belmerex.Lego2mm2.ProgramModeControlVector programModeControlVector =
                        logicalEepromLayout.PhysicalPrograms[prog].ProgramModeVector;
                    for (int env = 0; env < _nbrOfEnvironment; env++)
                    {
                        int? programMode = programModeControlVector[env];
                        // A null entry never equals progMode, so unassigned slots never mark a
                        // mode as used.
                        if ((programMode == progMode) && (programMode != null))
                        {
                            // used
                            usedProgramMode = true;
                            break;
                        }
                    }
                    // One match is enough to reject this mode number, so the program loop stops as
                    // well.
                    if (usedProgramMode)
                    {
                        break;
                    }
                }
                if (!usedProgramMode)
                {
                    // free program mode found
                    retValue = progMode;
                    break;
                }
            }
            return retValue;
        }

        /// <summary>
        /// "Erases" all the program modes in the program region
        /// </summary>
        /// <param name="programIndex">Which program to clear</param>
        public override void ClearEnvironment(int programIndex)
        {
            // programIndex is 0-based here, unlike programNbr in the methods above.
            Belverio.MemoryMaps.ALOHA01.LogicalEepromLayout logicalEepromLayout =
                _alohaChip.EepromSimul as Belverio.MemoryMaps.ALOHA01.LogicalEepromLayout;
            Belmerex.Lego2mm2.ProgramModeControlVector programModeControlVector =
                logicalEepromLayout.PhysicalPrograms[programIndex].ProgramModeVector;
            for (int i = 0; i < _nbrOfEnvironment; i++)
            {
                // -1 marks each entry unassigned for GetPhysicalMode; only the first
                // _nbrOfEnvironment entries are written.
                programModeControlVector[i] = -1;
            }
        }

        /// <summary>
        /// Returns the Environment vectors from the fusionchip
        /// </summary>
        /// <param name="pogNumber"></param>
        /// <returns></returns>
        public override List<List<int?>> GetEnvironmentVectors(int pogNumber)
        {
            List<List<int?>> retList = new List<List<int?>>();
            List<int?> tmpList;

            Belverio.MemoryMaps.ALOHA01.LogicalEepromLayout logicalEepromLayout =
                _alohaChip.EepromSimul as Belverio.MemoryMaps.ALOHA01.LogicalEepromLayout;
            int programs = logicalEepromLayout.PhysicalPrograms.Count;
            // pogNumber equal to or above the count is out of range and gives an empty list.
            if ((pogNumber >= programs) || (programs == 0))
            {
                return retList;
            }
            else if (pogNumber < 0)
            {
                // A negative pogNumber selects every program: the range becomes 0 up to the
                // program count.
                pogNumber = 0;
            }
            else
            {
                // Otherwise only one program is copied; with 4 programs, pogNumber 2 gives a
                // single inner list taken from PhysicalPrograms[2].
                programs = pogNumber + 1;
            }
            for (int prog = pogNumber; prog < programs; prog++)
            {
                tmpList = new List<int?>();
                Belmerex.Lego2mm2.ProgramModeControlVector programModeControlVector =
                    logicalEepromLayout.PhysicalPrograms[prog].ProgramModeVector;
                // Copies the vector's full Length rather than _nbrOfEnvironment entries, and keeps
                // null entries as null.
                for (int env = 0; env < programModeControlVector.Length; env++)
                {
                    tmpList.Add(programModeControlVector[env]);
                }
                retList.Add(tmpList);
            }
            return retList;
        }
    }
}
