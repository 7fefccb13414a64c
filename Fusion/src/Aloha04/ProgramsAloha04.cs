/*
 * Moves one program's two gain tables between the chip's simulated EEPROM image and GainTable
 * objects. Both gain windows are looked up in EepromSimul.PhysicalPrograms at index _programNumber
 * - 1. Initialize caches them once settings are loaded, and GetGain and SetGain look them up again
 * before each use. ComputeGainTableSize sizes a table from a cached window: each attribute is one
 * row, and the widest ColumnCount sets the column count. GetGain fills a table of that size from
 * the raw values, and SetGain writes a table's values back into the same attributes.
 */
using System;
using System.Collections.Generic;
using Evvonex.Model.BaseTypes;
using Belverio.MemoryMaps.ALOHA04;
using Belverio.MemoryMaps.ALOHA04.RegionGain_prog;
using Evvonex.ModelNet;
using Belmerex.Lego2mm2;
using Evvonex.Model.Aloha04Net;
using Evvonex.Common;
using LogicalEepromLayout = Belverio.MemoryMaps.ALOHA04.LogicalEepromLayout;
using LogicalRamLayout = Belverio.MemoryMaps.ALOHA04.LogicalRamLayout;
using ILogicalRamLayout = Belverio.MemoryMaps.ALOHA04.ILogicalRamLayout;


namespace Fusion.Aloha04
{
	/// <summary>
	/// The chip program type.
	/// </summary>
	public class ProgramsAloha04 : Programs
	{
		#region Data fields
		private Aloha04Chip _alohaChip;

		private Gainp_iom_prog_win0Window m_gainp_iom_prog_win0Window;
		private Gainp_iom_prog_win1Window m_gainp_iom_prog_win1Window;
		#endregion

		#region Properties
        private LogicalEepromLayout EepromSimul
		{
			get { return _alohaChip.EepromSimul as LogicalEepromLayout; }
		}
			
		private LogicalRamLayout Ram
		{
			get
			{
                return _alohaChip.Ram as LogicalRamLayout;
			}
		}

        private ILogicalRamLayout IRam
        {
            get
            {
                return _alohaChip.Ram as ILogicalRamLayout;
            }
        }
		#endregion

		#region Constructor
		public ProgramsAloha04(FusionChip fusionChip, int programNumber)
			:base(fusionChip, programNumber)
		{
			this._alohaChip	 = (Aloha04Chip)fusionChip;
			
			// Table index 0 maps to the win0 window and index 1 to the win1 window.
			_gainTablesCount = 2;
		}
		#endregion

		#region GainTable

		

        /// <summary>
        /// Find the maximum number of columns in the tables
        /// </summary>
        protected GainTableSize ComputeGainTableSize(int tableID)
        {
            int numberOfRows = 0;
            int numberOfColumns = 0;

            // Only the win0 field is checked, and if it is null the result is a zero-by-zero size.
            if (m_gainp_iom_prog_win0Window != null)
            {
                System.Collections.IEnumerator helper = null;
                if (tableID == 0)
                {
                    helper = m_gainp_iom_prog_win0Window.GetEnumerator();
                }
                if (tableID == 1)
                {
                    helper = m_gainp_iom_prog_win1Window.GetEnumerator();
                }
                // Example: three attributes with 4, 6 and 5 columns give a size of 6 columns by 3
                // rows.
                while (helper.MoveNext())
                {
                    numberOfRows++;
                    IAttributeVectorReadWrite attr = (IAttributeVectorReadWrite)helper.Current;
                    if (numberOfColumns < attr.ColumnCount)
                    {
                        numberOfColumns = attr.ColumnCount;
                    }
                }
            }
            GainTableSize size = new GainTableSize(numberOfColumns, numberOfRows);
            return size;
        }

		internal override void Initialize()
		{
			base.Initialize();
            
			if (m_fusionChip.SettingsLoaded)
			{
                try
                {
                    // Program numbers start at 1, so program 1 reads physical program 0. An
                    // exception during the lookup is swallowed, and the fields keep their previous
                    // values.
                    m_gainp_iom_prog_win0Window = EepromSimul.PhysicalPrograms[_programNumber - 1].Gain_prog.WindowGainp_iom_prog_win0;
                    m_gainp_iom_prog_win1Window = EepromSimul.PhysicalPrograms[_programNumber - 1].Gain_prog.WindowGainp_iom_prog_win1;
                }
                catch { }
			}
		}
		
		
		
		public override IGainTable GetGain(int tableIndex)
		{
			// The windows are looked up again here so that the sizing in ComputeGainTableSize and
			// the reads below use the current EEPROM image and not the references cached by
			// Initialize.
			m_gainp_iom_prog_win0Window
				= this.EepromSimul.PhysicalPrograms[_programNumber - 1].Gain_prog.WindowGainp_iom_prog_win0;
			m_gainp_iom_prog_win1Window
				= this.EepromSimul.PhysicalPrograms[_programNumber - 1].Gain_prog.WindowGainp_iom_prog_win1;
			
			System.Collections.IEnumerator enumerator = null;
			GainTable gainTable = null;
			// Only indexes 0 and 1 create a table, and any other index returns null.
			if (tableIndex == 0)
			{
				enumerator = m_gainp_iom_prog_win0Window.GetEnumerator();
				gainTable = new GainTable(this.ComputeGainTableSize(tableIndex));
			}
			if (tableIndex == 1)
			{
				enumerator = m_gainp_iom_prog_win1Window.GetEnumerator();
				gainTable = new GainTable(this.ComputeGainTableSize(tableIndex));
			}
			if (gainTable != null)
			{
				int j = 0;
				while (enumerator.MoveNext())
				{
					Belmerex.Lego2mm2.Attribute attr = (Belmerex.Lego2mm2.Attribute)enumerator.Current;
					for (int i = 0; i < attr.ColumnCount; i++)
					{
						// Row j takes the first-row raw values of the j-th attribute, cast to int.
						// Columns past that attribute's own ColumnCount are not written.
						gainTable.Frequence[j].inputLevel[i] = (int)attr.RawValue[0,i];
					}
					j++;
				}
			}
			return gainTable;
		}

        public override void SetGain(int tableIndex, IGainTable gainTable)
        {
            m_gainp_iom_prog_win0Window
                = this.EepromSimul.PhysicalPrograms[_programNumber - 1].Gain_prog.WindowGainp_iom_prog_win0;
            m_gainp_iom_prog_win1Window
                = this.EepromSimul.PhysicalPrograms[_programNumber - 1].Gain_prog.WindowGainp_iom_prog_win1;
            System.Collections.IEnumerator enumerator = null;
			if (tableIndex == 0)
			{
				enumerator = m_gainp_iom_prog_win0Window.GetEnumerator();
			}
			if (tableIndex == 1)
			{
				enumerator = m_gainp_iom_prog_win1Window.GetEnumerator();
			}
			// A null table leaves the EEPROM image untouched.
			if (gainTable != null)
			{
				// The loop stops when either the window's attributes or the table's rows run out,
				// so extra rows on either side are ignored.
				for (int j = 0; enumerator.MoveNext() && j < gainTable.Frequence.Count; j++)
				{
                    Belmerex.Lego2mm2.Attribute attr = (Belmerex.Lego2mm2.Attribute)enumerator.Current;
					int i = 0;
					List<int> inputLevels = gainTable.Frequence[j].inputLevel;
                    // Only the overlap is written. For example, 5 input levels into a 4-column
                    // attribute write columns 0 to 3, and the fifth level is dropped.
                    for (int k = System.Math.Min(inputLevels.Count, attr.ColumnCount); i < k; i++)
					{                        
                        attr.RawValue[0,i] = (uint)(inputLevels[i]);
					}
				}
			}
		}
		#endregion
		

	}
}
