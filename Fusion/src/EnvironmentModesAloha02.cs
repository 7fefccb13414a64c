/*
 * Keeps each Aloha02 physical program's mode vector in the simulated EEPROM image. Entry i holds
 * the physical mode number for environment type i, and a null or non-positive entry means none.
 * Lookups can claim a slot computed by the base class from program and environment. Clearing
 * writes 0 for one environment or -1 for all of a program's environments. A separate scan finds
 * the lowest mode number no program uses, and the vectors can be listed as copies.
 */
using System.Collections.Generic;

namespace Fusion
{
    public class EnvironmentModesAloha02 : EnvironmentModes
    {
        Aloha02.Aloha02Chip _alohaChip;

        public EnvironmentModesAloha02(FusionChip fusionChip, int nbrOfPrograms, int nbrOfEnvironment, int nbrOfModeRegion)
            : base(fusionChip, nbrOfPrograms, nbrOfEnvironment, nbrOfModeRegion)
        {
            _alohaChip = (Aloha02.Aloha02Chip)fusionChip;
        }

        /// <param name="assignFreeMode">Wether to create a new or return 0 if there is no mode in pog and environment type</param>
        public override int GetPhysicalMode(int programNbr, eENVIRONMENT_TYPE environmentType, bool assignFreeMode)
        {
            // programNbr is 1-based and the environment type's value is the vector index. A stored
            // positive number is returned as is; otherwise, without assignFreeMode, the result is
            // the stored 0 or negative value, or -1 for null.
            Belmerex.Lego2mm2.ProgramModeControlVector modeVector = (this._fusionChip.EepromSimul as Belverio.MemoryMaps.ALOHA02.LogicalEepromLayout).PhysicalPrograms[programNbr-1].ProgramModeVector;
            int? mode = modeVector[(int)environmentType];
            int modeNumber=-1;

            if (mode.HasValue)
                modeNumber = mode.Value;

            if (modeNumber <= 0)
            {
                if (assignFreeMode)
                {
                    // The claimed slot comes from the base formula, not from the scan in
                    // GetFreeMode(), and it is stored only when positive. The -1 given for program
                    // 5 and up is returned but not written.
                    int freeMode = GetFreeMode(programNbr, environmentType);
                    if (freeMode > 0)
                    {
                        modeVector[(int)environmentType] = freeMode;
                    }
                    modeNumber = freeMode;
                }
            }
            return modeNumber;
        }

        /// <summary>
        /// Takes a 1-based program number, unlike ClearEnvironment, and writes 0, which
        /// GetPhysicalMode treats as unassigned.
        /// </summary>
        public override void ClearPhysicalMode(int programNbr, eENVIRONMENT_TYPE environmentType)
        {
            (this._fusionChip.EepromSimul as Belverio.MemoryMaps.ALOHA02.LogicalEepromLayout).PhysicalPrograms[programNbr-1].ProgramModeVector[(int)environmentType] = 0;
        }

        /// <summary>
        /// Tries mode numbers from 1 to _maxPhysicalModes and returns the first one absent from
        /// every program's environment entries, or -1 when all are used. Example: if the vectors
        /// hold 1, 2 and 4, the result is 3.
        /// </summary>
        protected override int GetFreeMode()
        {
            bool found = true;
            int mode = -1;

            for (int modeIdx = 1; ((modeIdx <= _maxPhysicalModes) && (found != false)); modeIdx++)
            {
                found = false;
                for (int progIdx = 0; progIdx < this._nbrOfPrograms; progIdx++)
                {
                    Belmerex.Lego2mm2.ProgramModeControlVector modesInProg =
                        (this._fusionChip.EepromSimul as Belverio.MemoryMaps.ALOHA02.LogicalEepromLayout).PhysicalPrograms[progIdx].ProgramModeVector;

                    for (int envIdx = 0; envIdx < this._nbrOfEnvironment; envIdx++)
                    {
                        if (modesInProg[envIdx] == modeIdx)
                        {
                            found = true;
                            break;
                        }
                    }
                    if (found == true) break;
                }
                if (found == false)
                {
                    mode = modeIdx;
                    break;
                }
            }
            return mode;
        }

        /// <summary>
        /// Takes a 0-based program index and writes -1 to the first _nbrOfEnvironment entries.
        /// </summary>
        public override void ClearEnvironment(int programIndex)
        {
            Belmerex.Lego2mm2.ProgramModeControlVector modesInProg =(this._fusionChip.EepromSimul as Belverio.MemoryMaps.ALOHA02.LogicalEepromLayout).PhysicalPrograms[programIndex].ProgramModeVector;

            for (int envIdx = 0; envIdx < this._nbrOfEnvironment; envIdx++)
            {
                modesInProg[envIdx] = -1;
            }
        }

        /// <summary>
        /// A negative pogNumber returns the vectors of all programs. Otherwise it returns only the
        /// program at that 0-based index. pogNumber at or past Count returns an empty list.
        /// </summary>
        public override List<List<int?>> GetEnvironmentVectors(int pogNumber)
        {
            List<int?> eVector;
            List<List<int?>> Vector = new List<List<int?>>();

            int nbrOfPogs = (this._fusionChip.EepromSimul as Belverio.MemoryMaps.ALOHA02.LogicalEepromLayout).PhysicalPrograms.Count;

            if (pogNumber >= nbrOfPogs || nbrOfPogs == 0)
                return Vector;

            if (pogNumber < 0)
            {
                pogNumber = 0;
            }
            else
                nbrOfPogs = pogNumber + 1;

            for (int i = pogNumber; i < nbrOfPogs; i++)
            {
                eVector = new List<int?>();

                Belmerex.Lego2mm2.ProgramModeControlVector modesInProg = (this._fusionChip.EepromSimul as Belverio.MemoryMaps.ALOHA02.LogicalEepromLayout).PhysicalPrograms[i].ProgramModeVector;
                // Each entry is copied into a new list, nulls included, over the vector's full
                // Length rather than _nbrOfEnvironment; changing the returned lists does not touch
                // the layout.
                for (int j = 0; j < modesInProg.Length; j++)
                {
                    eVector.Add(modesInProg[j]); 
                }
                Vector.Add(eVector);
            }

            return Vector;
        }

    }
}
