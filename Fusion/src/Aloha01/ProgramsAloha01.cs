/*
 * Reads and writes the two gain tables of one program on an Aloha01 chip through the chip's
 * simulated EEPROM layout. GetGain and SetGain first re-resolve both gain windows of program
 * _programNumber, which is 1-based, from that layout. They then walk the chosen window one row at
 * a time with its enumerator. GetGain sizes the table it returns through ComputeGainTableSize,
 * which counts the rows and finds the widest one. Initialize resolves the same windows once, when
 * settings are loaded, so the two window fields are state shared by all these methods.
 */
using System;
using System.Collections.Generic;
using Belmerex.Lego2mm2;
using System.Collections;
using Belverio.MemoryMaps.ALOHA01.RegionGain_prog;
using Belverio.MemoryMaps.ALOHA01;

namespace Fusion.Aloha01
{
    /// <summary>
    /// This class implements the interface methods and describes each program structure.
    /// </summary>
    public class ProgramsAloha01 : Programs
    {

        /// <summary>
        /// Same chip object as the base class holds, kept with its concrete type; the constructor
        /// cast throws InvalidCastException for any other kind of FusionChip.
        /// </summary>
        private Aloha01Chip _alohaChip;

        /// <summary>
        /// Window for gain table 0, and on the next line for table 1; both stay null until
        /// Initialize finds loaded settings or until GetGain or SetGain runs.
        /// </summary>
        private Gainp_iom_prog_win0Window m_gainp_iom_prog_win0Window;
        private Gainp_iom_prog_win1Window m_gainp_iom_prog_win1Window;

        /// <summary>
        /// Cast with as, so it is null when the chip's simulated EEPROM is not an ALOHA01 layout,
        /// and the first member access on it then throws NullReferenceException.
        /// </summary>
        private Belverio.MemoryMaps.ALOHA01.LogicalEepromLayout EepromSimul
        {
            get { return (_alohaChip.EepromSimul as Belverio.MemoryMaps.ALOHA01.LogicalEepromLayout); }
        }

        private Belverio.MemoryMaps.ALOHA01.LogicalRamLayout Ram
        {
            get { return (_alohaChip.Ram as Belverio.MemoryMaps.ALOHA01.LogicalRamLayout); }
        }

        private Belverio.MemoryMaps.ALOHA01.ILogicalRamLayout IRam
        {
            get
            {
                return (_alohaChip.Ram as Belverio.MemoryMaps.ALOHA01.ILogicalRamLayout);
            }
        }

        public ProgramsAloha01(FusionChip fusionChip, int programNumber)
            : base(fusionChip, programNumber)
        {
            _alohaChip = (Aloha01Chip)fusionChip;
            // Two tables, one per gain window; the methods below handle table indices 0 and 1
            // only.
            _gainTablesCount = 2;
        }

        #region Gain Table methods
        //#######################
        //Gain Table methods

        /// <summary>
        /// Computes the Gain Table Size
        /// </summary>
        /// <param name="tableID">Table to compute size of</param>
        protected GainTableSize ComputeGainTableSize(int tableID)
        {
            // Frequence counts the rows, one per enumerated attribute, and input_level becomes the
            // largest ColumnCount among them; for example, rows of 3, 5 and 4 columns give
            // GainTableSize(5, 3), and with no table 0 window both stay 0.
            int frequence = 0;
            int input_level = 0;

            if (m_gainp_iom_prog_win0Window != null)
            {
                // No. of input records
                IEnumerator tableEnumerator = null;
                if (tableID == 0)
                {
                    tableEnumerator = m_gainp_iom_prog_win0Window.GetEnumerator();
                }
                if (tableID == 1)
                {
                    tableEnumerator = m_gainp_iom_prog_win1Window.GetEnumerator();
                }
                while (tableEnumerator.MoveNext())
                {
                    frequence++;
                    IAttributeVectorReadWrite att = (IAttributeVectorReadWrite)tableEnumerator.Current;

                    int columnCount = att.ColumnCount;
                    if (input_level < columnCount)
                    {
                        input_level = columnCount;
                    }
                }
            }
            return new GainTableSize(input_level, frequence);
        }
        #endregion Gain Table methods

        #region IProgram methods
        //#######################
        //IProgram methods

        internal override void Initialize()
        {
            base.Initialize();
            if (m_fusionChip.SettingsLoaded)
            {
                try
                {
                    // _programNumber is 1-based, so program 1 maps to PhysicalPrograms[0]; any
                    // exception while resolving the windows is swallowed and leaves the fields as
                    // they were.
                    m_gainp_iom_prog_win0Window = EepromSimul.PhysicalPrograms[_programNumber - 1].Gain_prog.WindowGainp_iom_prog_win0;
                    m_gainp_iom_prog_win1Window = EepromSimul.PhysicalPrograms[_programNumber - 1].Gain_prog.WindowGainp_iom_prog_win1;
                }
                catch (Exception)
                {

                }
            }
        }

        /// <summary>
        /// Returns the gain table from the Aloha chip
        /// </summary>
        /// <param name="tableIndex">Table to return</param>
        /// <returns>Gain table</returns>
        public override IGainTable GetGain(int tableIndex)
        {
            // Re-read on every call, so the result follows the current EEPROM layout rather than
            // the windows Initialize found.
            m_gainp_iom_prog_win0Window = EepromSimul.PhysicalPrograms[_programNumber - 1].Gain_prog.WindowGainp_iom_prog_win0;
            m_gainp_iom_prog_win1Window = EepromSimul.PhysicalPrograms[_programNumber - 1].Gain_prog.WindowGainp_iom_prog_win1;
            // The table is created, with correct dimentions
            IEnumerator tableEnumerator = null;
            GainTable returnGainTable = null;
            // Any tableIndex other than 0 or 1 leaves returnGainTable null, and null is then
            // returned.
            if (tableIndex == 0)
            {
                tableEnumerator = m_gainp_iom_prog_win0Window.GetEnumerator();
                returnGainTable = new GainTable(this.ComputeGainTableSize(tableIndex));
            }
            if (tableIndex == 1)
            {
                tableEnumerator = m_gainp_iom_prog_win1Window.GetEnumerator();
                returnGainTable = new GainTable(this.ComputeGainTableSize(tableIndex));
            }
            if (null != returnGainTable)
            {
                int frequency = 0;
                // Rows are filled in enumeration order; a row narrower than the widest keeps zeros
                // in its trailing cells, so a 3-column row in a 5-wide table leaves cells 3 and 4
                // at 0.
                while (tableEnumerator.MoveNext())
                {
                    Belmerex.Lego2mm2.Attribute att = (Belmerex.Lego2mm2.Attribute)tableEnumerator.Current;
                    for (int i = 0; i < att.ColumnCount; i++)
                    {
                        // Only row 0 of each attribute's RawValue is read, and each value is cast
                        // to int.
                        returnGainTable.Frequence[frequency].inputLevel[i] = (int)att.RawValue[0, i];
                    }
                    frequency++;
                }
            }
            return returnGainTable;
        }
        /// <summary>
        /// Applies the gaintable to the Aloha chip
        /// </summary>
        /// <param name="tableIndex">Table to apply to</param>
        /// <param name="gainTable">Gain table to apply</param>
        public override void SetGain(int tableIndex, IGainTable gainTable)
        {
            m_gainp_iom_prog_win0Window = EepromSimul.PhysicalPrograms[_programNumber - 1].Gain_prog.WindowGainp_iom_prog_win0;
            m_gainp_iom_prog_win1Window = EepromSimul.PhysicalPrograms[_programNumber - 1].Gain_prog.WindowGainp_iom_prog_win1;

            IEnumerator tableEnumerator = null;
            if (tableIndex == 0)
            {
                tableEnumerator = m_gainp_iom_prog_win0Window.GetEnumerator();
            }
            if(tableIndex == 1)
            {
                tableEnumerator = m_gainp_iom_prog_win1Window.GetEnumerator();
            }

            // A null gainTable writes nothing to the chip.
            if (gainTable != null)
            {
                // Stops at whichever runs out first, the window's rows or the table's rows, so
                // rows beyond the shorter side are left untouched; MoveNext runs before the count
                // check, so one window row may be advanced without being written.
                for(int indexer = 0; tableEnumerator.MoveNext() && indexer < gainTable.Frequence.Count; indexer++)
                {
                    Belmerex.Lego2mm2.Attribute att = (Belmerex.Lego2mm2.Attribute)tableEnumerator.Current;
                    int inputLevelCount = 0;
                    List<int> inputLevels = gainTable.Frequence[indexer].inputLevel;
                    // Each row writes the smaller of the table width and the attribute's column
                    // count; for example, 5 values into a 4-column attribute write cells 0 to 3
                    // only, and any further attribute cells keep their old raw values.
                    for(int maxInputLevelCount = Math.Min(inputLevels.Count, att.ColumnCount);
                        inputLevelCount < maxInputLevelCount; inputLevelCount++)
                    {
                        // Writes into RawValue row 0 as uint, the same cells GetGain reads back.
                        att.RawValue[0, inputLevelCount] = (uint)inputLevels[inputLevelCount];
                    }
                }
            }
        }
        #endregion IProgram methods

    }
}
