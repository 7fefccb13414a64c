/*
 * Keeps, for each physical program in the chip's EepromSimul layout, a ProgramModeVector that maps
 * each environment to a 1-based physical mode; null, 0 or a negative value means no mode.
 * GetPhysicalMode reads that mapping and can claim a free mode. GetFreeMode finds the lowest mode
 * number that no program uses in any environment. Clearing writes 0 for one environment, or -1 for
 * each of a program's environments. GetEnvironmentVectors copies the vectors out as lists of
 * nullable ints.
 */
using System.Xml.XPath;
using System.Xml.Xsl;
using System.Xml.Serialization;
using System.Collections.Generic;
using Belmerex.Lego2mm2;
using Evvonex.Common;
using Belverio.MemoryMaps.ALOHA21;
using LogicalEepromLayout = Belverio.MemoryMaps.ALOHA21.LogicalEepromLayout;

namespace Fusion
{
    /// <summary>
    /// Support class representing the mapping of all programs' environment to physical programs.
    /// </summary>
    public class EnvironmentModesAloha21 : EnvironmentModes
    {
        #region Private Fields

        Fusion.Aloha21.Aloha21Chip _alohaChip;

        #endregion


        #region Constructors

		///Constructors for the class EnvironmentModesAloha21
		public EnvironmentModesAloha21(FusionChip fusionChip, int nbrOfPrograms, int nbrOfEnvironment, int nbrOfModeRegion) : base(fusionChip, nbrOfPrograms, nbrOfEnvironment, nbrOfModeRegion)
		{
		    // A chip of another type throws InvalidCastException.
		    _alohaChip = (Fusion.Aloha21.Aloha21Chip)fusionChip;
		}

        #endregion


        #region Public Functions

        /// <summary>
        /// Get mapping to physical mode for specific environment and program
        /// </summary>
        public override int GetPhysicalMode(int programNbr, eENVIRONMENT_TYPE environmentType, bool assignFreeMode)
        {
            int physicalMode;
			int newMode;
            var modeList = (LogicalEepromLayout)_alohaChip.EepromSimul;

            ProgramModeControlVector environmentVector = modeList.PhysicalPrograms[programNbr - 1].ProgramModeVector;

            // A null entry reads as -1, so null, 0 and negatives all count as unmapped.
            physicalMode = environmentVector[(int)environmentType] ?? -1;

            if (physicalMode <= 0)
            {
                if (assignFreeMode)
                {
                    // Only an unmapped entry with assignFreeMode set claims a mode. The new number
                    // is stored in EepromSimul, so later lookups for this program and environment
                    // return it.
                    newMode = GetFreeMode(programNbr, environmentType);

                    if (newMode > 0)
                    {
                        environmentVector[(int)environmentType] = (newMode);
                    }

                    physicalMode = newMode;       // If newMode <=0 then return that value
                }
            }

            return physicalMode;
        }


        /// <summary>
        /// Clear physical mode for specific environment and program
        /// </summary>
        public override void ClearPhysicalMode(int programNbr, eENVIRONMENT_TYPE environmentType)
        {
            ((LogicalEepromLayout)_alohaChip.EepromSimul).PhysicalPrograms[programNbr - 1].ProgramModeVector[(int)environmentType] = 0;
        }


        /// <summary>
        /// Find free mode to be assigned to any environment
        /// </summary>
        protected override int GetFreeMode()
        {
            eENVIRONMENT_TYPE environmentIterationType;

            bool modeIsUsed = true;
            int  searchMode = 1;                          //First physical mode has index 1
            int  MAX_NUMBER_OF_PHYSICAL_MODES = _maxPhysicalModes;
            int  physicalMode;
            int  freeMode = -1;
            var  modeList = (LogicalEepromLayout)_alohaChip.EepromSimul;

            int iterations = 0;

            // Tries mode numbers 1, 2 and so on up to _maxPhysicalModes, and stops at the first
            // one that no program uses in any of the first _nbrOfEnvironment environments; with
            // modes 1 and 2 in use and a maximum of 4, the result is 3.
            while ((searchMode <= MAX_NUMBER_OF_PHYSICAL_MODES) && (modeIsUsed != false))
            {
                modeIsUsed = false;
                for (iterations = 0; iterations < _nbrOfPrograms; iterations++)
                {
                    ProgramModeControlVector environmentVector = modeList.PhysicalPrograms[iterations].ProgramModeVector;

                    for (environmentIterationType = 0; (int)environmentIterationType < _nbrOfEnvironment; environmentIterationType++)
                    {
                        // Null becomes 0, which never equals a search mode of 1 or more.
                        physicalMode = environmentVector[(int)environmentIterationType] ?? 0;
                        if (physicalMode == searchMode)
                        {
                            modeIsUsed = true;
                            break;
                        }
                    }
                    if (modeIsUsed == true)
                    {
                        break;
                    }

                }
                if (modeIsUsed == false)
                {
                    freeMode = searchMode;
                    break;
                }
                searchMode++;
            }

            // -1 when every mode up to the maximum is in use, or when the maximum is 0.
            return freeMode;
        }


        /// <summary>
        /// Clear environment 
        /// </summary>
        public override void ClearEnvironment(int programIndex)
        {
            // programIndex is 0-based here, unlike the 1-based program numbers in the other
            // methods; -1 marks each environment unmapped.
            ProgramModeControlVector environmentVector = ((LogicalEepromLayout)_alohaChip.EepromSimul).PhysicalPrograms[programIndex].ProgramModeVector;

            for (var environmentIterationType = 0; environmentIterationType < _nbrOfEnvironment; environmentIterationType++)
            {
                environmentVector[environmentIterationType] = -1;
            }
        }


        /// <summary>
        /// Get current environment mode vectors at specific program position
        /// </summary>
        public override List<List<int?>> GetEnvironmentVectors(int pogNumber)
        {
            List<int?> modeVector;
            var result = new List<List<int?>>();
            var modeList = (LogicalEepromLayout)_alohaChip.EepromSimul;
            int nbrOfPogs = modeList.PhysicalPrograms.Count;

            // A pogNumber past the last program, or an empty program list, gives an empty result.
            if (pogNumber >= nbrOfPogs || nbrOfPogs == 0)
            {
                //No vector to send back.
                return result;
            }

            // A negative pogNumber selects every program, otherwise only that one: with 4
            // programs, -1 gives 4 lists and 2 gives one list for PhysicalPrograms[2].
            if (pogNumber < 0)
            {
                pogNumber = 0;
            }
            else
            {
                nbrOfPogs = pogNumber + 1;
            }

            //Create one list of integers per required program
            for (int pogIterator = pogNumber; pogIterator < nbrOfPogs; pogIterator++)
            {
                //Create one list of three integers per required program
                modeVector = new List<int?>();

                ProgramModeControlVector nativeVector = modeList.PhysicalPrograms[pogIterator].ProgramModeVector;
                // Each list copies the vector's full Length, which can differ from
                // _nbrOfEnvironment, and keeps nulls as they are.
                for (int vecIterator = 0; vecIterator < nativeVector.Length; vecIterator++)
                {
                    modeVector.Add(nativeVector[vecIterator]);
                }

                result.Add(modeVector);
            }

            return result;
        }

        #endregion

    }
}
