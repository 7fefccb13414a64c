using System;
using System.Collections.Generic;
using System.Linq;
using Evvonex.Common;
using Fusion.Effects;
using Attribute = Belmerex.Lego2mm2.Attribute;

namespace Fusion
{
    /// <summary>
    /// Base for the program container: owns the numbered programs, the list of programs that carry
    /// effect data, and the audible program state.
    /// </summary>
    public abstract class AllPrograms : ChipFunctionality, IAllPrograms
    {
        /// <summary>
        /// Dictionary for all the possible programs.
        /// </summary>
        protected ProgramDictionary _programs;

        /// <summary>
        /// List of integers that contains the program numbers that have effect data.
        /// </summary>
        protected List<int> _programsWithEffects;

        /// <summary>
        /// The maximum program number allowed.
        /// </summary>
        protected int _maxProgramNumber;

        /// <summary>
        /// The current audible program number.
        /// </summary>
        protected int _audibleProgramNumber;

        /// <summary>
        /// PST number for audible program where it is not in analog mode.
        /// </summary>
        protected int _audibleProgramNormalPSTLocation;

        /// <summary>
        /// Constructor for the AllPrograms objects.
        /// </summary>
        /// <param name="fusionChip">A programAccessHandler reference to the chip functionality.</param>
        /// <param name="programNumberList">List of connected program numbers.</param>
        public AllPrograms(FusionChip fusionChip, ICollection<Int32> programNumberList)
            : base(fusionChip)
        {
            // Set the correct functionality ID for this funcionality.
            FunctionID = eCHIP_FUNCTIONALITY.ALL_PROGRAMS;

            // Filled by the derived class; this base never adds programs itself.
            _programs = new ProgramDictionary();

            // A null list yields an empty one, which lets the derived class fall back to its
            // built-in list.
            if (programNumberList == null)
            {
                _programsWithEffects = new List<int>();
            }
            else
            {
                // Copied so later changes by the caller do not alter this list.
                _programsWithEffects = new List<int>(programNumberList);
            }

            // Program numbers run 1..50; derived classes create one program per number.
            _maxProgramNumber = 50;
            _audibleProgramNumber = 1; // The default audible program should be an alias to program 1.

            // One-based PST column; used as index 5 when writing the current PST row.
            _audibleProgramNormalPSTLocation = 6; // The default location is 6.
        }

        /// <summary>
        /// Write the current PST data to the chip.
        /// </summary>
        internal abstract void UpdatePst();

        /// <summary>
        /// Make a (physical) program audible.
        /// </summary>
        /// <param name="progNbr">The (physical) program number</param>
        /// <param name="FittingProgram">True if the program is used as fitting program</param>
        /// <returns>The logical program number, 0 if not found</returns>
        internal abstract int SetAudibleProgram(int progNbr, bool FittingProgram);

        /// <summary>
        /// Gets the environment of a mode in a program.
        /// </summary>
        internal abstract eENVIRONMENT_TYPE GetModeEnvironment(int programNbr, int modeNbr);

        /// <summary>
        /// Returns true if the program has effect data.
        /// </summary>
        protected abstract bool IsPgrogramWithEffects(int programNumber);

        /// <summary>
        /// Gets the PST table attribute for a PST group in the given memory.
        /// </summary>
        internal abstract Attribute GetPstTable(ePST_GROUP pstID, eMEMORY_TYPE memory_type);

        /// <summary>
        /// Set the default PST flags in the given memory.
        /// </summary>
        internal abstract void SetDefaultPst(ePST_FLAG pstFlag, eMEMORY_TYPE memoryType);

        /// <summary>
        /// Set the chip to normal or analog, etc mode.
        /// </summary>
        public abstract void ActivatePst(ePST_GROUP pstGroup);

        /// <summary>
        /// Get the current PST
        /// </summary>
        public abstract ICollection<Int32> GetCurrentPst();

        /// <summary>
        /// Fading off
        /// </summary>
        public abstract void FadingOff(bool off);

        /// <summary>
        /// Gets the list containing the programs with effects.
        /// </summary>
        public List<Int32> ProgramsWithEffects
        {
            // Returns the live list, so callers can change which programs build effects.
            get { return _programsWithEffects; }
        }

        /// <summary>
        /// Gets the maximum program number that is supported.
        /// </summary>
        public int MaxProgramNumber
        {
            get { return _maxProgramNumber; }
        }

        /// <summary>
        /// Gets the current audible program number.
        /// </summary>
        public int AudibleProgramNumber
        {
            get { return _audibleProgramNumber; }
        }

        /// <summary>
        /// Gets the PST number the audible program takes.
        /// </summary>
        internal int AudibleProgramNormalPSTLocation
        {
            get { return _audibleProgramNormalPSTLocation; }
        }

        /// <summary>
        /// Gets the programs collection. The collection is a dictionary where the key is the program number.
        /// </summary>
        internal ProgramDictionary Programs
        {
            get { return _programs; }
        }

        /// <summary>
        /// Initialize the objects values.
        /// </summary>
        internal override void Initialize()
        {
            // Every program is initialized, including those without effect data.
            foreach (var program in _programs)
            {
                program.Value.Initialize();
            }
        }

        /// <summary>
        /// Build the effects
        /// </summary>
        /// <param name="RegionID">The region ID used for forcing build</param>
        /// <param name="chipFunctionality">The chipFunctionality to build effects for, could not be ALL</param>
        /// <param name="effectInfo">The effectInfo object</param>
        protected internal override void BuildEffects(HIEffectStateRegion RegionID, eCHIP_FUNCTIONALITY chipFunctionality, EffectInfo effectInfo)
        {
            // When this functionality itself is the target, the shared builder runs once instead
            // of once per program.
            if (chipFunctionality == FunctionID)
            {
                // There is no need to build all programs, because we have the same builder for all
                base.BuildEffects(RegionID, chipFunctionality, effectInfo);
            }
            else
            {
                // Only programs in the effects list are built; others are left untouched.
                foreach (var program in _programs)
                {
                    if (IsPgrogramWithEffects(program.Key))
                    {
                        program.Value.BuildEffects(RegionID, chipFunctionality, effectInfo);
                    }
                }
            }
        }

        /// <summary>
        /// Perform the check effect state
        /// </summary>
        /// <returns>The check status</returns>
        protected internal override eEFFECT_STATUS CheckEffects()
        {
            // Stops at the first program that is not OK, so the returned status names only the
            // first failure.
            eEFFECT_STATUS status = eEFFECT_STATUS.OK;
            status = base.CheckEffects();
            if (status == eEFFECT_STATUS.OK)
            {
                foreach (var program in _programs)
                {
                    status = program.Value.CheckEffects();
                    if (status != eEFFECT_STATUS.OK)
                    {
                        break;
                    }
                }
            }
            return status;
        }

        /// <summary>
        /// Copy the data to this object from given.
        /// </summary>
        /// <param name="allPrograms">The basis for the copy data.</param>
        internal void CopyFrom(AllPrograms allPrograms)
        {
            // Copies only when the lists differ in length or content.
            if (!_programsWithEffects.SequenceEqual(allPrograms._programsWithEffects))
            {
                _maxProgramNumber = allPrograms._maxProgramNumber;
                _programsWithEffects = new List<int>(allPrograms._programsWithEffects);
                // Save the new information on the chip.
                m_fusionChip.BuildEffects();
            }
        }

        /// <summary>
        /// Returns the (physical) program number attached to a specific logical group program number 1..6 .
        /// </summary>
        /// <param name="pstID">The PST type</param>
        /// <param name="pstNbr">The logical program number 1..6</param>
        /// <returns>The physical program number</returns>
        public int GetAssignedProgram(ePST_GROUP pstID, int pstNbr)
        {
            // Reads the EEPROM table; pstNbr is 1-based, so 1 reads entry 0.
            int activeProgram = -1;

            Attribute attr = this.GetPstTable(pstID, eMEMORY_TYPE.EEPROM);
            activeProgram = (int)attr.RawValue[pstNbr - 1];

            return activeProgram;
        }

        /// <summary>
        /// Returns the (physical) program number of the current active program.
        /// </summary>
        public int GetActiveProgram()
        {
            ((GeneralPurpose)m_fusionChip.IGeneralPurpose).GetStatus();
            // GetStatus refreshes ChipStatus first, so the program read here is current.
            int activeProgram = m_fusionChip.ChipStatus.Program;
            return activeProgram;
        }

        /// <summary>
        /// Make a program the active one (Internal use).
        /// </summary>
        /// <param name="programNumber">The (physical) program number</param>
        public void SetActiveProgram(int programNumber)
        {
            // The program number must exist in the dictionary, otherwise the lookup throws.
            this.Programs[programNumber].ActivateProgram(true);
        }

        /// <summary>
        /// Set the new active physical program inside the (current) pst (key 0, shared with factory).
        /// </summary>
        /// <param name="programNumber">The (physical) program number</param>
        public void SetActiveProgramFirmwareWise(int programNumber)
        {
            // need to call ActivateProgram with false - studio only dirty workaround to set the pst correct in fw.
            this.Programs[programNumber].ActivateProgram(false);
        }

        /// <summary>
        /// Gets a list of physical program numbers attached to the logical pst group program numbers.
        /// </summary>
        /// <param name="pstID">The PST type</param>
        /// <returns>List of (physical) program numbers</returns>
        public ICollection<Int32> GetProgramNumbersInPstList(ePST_GROUP pstID)
        {
            List<int> programNumbers = null;

            // Returns an empty list when the table is missing or has no columns.
            Attribute pstTable = this.GetPstTable(pstID, eMEMORY_TYPE.EEPROM);
            programNumbers = new List<int>();
            if ((pstTable != null) && (pstTable.ColumnCount > 0))
            {
                for (int i = 0; i < pstTable.ColumnCount; i++)
                {
                    if (pstTable.RawValue.IsValid(0, i))
                    {
                        programNumbers.Add((int)pstTable.RawValue[0, i]);
                    }
                    else
                    {
                        // Invalid entries become 0, so the list length always matches the column
                        // count.
                        programNumbers.Add(0);
                    }
                }
            }

            return programNumbers;
        }

        /// <summary>
        /// Set new physical program numbers attached to the logical pst group program numbers.
        /// </summary>
        /// <param name="pstID">The program number list type</param>
        /// <param name="pstList">The (physical) program number list.</param>
        public void SetProgramNumbersInPstList(ePST_GROUP pstID, ICollection<Int32> pstList)
        {
            // A missing table is ignored without error.
            Attribute pstTable = this.GetPstTable(pstID, eMEMORY_TYPE.EEPROM);

            if (pstTable != null)
            {
                int i = 0;
                System.Collections.IEnumerator iter = pstList.GetEnumerator();
                // Stops at whichever is shorter: surplus values are dropped, and columns beyond
                // the list keep their old values.
                while ((i < pstTable.ColumnCount) && iter.MoveNext())
                {
                    int value = (int)iter.Current;
                    pstTable.RawValue[0, i] = (uint)value;
                    i++;
                }
            }
        }

        /// <summary>
        /// Returns a list containg all the program numbers.
        /// </summary>
        public ICollection<Int32> ProgramNumberList
        {
            // Live key view of the dictionary, not a copy.
            get { return _programs.Keys; }
        }

        /// <summary>
        /// Gets the Program per program number.
        /// </summary>
        /// <param name="programNumber">The program number in range 1..50</param>
        /// <returns>The one program with the given program number</returns>
        public IProgram GetIProgram(int programNumber)
        {
            // Throws when the number has no program; valid numbers are 1..50.
            return this.Programs[programNumber];
        }
    }
}
