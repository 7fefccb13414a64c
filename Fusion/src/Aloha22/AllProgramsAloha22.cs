/*
 * Builds one ProgramsAloha22 per program number for the Aloha22 chip and keeps its program
 * selection tables (PST) in step between the simulation EEPROM and the chip's RAM. Table reads go
 * through _RamRead or _EepromSimul, and changes go into _RamWrite before WriteRam sends them to
 * the chip. UpdatePst copies the current group's EEPROM table into the RAM Current_pst row.
 * SetAudibleProgram and GetPstProgramNumber turn a physical program number into its 1-based column
 * in that row. ActivatePst must set the status group before UpdatePst runs, because UpdatePst
 * picks its table from ChipStatus.CurrentPST.
 */
using System.Collections.Generic;
using Effects = Fusion.Effects;
using Belverio.MemoryMaps.ALOHA22;
using Fusion;
using Evvonex.Common;
using Belmerex.Lego2mm2;

namespace Fusion.Aloha22
{
	/// <summary>
	/// Defines program logic for Aloha chip.
	/// </summary>
	internal class AllProgramsAloha22: AllPrograms
	{
		/// <summary>
		/// Assigned in the constructor's program loop; the three layout properties below cast this
		/// chip's layouts through it.
		/// </summary>
		private Aloha22Chip _alohaChip;

		/// <summary>
		/// Each cast throws InvalidCastException if the chip's layout belongs to another memory
		/// map.
		/// </summary>
		private Belverio.MemoryMaps.ALOHA22.LogicalEepromLayout _EepromSimul
		{
			get {return (Belverio.MemoryMaps.ALOHA22.LogicalEepromLayout) _alohaChip.EepromSimul;}
		}
		private Belverio.MemoryMaps.ALOHA22.LogicalRamLayout _RamWrite
		{
			get {return (Belverio.MemoryMaps.ALOHA22.LogicalRamLayout) _alohaChip.RamWrite;}
		}
		private Belverio.MemoryMaps.ALOHA22.LogicalRamLayout _RamRead
		{
			get {return (Belverio.MemoryMaps.ALOHA22.LogicalRamLayout) _alohaChip.Ram;}
		}

		public AllProgramsAloha22(FusionChip fusionChip, ICollection<int> programNumberList)
			: base(fusionChip, programNumberList)
		{
			// Create programs
			for (int i = 1; i <= _maxProgramNumber; i++)
			{
				Programs Program = new ProgramsAloha22(fusionChip, i);
				_programs.Add(Program.ProgramNumber,Program);
				_alohaChip = (Aloha22Chip) fusionChip;
			}

			// The list is filled only when empty, so numbers already in it are kept.
			if (_programsWithEffects.Count == 0)
			{
				SetProgramsWithEffects();
			}
		}

		private void SetProgramsWithEffects()
		{
			for (int i = 1; i <= _maxProgramNumber; i++)
			{
				// Keeps 1 to 20, 27 and 33, less the switch's six skips; with _maxProgramNumber 40
				// that is 1-4, 6, 7, 11-14, 16, 17, 19, 20, 27 and 33, sixteen programs.
				if ((i <= 20) || (i == 27) || (i == 33))
				{
					switch (i)
					{
						case  5: continue;
						case  8: continue;
						case  9: continue;
						case 10: continue;
						case 15: continue;
						case 18: continue;
					}
					_programsWithEffects.Add(i);
				}
			}
		}

		/// <summary>
		/// Scans row 0 for the physical number and returns its 1-based column; the first match
		/// wins, and 0 means not found. Example: row [3, 7, 12] with physical 7 gives 2.
		/// </summary>
		private int GetPstProgramNumber(int physicalProgramNumber, ePST_GROUP pstGroup, eMEMORY_TYPE memory_type)
		{
			int result = 0;
			Belmerex.Lego2mm2.Attribute attribute = GetPstTable(pstGroup, memory_type);
			for (int i=0; i<attribute.ColumnCount; i++)
			{
				if (attribute.RawValue.IsValid(0, i) && (attribute.RawValue[0, i] == (uint)physicalProgramNumber))
				{
					result = i+1;
					break;
				}
			}
			return result;
		}

		/// <summary>
		/// Returns null for a group the switch does not list.
		/// </summary>
		internal override Belmerex.Lego2mm2.Attribute GetPstTable(ePST_GROUP pstID, eMEMORY_TYPE memory_type)
		{
			Belmerex.Lego2mm2.Attribute result = null;
			Belverio.MemoryMaps.ALOHA22.RegionPst_fixed.ProgCtrl_fixedWindow memoryWindow;
			// Any memory type other than RAM reads the simulation EEPROM.
			if (memory_type == eMEMORY_TYPE.RAM)
			{
				memoryWindow = _RamRead.Fixed.Pst_fixed.WindowProgCtrl_fixed;
			}
			else
			{
				memoryWindow = _EepromSimul.Fixed.Pst_fixed.WindowProgCtrl_fixed;
			}
			switch (pstID)
			{
				case ePST_GROUP.NORMAL: result = memoryWindow.Pst_normal; break;
				case ePST_GROUP.ANALOG_SHOE: result = memoryWindow.Pst_analog_shoe; break;
				case ePST_GROUP.PHONECLIP_MUSIC: result = memoryWindow.Pst_phoneclip_music; break;
				case ePST_GROUP.PHONECLIP_PHONE: result = memoryWindow.Pst_phoneclip_phone; break;
				case ePST_GROUP.AUTOPHONE_LOCAL: result = memoryWindow.Pst_autophone_local; break;
				case ePST_GROUP.AUTOPHONE_REMOTE: result = memoryWindow.Pst_autophone_remote; break;
				case ePST_GROUP.FACTORY: result = memoryWindow.Pst_factory; break;
				case ePST_GROUP.TECHNICAL: result = memoryWindow.Pst_technical; break;
			}
			return result;
		}

		/// <summary>
		/// Only sets the flags in a layout; nothing is written to the chip here, and other memory
		/// types change nothing.
		/// </summary>
		internal override void SetDefaultPst(Fusion.ePST_FLAG pstFlag, eMEMORY_TYPE memoryType)
		{
			if (memoryType == eMEMORY_TYPE.RAM)
			{
				_RamWrite.Fixed.Mcs_internal.WindowProgctrl_internal.Pst_flags.RawValue.Scalar = (uint)pstFlag;
			}
			if (memoryType == eMEMORY_TYPE.EEPROM)
			{
				_EepromSimul.Fixed.FixedRegions.Mcs_internal.WindowProgctrl_internal.Pst_flags.RawValue.Scalar = (uint)pstFlag;
			}
		}

		protected override bool IsPgrogramWithEffects(int programNumber)
		{
			if (_programsWithEffects.Contains(programNumber))
			{
				return true;
			}
			return false;
		}

		internal override void UpdatePst()
		{
			// Get effect object and state object
			Effects.Effect PSTeffect = GetEffect("ProgramSelectionTable") as Effects.Effect;
			// The table effect is copied into the layout and written to EEPROM before its current
			// state is made audible.
			PSTeffect.CopyToChip();
			_alohaChip.WriteEeprom(_alohaChip.Eeprom);
			Effects.EffectState PSTeffectState = PSTeffect.GetIEffectState(PSTeffect.GetCurrentState()) as Effects.EffectState;
			PSTeffectState.MakeStateAudible();

			// Get table from eeprom
			ePST_GROUP curPst = m_fusionChip.ChipStatus.CurrentPST;
			Belmerex.Lego2mm2.Attribute table = GetPstTable(curPst, eMEMORY_TYPE.EEPROM);

			// Only valid columns are copied; the others keep whatever value RAM held before.
			for (int i=0; i<table.ColumnCount; i++)
			{
				if (table.RawValue.IsValid(0, i))
				{
					_RamWrite.Fixed.Mcs_internal.WindowProgctrl_internal.Current_pst.RawValue[0, i] = table.RawValue[0, i];
				}
			}
			// In the normal group, the audible-program slot (1-based, hence -1) takes the status
			// program over the copied table value. Example: location 4 writes column 3.
			if (m_fusionChip.ChipStatus.CurrentPST == ePST_GROUP.NORMAL)
			{
                        _RamWrite.Fixed.Mcs_internal.WindowProgctrl_internal.Current_pst.RawValue[0,((AllPrograms)(m_fusionChip.IAllPrograms)).AudibleProgramNormalPSTLocation -1] = (uint)m_fusionChip.ChipStatus.Program;
			}

			// One RAM write sends the whole updated row.
			_alohaChip.WriteRam();
		}

		/// <summary>
		/// Returns the logical (1-based PST) program number, or 0 if the program is not in the
		/// current group's table; in that case the status program is left unchanged.
		/// </summary>
		internal override int SetAudibleProgram(int progNbr, bool FittingProgram)
		{
			int logicalProgNbr = 0;

			if (m_fusionChip.ChipStatus.CurrentPST == ePST_GROUP.NORMAL)
			{
				uint ramValue = (uint)progNbr;
				int audibleProgramLoc = ((AllPrograms)(m_fusionChip.IAllPrograms)).AudibleProgramNormalPSTLocation;
				// A fitting program is played from the audible slot holding its physical number.
				// Any other program is found in the EEPROM table, and the slot is cleared to 0.
				if (FittingProgram)
				{
					logicalProgNbr = audibleProgramLoc;
				}
				else
				{
					logicalProgNbr = GetPstProgramNumber(progNbr, m_fusionChip.ChipStatus.CurrentPST, eMEMORY_TYPE.EEPROM);
					ramValue = 0;
				}
				_RamWrite.Fixed.Mcs_internal.WindowProgctrl_internal.Current_pst.RawValue[0, audibleProgramLoc -1] = ramValue;
				m_fusionChip.WriteRam();
			}
			else
			{
				// Outside the normal group nothing is written to RAM; only the table lookup is
				// done.
				logicalProgNbr = GetPstProgramNumber(progNbr, m_fusionChip.ChipStatus.CurrentPST, eMEMORY_TYPE.EEPROM);
			}
			if (logicalProgNbr != 0)
			{
				Evvonex.Common.Log.DetailedFlow("Set (physical) program {0} as audible in logical program {1} {2}", progNbr.ToString(), logicalProgNbr.ToString(), m_fusionChip.SideText);
				_alohaChip.ChipStatus.SetProgramNumber(progNbr);
				_audibleProgramNumber = progNbr;
			}
			else
			{
				Evvonex.Common.Log.Warning("Physical program {0}not found in logical (PST) program group {1}", progNbr.ToString(), m_fusionChip.SideText);
			}
			return logicalProgNbr;
		}

		internal override eENVIRONMENT_TYPE GetModeEnvironment(int programNbr, int modeNbr)
		{
			return _alohaChip.EnvironmentModes.GetModeEnvironment(programNbr, modeNbr);
		}

		/// <summary>
		/// The group number goes to the chip and to the status before UpdatePst, which reads the
		/// status to choose its table.
		/// </summary>
		public override void ActivatePst(ePST_GROUP pstGroup)
		{
			_RamWrite.Fixed.Mcs_internal.WindowProgctrl_internal.Current_pst_number.RawValue.Scalar = (uint)pstGroup;
			m_fusionChip.WriteRam();
			m_fusionChip.ChipStatus.SetCurrentPst(pstGroup);

			UpdatePst();
		}
	    /// <summary>
	    /// Reads Current_pst from the chip first. Returns one entry per column, 0 where a value is
	    /// invalid, and an empty list when the row is missing or has no columns.
	    /// </summary>
	    public override ICollection<int> GetCurrentPst()
		{
			AttributeList attributes = new AttributeList();
			Belmerex.Lego2mm2.Attribute attribute = _RamRead.Fixed.Mcs_internal.WindowProgctrl_internal.Current_pst;
			attributes.Add(attribute);
			m_fusionChip.ReadRAMAttributes(attributes);

			List<int> curPstList = null;
			curPstList = new List<int>();
			if ((attribute != null) && (attribute.ColumnCount > 0))
			{
				for (int i=0; i<attribute.ColumnCount; i++)
				{
					if (attribute.RawValue.IsValid(0, i))
					{
							curPstList.Add((int)attribute.RawValue[0, i]);
					}
					else
					{
							curPstList.Add(0);
					}
				}
			}
			return curPstList;
		}

		/// <summary>
		/// Selects a named state of the current program's EnvironmentDetection effect: detection
		/// and triggering both off when off is true, both on otherwise.
		/// </summary>
		public override void FadingOff(bool off)
		{
			Effects.EffectState envEfState;
			
			Effects.Effect envDetEffect = Programs[m_fusionChip.ChipStatus.Program].GetEffect("EnvironmentDetection");

			if (off)
			{
				envEfState = envDetEffect.GetEffectState("Detection_Off_Triggering_Off");
			}
			else
			{
				envEfState = envDetEffect.GetEffectState("Detection_On_Triggering_On");
			}

			envEfState.MakeStateAudibleOnly();

		}
	}
}
