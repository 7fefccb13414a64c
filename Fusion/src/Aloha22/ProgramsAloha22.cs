/*
 * Reads and writes a program's gain table and SNR adaptation table through the Aloha22 simulated
 * EEPROM layout. Each table is a window of attributes in that program's Gain_prog region: each
 * attribute is one frequency and its columns are input levels. GetGain and SetGain fetch both
 * windows again on each call, so they always use the current EepromSimul layout.
 * ComputeGainTableSize uses the windows those calls have just stored to size the table that
 * GetGain fills.
 */
using System;
using System.Collections.Generic;
using Evvonex.Common;
using Belverio.MemoryMaps.ALOHA22;
using Belmerex.Lego2mm2;

namespace Fusion.Aloha22
{
    // summary:
    // Provides methods for tranceiving program gain table information to the chip
    public class ProgramsAloha22 : Programs
    {
        private Aloha22Chip _alohaChip;
        /// <summary>
        /// These use "as", so each gives null when the chip's layout is not the Aloha22 type.
        /// </summary>
        private Belverio.MemoryMaps.ALOHA22.LogicalEepromLayout EepromSimul { get { return _alohaChip.EepromSimul as Belverio.MemoryMaps.ALOHA22.LogicalEepromLayout; } }
        private Belverio.MemoryMaps.ALOHA22.LogicalRamLayout Ram { get { return _alohaChip.Ram as Belverio.MemoryMaps.ALOHA22.LogicalRamLayout; } }
        private Belverio.MemoryMaps.ALOHA22.ILogicalRamLayout IRam { get { return _alohaChip.Ram as Belverio.MemoryMaps.ALOHA22.ILogicalRamLayout; } }

        /// <summary>
        /// Window 0 holds the gain table and window 1 holds the SNR adaptation table.
        /// </summary>
        private Belverio.MemoryMaps.ALOHA22.RegionGain_prog.Gainp_iom_prog_win0Window m_gainp_iom_prog_win0Window;
        private Belverio.MemoryMaps.ALOHA22.RegionGain_prog.Gainp_iom_prog_win1Window m_gainp_iom_prog_win1Window;

        public ProgramsAloha22(FusionChip fusionChip, int programNumber)
            : base(fusionChip, programNumber)
        {
            _alohaChip = (Aloha22Chip)fusionChip;
            // Two tables per program: gain and SNR adaptation.
            _gainTablesCount = 2;
        }

        /// <summary>
        /// Frequencies are counted as the window's attributes, and input levels as the widest
        /// attribute; for example, three attributes with 4, 6 and 5 columns give GainTableSize(6,
        /// 3). Before the windows are set, the result is 0 by 0.
        /// </summary>
        protected GainTableSize ComputeGainTableSize(int tableID)
        {
            int frequencyCount = 0;
            int inputLevelCount = 0;

            if (m_gainp_iom_prog_win0Window != null)
            {
                System.Collections.IEnumerator windowEnumerator = null;

                if (tableID == (int)eGAIN_TABLES.GAIN_TABLE)
                    windowEnumerator = m_gainp_iom_prog_win0Window.GetEnumerator();
                if (tableID == (int)eGAIN_TABLES.SNR_ADAPTATION)
                    windowEnumerator = m_gainp_iom_prog_win1Window.GetEnumerator();

                while (windowEnumerator.MoveNext())
                {
                    frequencyCount++;
                    IAttributeVectorReadWrite currentAttribute = (IAttributeVectorReadWrite)windowEnumerator.Current;
                    int actColumnCount = currentAttribute.ColumnCount;
                    if (inputLevelCount < actColumnCount)
                        inputLevelCount = actColumnCount;
                }
            }

            return new GainTableSize(inputLevelCount, frequencyCount);
        }

        #region implementation of IPrograms

        internal override void Initialize()
        {
            base.Initialize();

            if (m_fusionChip.SettingsLoaded)
            {
                try
                {
                    // Program numbers start at 1, so program 1 uses PhysicalPrograms[0].
                    m_gainp_iom_prog_win0Window = EepromSimul.PhysicalPrograms[this._programNumber - 1].Gain_prog.WindowGainp_iom_prog_win0;
                    m_gainp_iom_prog_win1Window = EepromSimul.PhysicalPrograms[this._programNumber - 1].Gain_prog.WindowGainp_iom_prog_win1;
                }
                catch
                {
                    // When writing an 362 chip for the first time, exception will be thrown
                    // but this is OK as window is created later on.
                }
            }
        }
        /// <summary>
        /// Get gain table or SNR adaptation table from chip
        /// ie tableIndex = 0 or 1
        /// </summary>
        public override IGainTable GetGain(int tableIndex)
        {
            // Fetched again on each call so the table reflects the current EepromSimul layout
            // instead of the windows saved at Initialize.
            m_gainp_iom_prog_win0Window = EepromSimul.PhysicalPrograms[this._programNumber - 1].Gain_prog.WindowGainp_iom_prog_win0;
            m_gainp_iom_prog_win1Window = EepromSimul.PhysicalPrograms[this._programNumber - 1].Gain_prog.WindowGainp_iom_prog_win1;

            System.Collections.IEnumerator windowEnumerator = null;
            GainTable gainTable = null;

            if (tableIndex == (int)eGAIN_TABLES.GAIN_TABLE)
            {
                windowEnumerator = m_gainp_iom_prog_win0Window.GetEnumerator();
                gainTable = new GainTable(ComputeGainTableSize(tableIndex));
            }
            if (tableIndex == (int)eGAIN_TABLES.SNR_ADAPTATION)
            {
                windowEnumerator = m_gainp_iom_prog_win1Window.GetEnumerator();
                gainTable = new GainTable(ComputeGainTableSize(tableIndex));
            }

            // An index that matches neither table leaves gainTable null, and null is returned.
            if (gainTable != null)
            {
                int currentFrequency = 0;
                while (windowEnumerator.MoveNext())
                {
                    Belmerex.Lego2mm2.Attribute currentAttribute = (Belmerex.Lego2mm2.Attribute)windowEnumerator.Current;
                    for (int inputLevel = 0; inputLevel < currentAttribute.ColumnCount; inputLevel++)
                    {
                        // Only row 0 of each attribute is read, and its raw value becomes the
                        // input level entry for that frequency.
                        gainTable.Frequence[currentFrequency].inputLevel[inputLevel] = (int)currentAttribute.RawValue[0, inputLevel];
                    }
                    currentFrequency++;
                }
            }

            return gainTable;
        }


        /// <summary>
        /// Set gain or SNR adaptation table from chip
        /// ie tableIndex = 0 or 1
        /// </summary>
        public override void SetGain(int tableIndex, IGainTable gainTable)
        {
            m_gainp_iom_prog_win0Window = EepromSimul.PhysicalPrograms[this._programNumber - 1].Gain_prog.WindowGainp_iom_prog_win0;
            m_gainp_iom_prog_win1Window = EepromSimul.PhysicalPrograms[this._programNumber - 1].Gain_prog.WindowGainp_iom_prog_win1;

            System.Collections.IEnumerator windowEnumerator = null;
            if (tableIndex == (int)eGAIN_TABLES.GAIN_TABLE)
                windowEnumerator = m_gainp_iom_prog_win0Window.GetEnumerator();
            if (tableIndex == (int)eGAIN_TABLES.SNR_ADAPTATION)
                windowEnumerator = m_gainp_iom_prog_win1Window.GetEnumerator();

            // A null table writes nothing, although the windows above have already been refreshed.
            if (gainTable != null)
            {
                // Stops at whichever runs out first, the window's attributes or the table's
                // frequencies, so extra rows on either side are left unchanged.
                for (int currentFrequency = 0; windowEnumerator.MoveNext() && currentFrequency < gainTable.Frequence.Count; currentFrequency++)
                {
                    Belmerex.Lego2mm2.Attribute currentAttribute = (Belmerex.Lego2mm2.Attribute)windowEnumerator.Current;
                    int inputLevelAddr = 0;
                    List<int> inputLevels = gainTable.Frequence[currentFrequency].inputLevel;
                    // Clips each row to the attribute's width; for example, 8 table levels into a
                    // 6-column attribute writes only levels 0 to 5.
                    int totInputLevels = Math.Min(inputLevels.Count, currentAttribute.ColumnCount);
                    for (; inputLevelAddr < totInputLevels; inputLevelAddr++)
                    {
                        // The integer is cast to uint, so a negative value is stored as its two's
                        // complement bit pattern.
                        currentAttribute.RawValue[0, inputLevelAddr] = (uint)(inputLevels[inputLevelAddr]);
                    }
                }
            }

        }
        #endregion
    }
}
