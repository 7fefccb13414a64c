/*
 * Reads and writes a program's two gain tables in the chip's simulated EEPROM image. Each table is
 * a window whose enumerated attributes are rows, one per frequency entry, each holding input-level
 * columns. GetGain sizes a GainTable from the window and copies the raw values out; SetGain copies
 * a table back, trimmed to the smaller shape on both axes. Both methods re-fetch the window
 * references for the 1-based program number on every call, so they work even when Initialize
 * skipped or failed the lookup.
 */
using System;
using System.Collections;
using StreamTool;

using Belmerex.Lego2mm2;
using Belmerex.Lego2mm2.MediumDescriptions;
using Belmerex.Lego2mm2.UtilityTypes;

using Belverio.MemoryMaps.ALOHA23;

namespace Fusion.Aloha23
{
    /// <summary>
    /// Base class for Programs; definition of the 2 different gain tables
    /// </summary>
    public class ProgramsAloha23 : Programs
    {
        Aloha23Chip _alohaChip;

        /// <summary>
        /// The simulated EEPROM image as the ALOHA23 layout; the `as` cast gives null if the chip
        /// holds another layout type.
        /// </summary>
        Belverio.MemoryMaps.ALOHA23.LogicalEepromLayout EepromSimul
        {
            get { return _alohaChip.EepromSimul as Belverio.MemoryMaps.ALOHA23.LogicalEepromLayout; }
        }

        Belverio.MemoryMaps.ALOHA23.LogicalRamLayout Ram
        {
            get { return _alohaChip.Ram as Belverio.MemoryMaps.ALOHA23.LogicalRamLayout; }
        }

        Belverio.MemoryMaps.ALOHA23.ILogicalRamLayout IRam
        {
            get { return _alohaChip.Ram as Belverio.MemoryMaps.ALOHA23.ILogicalRamLayout; }
        }

        /// <summary>
        /// Cached windows for table 0 and table 1, assigned by Initialize, GetGain and SetGain and
        /// read by ComputeGainTableSize.
        /// </summary>
        Belverio.MemoryMaps.ALOHA23.RegionGain_prog.Gainp_iom_prog_win0Window m_gainp_iom_prog_win0Window;
        Belverio.MemoryMaps.ALOHA23.RegionGain_prog.Gainp_iom_prog_win1Window m_gainp_iom_prog_win1Window;

        /// <summary>
        /// Constructor, saves referneces
        /// </summary>
        /// <param name="fusionChip">Aloha chip</param>
        /// <param name="programNumber">Program number (1,2..)</param>
        public ProgramsAloha23(FusionChip fusionChip, int programNumber)
            : base(fusionChip, programNumber)
        {
            _alohaChip = fusionChip as Aloha23Chip;
            // Two tables, matching the two windows, so valid table indices are 0 and 1.
            _gainTablesCount = 2;
        }

        /// <summary>
        /// Counts the window's attributes as rows and takes the widest ColumnCount as cut points;
        /// e.g. attributes with 4, 5 and 4 columns give GainTableSize(5, 3). Returns (0, 0) while
        /// the table-0 window is still null.
        /// </summary>
        protected GainTableSize ComputeGainTableSize(int tableID)
        {
            int gainTableColumns = 0;
            int inputcutPoints = 0;

            if (m_gainp_iom_prog_win0Window != null)
            {
                IEnumerator windowEnumerator = null;

                if (tableID == 0)
                {
                    windowEnumerator = m_gainp_iom_prog_win0Window.GetEnumerator();
                }
                if (tableID == 1)
                {
                    windowEnumerator = m_gainp_iom_prog_win1Window.GetEnumerator();
                }

                while (windowEnumerator.MoveNext())
                {
                    gainTableColumns++;
                    IAttributeVectorReadWrite attrib = windowEnumerator.Current as IAttributeVectorReadWrite;
                    int maxValue = attrib.ColumnCount;

                    if (inputcutPoints < maxValue)
                    {
                        inputcutPoints = maxValue;
                    }
                }
            }
            return new GainTableSize(inputcutPoints, gainTableColumns);
        }

        /// <summary>
        /// Windows are cached only once settings are loaded; any lookup failure is swallowed,
        /// leaving the fields unchanged.
        /// </summary>
        internal override void Initialize()
        {
            base.Initialize();

            if (m_fusionChip.SettingsLoaded)
            {
                try
                {
                    // Program numbers start at 1, so program 1 maps to PhysicalPrograms[0].
                    m_gainp_iom_prog_win0Window = EepromSimul.PhysicalPrograms[_programNumber - 1].Gain_prog.WindowGainp_iom_prog_win0;
                    m_gainp_iom_prog_win1Window = EepromSimul.PhysicalPrograms[_programNumber - 1].Gain_prog.WindowGainp_iom_prog_win1;
                }
                catch { }
            }

        }

        /// <summary>
        /// Gets the gain table.
        /// </summary>
        /// <param name="tableIndex">the index of the table to get</param>
        /// <returns>GainTable</returns>
        public override IGainTable GetGain(int tableIndex)
        {
            // Refreshed here so the table reflects the current EepromSimul image rather than
            // whatever Initialize cached.
            m_gainp_iom_prog_win0Window = EepromSimul.PhysicalPrograms[_programNumber - 1].Gain_prog.WindowGainp_iom_prog_win0;
            m_gainp_iom_prog_win1Window = EepromSimul.PhysicalPrograms[_programNumber - 1].Gain_prog.WindowGainp_iom_prog_win1;

            IEnumerator listEnumerator = null;
            GainTable gainTable = null;

            //multiple if instead of switch in order che assure initialization of variables in the window scope
            if (tableIndex == 0)
            {
                listEnumerator = m_gainp_iom_prog_win0Window.GetEnumerator();
                // The table is sized from the same window it is then filled from, so row and
                // column counts line up.
                gainTable = new GainTable(ComputeGainTableSize(tableIndex));
            }
            if (tableIndex == 1)
            {
                listEnumerator = m_gainp_iom_prog_win1Window.GetEnumerator();
                gainTable = new GainTable(ComputeGainTableSize(tableIndex));
            }

            // Stays null for any index other than 0 or 1, and that null is returned.
            if (gainTable != null)
            {
                int freqeceyCount = 0;

                while (listEnumerator.MoveNext() == true)
                {
                    Belmerex.Lego2mm2.Attribute gainItem = listEnumerator.Current as Belmerex.Lego2mm2.Attribute;

                    // Add inputCutPoints 
                    for (int index = 0; index < gainItem.ColumnCount; index++)
                    {
                        // Only row 0 of each attribute's raw value matrix is read; each column
                        // becomes one input level, cast from uint to int.
                        gainTable.Frequence[freqeceyCount].inputLevel[index] = (int)gainItem.RawValue[0, index];
                    }

                    freqeceyCount++;
                }
            }

            return gainTable;
        }

        /// <summary>
        /// Sets the gain table request defined by table index
        /// </summary>
        /// <param name="tableIndex">the index of the table to set</param>
        /// <param name="gainTable"></param>
        public override void SetGain(int tableIndex, IGainTable gainTable)
        {
            // Same refresh as in GetGain, so writes land in the current EepromSimul image.
            m_gainp_iom_prog_win0Window = EepromSimul.PhysicalPrograms[_programNumber - 1].Gain_prog.WindowGainp_iom_prog_win0;
            m_gainp_iom_prog_win1Window = EepromSimul.PhysicalPrograms[_programNumber - 1].Gain_prog.WindowGainp_iom_prog_win1;

            IEnumerator listEnumerator = null;

            if (tableIndex == 0)
            {
                listEnumerator = m_gainp_iom_prog_win0Window.GetEnumerator();
            }
            if (tableIndex == 1)
            {
                listEnumerator = m_gainp_iom_prog_win1Window.GetEnumerator();
            }

            // A null table writes nothing.
            if (gainTable != null)
            {
                // Stops at whichever runs out first, window rows or table frequency entries; rows
                // beyond that keep their old values.
                for (int freqPosition = 0; listEnumerator.MoveNext() == true && freqPosition < gainTable.Frequence.Count; freqPosition++)
                {
                    Belmerex.Lego2mm2.Attribute gainCutPoint = (Belmerex.Lego2mm2.Attribute)listEnumerator.Current;

                    int inputColumn = 0;
                    // Check if there are too cutPoints bedore store gain
                    System.Collections.Generic.List<int> gainCutPointCollection = gainTable.Frequence[freqPosition].inputLevel;
                    // Columns are trimmed the same way: a 6-level row into a 5-column attribute
                    // writes 5 values, while a 3-level row writes columns 0 to 2 and leaves the
                    // rest unchanged.
                    int loopMax = System.Math.Min(gainCutPointCollection.Count, gainCutPoint.ColumnCount);

                    for (; inputColumn < loopMax; inputColumn++)
                    {
                        // Writes go only into the attribute values of the EepromSimul image; this
                        // method sends nothing to the chip.
                        gainCutPoint.RawValue[0, inputColumn] = (uint)gainCutPointCollection[inputColumn];
                    }
                }
            }
        }
    }
}
