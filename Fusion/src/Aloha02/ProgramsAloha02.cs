/*
 * Reads and writes the two gain tables of one Aloha02 program by walking the attributes of its two
 * gain windows in the simulated EEPROM image. GetGain and SetGain first refresh both window
 * references for this program. ComputeGainTableSize then sizes the returned table from those same
 * windows. Each attribute in a window is one frequency row, and its columns are input levels.
 */
using NT=Belverio.MemoryMaps.ALOHA02.Naming;
using Belverio.MemoryMaps.ALOHA02;
using Evvonex.Common;
using System.Collections.Generic;

namespace Fusion.Aloha02
{
    /// <summary>
    /// Defines program logic for Aloha chip.
    /// </summary>
    public class ProgramsAloha02 : Programs
    {
        /// <summary>
        /// Cast of the chip passed to the constructor, used for its EEPROM image and RAM.
        /// </summary>
        private Aloha02Chip _alohaChip;

        /// <summary>
        /// Gain window for table 0 of this program; it stays null until Initialize, GetGain or
        /// SetGain assigns it.
        /// </summary>
        private Belverio.MemoryMaps.ALOHA02.RegionGain_prog.Gainp_iom_prog_win0Window m_gainp_iom_prog_win0Window = null;
        private Belverio.MemoryMaps.ALOHA02.RegionGain_prog.Gainp_iom_prog_win1Window m_gainp_iom_prog_win1Window = null;

        /// <summary>
        /// Typed view of the chip's simulated EEPROM image, from which the gain windows are taken.
        /// </summary>
        private LogicalEepromLayout EepromSimul
        {
            get { return (Belverio.MemoryMaps.ALOHA02.LogicalEepromLayout) _alohaChip.EepromSimul; }
        }

        private Belverio.MemoryMaps.ALOHA02.LogicalRamLayout Ram
        {
            get { return (Belverio.MemoryMaps.ALOHA02.LogicalRamLayout) _alohaChip.Ram; }
        }
        private Belverio.MemoryMaps.ALOHA02.ILogicalRamLayout IRam
        {
            get { return (Belverio.MemoryMaps.ALOHA02.ILogicalRamLayout)_alohaChip.Ram; }
        }

        public ProgramsAloha02(FusionChip fusionChip, int programNumber)
            : base(fusionChip, programNumber)
        {
            _alohaChip = (Aloha02Chip) fusionChip;
            // Two tables, addressed by index 0 and 1 in GetGain and SetGain.
            _gainTablesCount = 2;
        }

        protected GainTableSize ComputeGainTableSize(int tableID)
        {
			int frequenceCount = 0;
			int inputLevelCount = 0;

			// With no window assigned, the result is a 0 by 0 size.
			if (m_gainp_iom_prog_win0Window != null)
			{
				System.Collections.IEnumerator gainpIte = null;
				if (tableID == 0)
				{
					gainpIte = m_gainp_iom_prog_win0Window.GetEnumerator();
				}
				if (tableID == 1)
				{
					gainpIte = m_gainp_iom_prog_win1Window.GetEnumerator();
				}
				// Each attribute counts as one row and the widest attribute sets the columns. For
				// example, attributes with 4, 6 and 5 columns give 3 frequencies and 6 input
				// levels.
				while (gainpIte.MoveNext())
				{
					frequenceCount++;
					Belmerex.Lego2mm2.IAttributeVectorReadWrite att = (Belmerex.Lego2mm2.IAttributeVectorReadWrite) gainpIte.Current;
					int ColCount = att.ColumnCount;
					if (inputLevelCount < ColCount)
						inputLevelCount = ColCount;
				}
			}
			// The input-level count goes first and the frequency count second.
			return new GainTableSize(inputLevelCount, frequenceCount);
        }

		#region IOM services

		/// <summary>
		/// Method is called when connection to IOM have been established.
		/// This method should be used to cache frequently used registers etc...
		/// </summary>
		internal override void Initialize()
		{
			base.Initialize();

			// When devices are build without memory image from fitting uotlet, we have to plough through building of these attributes!
			if (m_fusionChip.SettingsLoaded)
			{
				try
				{
					// Program numbers are 1-based, while PhysicalPrograms is indexed from 0.
					m_gainp_iom_prog_win0Window = EepromSimul.PhysicalPrograms[_programNumber - 1].Gain_prog.WindowGainp_iom_prog_win0;
					m_gainp_iom_prog_win1Window = EepromSimul.PhysicalPrograms[_programNumber - 1].Gain_prog.WindowGainp_iom_prog_win1;
				}
				catch
				{
				}
			}
		}

		public override IGainTable GetGain(int tableIndex)
		{
			// access register/memory and change when program is changed for example ect.
			m_gainp_iom_prog_win0Window = EepromSimul.PhysicalPrograms[_programNumber - 1].Gain_prog.WindowGainp_iom_prog_win0;
			m_gainp_iom_prog_win1Window = EepromSimul.PhysicalPrograms[_programNumber - 1].Gain_prog.WindowGainp_iom_prog_win1;

			System.Collections.IEnumerator gainIte = null;
			GainTable gainTable = null;

			// An index other than 0 or 1 leaves gainTable null, and null is returned.
			if (tableIndex == 0)
			{
				gainIte = m_gainp_iom_prog_win0Window.GetEnumerator();
				gainTable = new GainTable(ComputeGainTableSize(tableIndex));
			}
			if (tableIndex == 1)
			{
				gainIte = m_gainp_iom_prog_win1Window.GetEnumerator();
				gainTable = new GainTable(ComputeGainTableSize(tableIndex));
			}
			if (gainTable != null)
			{
				int i = 0;
				while (gainIte.MoveNext())
				{
					Belmerex.Lego2mm2.Attribute a = (Belmerex.Lego2mm2.Attribute) gainIte.Current;
					for (int j = 0; j < a.ColumnCount; j++)
					{
						// Only row 0 of each attribute is used; column j becomes input level j of
						// frequency i.
						gainTable.Frequence[i].inputLevel[j] =(int) a.RawValue[0, j];
					}
					i++;
				}
			}
			return gainTable;
		}

        public override void SetGain(int tableIndex, IGainTable gainTable)
        {
			// access register/memory and change when program is changed for example ect.
			m_gainp_iom_prog_win0Window = EepromSimul.PhysicalPrograms[_programNumber - 1].Gain_prog.WindowGainp_iom_prog_win0;
			m_gainp_iom_prog_win1Window = EepromSimul.PhysicalPrograms[_programNumber - 1].Gain_prog.WindowGainp_iom_prog_win1;
			System.Collections.IEnumerator gainIte = null;

			if (tableIndex == 0)
			{
				gainIte = m_gainp_iom_prog_win0Window.GetEnumerator();
			}
			if (tableIndex == 1)
			{
				gainIte = m_gainp_iom_prog_win1Window.GetEnumerator();
			}
			if (gainTable != null)
			{
				// Stops at the shorter of the window rows and the table's frequencies, and each
				// row writes only as many columns as both sides have, so cells beyond that are
				// left untouched.
				for (int i = 0; gainIte.MoveNext() && (i < gainTable.Frequence.Count); i++)
				{
					Belmerex.Lego2mm2.Attribute a = (Belmerex.Lego2mm2.Attribute) gainIte.Current;
					int j = 0;
					List<int> inputLevelList = gainTable.Frequence[i].inputLevel;
					int inscribedCount = System.Math.Min(inputLevelList.Count, a.ColumnCount);
					for (; j < inscribedCount; j++)
					{
						// Values go into the EEPROM image only; this method itself sends nothing
						// to the chip.
						a.RawValue[0, j] = (uint) inputLevelList[j];
					}
				}
			}
        }
		#endregion IOM services

	}
}
