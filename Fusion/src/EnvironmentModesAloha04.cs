using Evvonex.Common;
using Fusion.Aloha04;
using Belmerex.Lego2mm2;

namespace Fusion
{
    /// <summary> 
    /// handles the environments modes.
    /// </summary> 
    public class EnvironmentModesAloha04 : EnvironmentModes
    {
        private Aloha04Chip _alohaChip;

        /// <summary> 
        /// Constructor
        /// </summary> 
        /// <param name="fusionChip">FusionChip used.</param> 
        /// <param name="nbrOfPrograms">Number of programs.</param> 
        /// <param name="nbrOfEnvironment">Number of environments.</param> 
        /// <param name="nbrOfModeRegion">Number of modes.</param> 
        public EnvironmentModesAloha04
            (FusionChip fusionChip,
             int             nbrOfPrograms,
             int          nbrOfEnvironment,
             int          nbrOfModeRegion)
            : base(fusionChip, nbrOfPrograms, nbrOfEnvironment, nbrOfModeRegion)
        {
            // Throws InvalidCastException when the chip is not an Aloha04Chip.
            _alohaChip = (Aloha04Chip) fusionChip;
        }

        #region Methods

        /// <summary> 
        /// Gets the mode physically associated with the program and environment.
        /// </summary>
        /// <param name="programNbr">The DFP program number.</param>
        /// <param name="environmentType">The environment type.</param>
        /// <param name="assignFreeMode">If true a physical mode not already associated is assigned.</param> 
        /// <returns>The physical mode associated.</returns> 
        public override int GetPhysicalMode(int programNbr, eENVIRONMENT_TYPE environmentType, bool assignFreeMode)
        {
            ProgramModeControlVector programModeVector = (_alohaChip.EepromSimul as Belverio.MemoryMaps.ALOHA04.LogicalEepromLayout).PhysicalPrograms[programNbr - 1].ProgramModeVector;
            int returnedPhysicalMode = -1;
            // A null entry is treated as -1, so an unset slot and a negative slot both count as
            // unassociated.
            int interRetVal = programModeVector[(int)environmentType] ?? -1;

            // Only positive values are physical modes; zero, negative or null mean no mode is
            // associated with this program and environment.
            if (interRetVal > 0)
            {
                // program and environment is already associated, just return this value
                returnedPhysicalMode = interRetVal;
            }
            else
            {
                // program and environment is not associated with a physical mode yet
                returnedPhysicalMode = interRetVal;
                // A new mode is looked up only when asked for; read-only callers get the
                // unassociated value back, and the simulated EEPROM is untouched.
                if (assignFreeMode)
                {
                    // The overload taking program and environment is defined in the base class;
                    // the parameterless override below is the search over all programs.
                    int freemode = GetFreeMode(programNbr, environmentType);

                    // The slot is written only when a free mode exists, so when every mode is
                    // taken the caller gets -1 and the vector keeps its old value.
                    if (freemode > 0)
                    {
                        // and free mode found
                        programModeVector[(int)environmentType] = freemode;
                    }
                    returnedPhysicalMode = freemode;
                }
            }

            return returnedPhysicalMode;
        }

        /// <summary> 
        /// Decouple the physical mode from the program and environment.
        /// </summary> 
        /// <param name="programNbr">The DFP program number.</param> 
        /// <param name="environmentType">The environment type.</param> 
        public override void ClearPhysicalMode(int programNbr, eENVIRONMENT_TYPE environmentType)
        {
            ((Belverio.MemoryMaps.ALOHA04.LogicalEepromLayout)_alohaChip.EepromSimul).PhysicalPrograms[programNbr - 1].ProgramModeVector[(int)environmentType] = 0;
        }

        /// <summary> 
        /// Gets a free mode for the program and environment association.
        /// </summary>
        /// <returns>One of the modes that are not used yet.</returns> 
        protected override int GetFreeMode()
        {
            bool found = true;
            int modeIndex = 1;
            int returnmode = -1;
            
            // Tries mode numbers 1 to _maxPhysicalModes in order and returns the lowest one no
            // program or environment uses; returns -1 when all are in use.
            while ((modeIndex <= _maxPhysicalModes) && (found != false))
            {
                found = false;

                for (int programIndex = 0; programIndex < _nbrOfPrograms; programIndex++)
                {
                    ProgramModeControlVector programModeVector = (_alohaChip.EepromSimul as Belverio.MemoryMaps.ALOHA04.LogicalEepromLayout).PhysicalPrograms[programIndex].ProgramModeVector;
                    for (int environmentIndex = 0; environmentIndex < _nbrOfEnvironment; environmentIndex++)
                    {
                        // A null slot compares unequal to modeIndex in C#, so the extra null check
                        // never changes the result.
                        if ((programModeVector[environmentIndex] == modeIndex) && (programModeVector[environmentIndex] != null))
                        {
                            found = true;
                            break;
                        }
                    }

                    if (found)
                    {
                        break;
                    }
                }

                if (!found)
                {
                    returnmode = modeIndex;
                    break;
                }

                modeIndex++;
            }

            return returnmode;
        }

        /// <summary>
        /// Clears the environments for the program
        /// </summary>
        /// <param name="programIndex">The program index</param>
        public override void ClearEnvironment(int programIndex)
        {
            ProgramModeControlVector programModeVector = (_alohaChip.EepromSimul as Belverio.MemoryMaps.ALOHA04.LogicalEepromLayout).PhysicalPrograms[programIndex].ProgramModeVector;
            for (int environmentIndex = 0; environmentIndex < _nbrOfEnvironment; environmentIndex++)
            {
                // Cleared slots are set to -1, while ClearPhysicalMode writes 0; both count as
                // unassociated in GetPhysicalMode.
                programModeVector[environmentIndex] = -1;
            }
        }

        /// <summary>
        /// Get the environment vectors from a program
        /// </summary>
        /// <param name="pogNumber">The program of group number</param>
        /// <returns>Returns a list of lists with environment numbers</returns>
        public override System.Collections.Generic.List<System.Collections.Generic.List<int?>> GetEnvironmentVectors(int pogNumber)
        {
            System.Collections.Generic.List<int?> eList;
            System.Collections.Generic.List<System.Collections.Generic.List<int?>> environmentList = new System.Collections.Generic.List<System.Collections.Generic.List<int?>>();
            // return as empty if we will access an element that is not available
            int endIndex = (_alohaChip.EepromSimul as Belverio.MemoryMaps.ALOHA04.LogicalEepromLayout).PhysicalPrograms.Count;
            // Returns an empty list when the program number is at or past the end or there are no
            // programs.
            if (pogNumber >= endIndex || endIndex == 0)
            {
                return environmentList;
            }

            // If wild card character is detected, we must re-initialize the
            // for-loop to start with the first program
            if (pogNumber < 0)
            {
                pogNumber = 0;
            }
            else
            {
                endIndex = pogNumber + 1;
            }

            // Iterate from selected program to last system...            
            for (int programIndex = pogNumber; programIndex < endIndex; programIndex++)
            {
                // List of environment for specified program:
                eList = new System.Collections.Generic.List<int?>();

                ProgramModeControlVector programModeVector = (_alohaChip.EepromSimul as Belverio.MemoryMaps.ALOHA04.LogicalEepromLayout).PhysicalPrograms[programIndex].ProgramModeVector;
                // Every slot in the vector is returned, nulls included, not just the first
                // _nbrOfEnvironment entries.
                for (int environmentIndex = 0; environmentIndex < programModeVector.Length; environmentIndex++)
                {
                    int? result = programModeVector[environmentIndex];
                    eList.Add(result);
                }

                // .. store them in the complete list.
                environmentList.Add(eList);
            }
            return environmentList;
        }
        #endregion Methods
    }
}
