#region using ...
using System;
using System.Collections.Generic;
using Belverio.MemoryMaps.ALOHA23;
#endregion 

namespace Fusion
{
    /// <summary>
    /// Class for the environment mode. A list with connection ship between program/environment number and
    /// physical mode can be modified.
    /// </summary>
    public class EnvironmentModesAloha23 : EnvironmentModes
    {
        //-------------- Private Variables --------------//
        private Fusion.Aloha23.Aloha23Chip _alohaChip;

        //-------------- Constructor --------------//
        public EnvironmentModesAloha23(FusionChip fusionChip, int nbrOfPrograms, int nbrOfEnvironment, int nbrOfModeRegion) : base(fusionChip, nbrOfPrograms, nbrOfEnvironment, nbrOfModeRegion) 
        {
            // The hard cast means this class can only be built with an Aloha23Chip; any other chip
            // throws InvalidCastException.
            _alohaChip = (Fusion.Aloha23.Aloha23Chip)fusionChip;
        }

        //-------------- Public Functions --------------//

        /// <summary>
        /// Get/assign physical mode for the specified chip program and environment
        /// </summary>
        /// <param name="programNbr">Programmer program number (1 - FusionChip.nbrOfPrograms)</param>
        /// <param name="environmentType">Environment type: eENVIRONMENT_QUIET, eENVIRONMENT_NOISE, eENVIRONMENT_SPEECH_IN_NOISE (zero-base numbered)</param>
        /// <param name="assignFreeMode">
        /// If true: Searches for the first free mode before rtrieving the physical mode. If no mode is free the modenumber is unchanged.
        /// If false: No action before trying to retrive the mode number
        /// </param>
        /// <returns>Physical mode number; -1 = not valid</returns>
        public override int GetPhysicalMode(int programNbr, eENVIRONMENT_TYPE environmentType, bool assignFreeMode)
        {
	        // programNbr is 1-based, while environmentType is used directly as a 0-based slot in
	        // the program's mode vector.
	        Belmerex.Lego2mm2.ProgramModeControlVector modeVector = (_alohaChip.EepromSimul as LogicalEepromLayout).PhysicalPrograms[programNbr-1].ProgramModeVector;
            int? modeNbr = modeVector[(int)(environmentType)];
            int physModeNbr = -1;
            if (modeNbr.HasValue)
            {
                physModeNbr = modeNbr.Value;
            }

            // Null, 0 and -1 all count as "no mode assigned". ClearPhysicalMode writes 0 and
            // ClearEnvironment writes -1, and both are caught here.
            if (physModeNbr <= 0)
            {
                if (assignFreeMode)
                {
                    int newModeIndex = GetFreeMode(programNbr, environmentType);
                    // The vector is written only when a free mode was found. When none is free, -1
                    // is returned and the slot stays unassigned.
                    if (newModeIndex > 0)
                    {
                        modeVector[(int)(environmentType)] = newModeIndex;
                    }
                    physModeNbr = newModeIndex;
                }
            }
            return physModeNbr;
        }

        /// <summary>
        /// Set the physical mode to "invalid"
        /// </summary>
        /// <param name="programNbr">Programmer program number (1 - FusionChip.nbrOfPrograms)</param>
        /// <param name="environmentType">Environment type: eENVIRONMENT_QUIET, eENVIRONMENT_NOISE, eENVIRONMENT_SPEECH_IN_NOISE (zero-base numbered)</param>
        /// <returns></returns>
        public override void ClearPhysicalMode(int programNbr, eENVIRONMENT_TYPE environmentType)
        {
            (_alohaChip.EepromSimul as LogicalEepromLayout).PhysicalPrograms[programNbr - 1].ProgramModeVector[(int)environmentType] = 0;
        }

        //-------------- Protected Functions --------------//
        protected override int GetFreeMode()
        {
            // Starts true only so the loop is entered. It is reset for every candidate mode.
            bool foundMode = true;

            // Physical modes are numbered from 1 to _maxPhysicalModes. The first number not used
            // by any program and environment is returned. For example, with modes 1 and 3 in use,
            // 2 is returned.
            int modeIndex = 1;
            int freeMode = -1;
            while( modeIndex <= _maxPhysicalModes && foundMode != false)
            {
                foundMode = false;

                for (int i=0; i<_nbrOfPrograms; i++)
                {
                    Belmerex.Lego2mm2.ProgramModeControlVector modeVector = (_alohaChip.EepromSimul as LogicalEepromLayout).PhysicalPrograms[i].ProgramModeVector;
                    for (int j=0; j< _nbrOfEnvironment; j++)
                    {
                        int? modeId = modeVector[j];
                        if( modeId == modeIndex )
                        {
                            foundMode = true;
                            break;
                        }
                    }
                    if (foundMode)
                    {
                        break;
                    }
                }

                // A candidate absent from every program's vector is free. If all candidates are
                // used, the loop ends and -1 is returned.
                if (!foundMode)
                {
                    freeMode = modeIndex;
                    break;
                }

                modeIndex++;
            }

            return freeMode;
        }

        /// <summary>
        /// Set the modes within a program to "invalid"
        /// </summary>
        /// <param name="programIndex">Programmer program number (0 - FusionChip.nbrOfPrograms-1)</param>
        /// <returns></returns>
        public override void ClearEnvironment(int programIndex)
        {
            // programIndex is 0-based here, unlike the 1-based programNbr elsewhere in this class.
            Belmerex.Lego2mm2.ProgramModeControlVector modeVector = (_alohaChip.EepromSimul as LogicalEepromLayout).PhysicalPrograms[programIndex].ProgramModeVector;
            for (int i=0; i< _nbrOfEnvironment; i++)
            {
                // -1 marks the slot unassigned, which frees that physical mode for GetFreeMode.
                modeVector[i] = -1;
            }
        }

        /// <summary>
        /// Get the 3 modes within the specified program.
        /// The 3 modes are added to the environment mode vektor.
        /// If the specified program is negative, then the environment modes to all programs are added (a programmes per environment vector).
        /// If the specified program is to big, then an empty vector is returned. If the program number is zero, then the first program mode vector is returned.
        /// </summary>
        /// <param name="pogNumber">Specified program</param>
        /// <returns>The 3 modes in the specified program (0=quiet, 1=noise, 2=speech in noise)</returns>
        public override List<List<int?>> GetEnvironmentVectors(int pogNumber)
        {
            List<int?> tmpList;
            List<List<int?>> listEnvironmentModes = new List<List<int?>>();

            // pogNumber is used as a 0-based program index.
            int maxProgNbr = (_alohaChip.EepromSimul as LogicalEepromLayout).PhysicalPrograms.Count;

            // An index past the last program, or a layout with no programs, gives an empty list.
            if (pogNumber >= maxProgNbr || maxProgNbr == 0)
            {
                return listEnvironmentModes;
            }
            
            // For a negative index, every program is returned. With 4 programs, -1 gives four
            // lists, while 2 gives one list for index 2.
            if (pogNumber < 0)
            {
                pogNumber = 0;
            }
            else
            {
                maxProgNbr = pogNumber + 1;
            }

            for (int programNumber = pogNumber; programNumber < maxProgNbr; programNumber++)
            {
                tmpList = new List<int?>();
                Belmerex.Lego2mm2.ProgramModeControlVector modeVector = (_alohaChip.EepromSimul as LogicalEepromLayout).PhysicalPrograms[programNumber].ProgramModeVector;
                // Every slot in the vector is copied, including null and unassigned ones, so
                // positions keep matching environment types.
                for (int i = 0; i < modeVector.Length; i++)
                {
                    tmpList.Add(modeVector[i]);
                }
                listEnvironmentModes.Add(tmpList);
            }

            return listEnvironmentModes;
        }
    }
}
