/*
 * Base class for one program of a chip. It holds the program number, mode and automatics, and
 * provides program activation, while subclasses supply gain table access. ActivateProgram asks
 * AllPrograms for the logical slot and sends the PIF activation. When the previous and new
 * programs share an environment mode, it also asks the chip to update its shadow registers. Effect
 * building, checking and writing go to the base class and to the automatics.
 */
using System;
using System.Collections.Generic;

namespace Fusion
{
	/// <summary>
	/// Defines program class in harware instrument model.
	/// </summary>
	public abstract class Programs : ChipFunctionality, IProgram
	{
		#region Declarations

		protected int _mode;
		protected Automatics _automatics;
		protected int _gainTablesCount;
		protected int _programNumber;
		#endregion Declarations

		#region Public Methods

		public IAutomatics Automatics
		{
			get
			{
				return _automatics;
			}
		}

		public int ProgramNumber
		{
			get {return _programNumber;}
		}

		public int GainTablesCount
		{
			get {return _gainTablesCount;}
		}

		/// <summary>
		/// Constructor of IOM program. Program consists of gain tables and automatic settings.
		/// </summary>
		/// <param name="fusionChip">
		/// Fusion chip this program is a part of.
		/// </param>
		/// <param name="programNumber">
		/// Number of this program.
		/// </param>
		public Programs(FusionChip fusionChip, int programNumber) : base(fusionChip)
		{
			_programNumber = programNumber;


			// Mode starts at 1.
			_mode = 1;
			FunctionID = eCHIP_FUNCTIONALITY.PROGRAM;

			_automatics = new Automatics(this);
		}

		public void PostBuildEffects()
		{
			AllPrograms allPrograms = (AllPrograms) m_fusionChip.IAllPrograms;
			// Adding the program to the effect list triggers a rebuild of the chip's effects; a
			// program already listed causes nothing.
			if (!allPrograms.ProgramsWithEffects.Contains(_programNumber))
			{
				allPrograms.ProgramsWithEffects.Add(_programNumber);
				m_fusionChip.BuildEffects();
			}
		}

		public void ActivateMode(int modeNumber)
		{
			// On hardware the mode goes through a PIF command; in simulation only the chip status
			// is updated.
			if (m_fusionChip.Simulation == false)
			{
				m_fusionChip.PIFCommands.ActivateMode(modeNumber);
			}
			else
			{
			    m_fusionChip.ChipStatus.SetModeNumber(modeNumber);
			}
		}

		//
		// Builds all effects related to this program.
		//
		protected internal override void BuildEffects(Effects.HIEffectStateRegion RegionID, eCHIP_FUNCTIONALITY chipFunctionality, Effects.EffectInfo effectInfo)
		{
			// Program effects and environment effects go to separate builders; other
			// functionalities build nothing here.
			if (chipFunctionality == eCHIP_FUNCTIONALITY.PROGRAM)
			{
				// Add program effects
				base.BuildEffects(RegionID, chipFunctionality, effectInfo);
			}

			if (chipFunctionality == eCHIP_FUNCTIONALITY.ENVIRONMENT)
			{
				// Add automatic effects
				_automatics.BuildEffects(RegionID, chipFunctionality, effectInfo);
			}
		}

		protected internal override eEFFECT_STATUS CheckEffects()
		{
			// Automatics are checked first and their result is discarded; only the base result is
			// returned.
			_automatics.CheckEffects();
			return base.CheckEffects();
		}

		/// <summary>
		/// Set all int and string values to the chip.
		/// </summary>
		protected internal override void EffectsToChip()
		{
			// Program values are written before the automatics' values.
			base.EffectsToChip();
			_automatics.EffectsToChip();
		}

		#endregion Public Methods

		public abstract void SetGain(int tableIndex, IGainTable gainTable);
		public abstract IGainTable GetGain(int tableIndex);

		/// <summary>
		/// Gets/sets current mode. Not valid for some chips.
		/// </summary>
		public int Mode
		{
			get {return _mode;}
			set {_mode = value;}
		}

		public void ActivateProgram ()
		{
			// With no argument the program is activated as the fitting program.
			ActivateProgram(true);
		}

		public void ActivateProgram (bool FittingProgram)
		{
			// The status program is captured before SetAudibleProgram changes it.
			int oldLogNbr = m_fusionChip._chipStatus.Program;
			AllPrograms programs = (AllPrograms)m_fusionChip.IAllPrograms;
			int newLogNbr = programs.SetAudibleProgram(_programNumber, FittingProgram);
			// 0 means the program is not in the current PST, so nothing is switched.
			if (newLogNbr != 0)
			{
				// While muted, a short mute is switched on around the change and off again at the
				// end.
				if (((GeneralPurpose)(m_fusionChip.IGeneralPurpose)).Muted)
				{
					((GeneralPurpose)(m_fusionChip.IGeneralPurpose)).DoShortMute(true);
				}
				m_fusionChip.PIFCommands.ActivateProgram(newLogNbr);
				if (oldLogNbr != _programNumber)
				{
					// Environment vectors are indexed from 0, hence the minus one.
					List<List<int?>> oldEnvironmentModes = m_fusionChip.EnvironmentModes.GetEnvironmentVectors(oldLogNbr - 1);
					List<List<int?>> newEnvironmentModes = m_fusionChip.EnvironmentModes.GetEnvironmentVectors(_programNumber - 1);
					int common = 0;
					// A shared mode is only searched when each program has exactly one vector and
					// both are the same length. The first nonzero, non-null old mode found in the
					// new vector wins; for example, old 0,2,3 and new 2,0,4 give 2.
					if ((oldEnvironmentModes.Count == 1) && (newEnvironmentModes.Count == 1))
					{
						if (oldEnvironmentModes[0].Count == newEnvironmentModes[0].Count)
						{
							foreach (int? envMode in oldEnvironmentModes[0])
							{
								if ((envMode != null) && (envMode.Value != 0) && newEnvironmentModes[0].Contains(envMode))
								{
									common = envMode.Value;
									break;
								}
							}
						}
					}
					// With a shared mode there is no implicit mode change, so the shadow registers
					// are refreshed by command.
					if (common != 0)
					{
						Evvonex.Common.Log.DetailedFlow("{3}, program change ({0}->{1}) wihtout implicit mode change (shared mode {2}) -> call UpdateShadowRegisters", oldLogNbr, _programNumber, common, m_fusionChip.SideText);
						m_fusionChip.PIFCommands.UpdateShadowRegisters();
					}
					else
					{
						Evvonex.Common.Log.DetailedFlow("{2}, program change ({0}->{1}) with implicit mode change", oldLogNbr, _programNumber, m_fusionChip.SideText);
					}
				}
				else
				{
					Evvonex.Common.Log.DetailedFlow("{2}, no program change ({0}->{1})", oldLogNbr, _programNumber, m_fusionChip.SideText);
				}
				if (((GeneralPurpose)(m_fusionChip.IGeneralPurpose)).Muted)
				{
					((GeneralPurpose)(m_fusionChip.IGeneralPurpose)).Mute(true);
					((GeneralPurpose)(m_fusionChip.IGeneralPurpose)).DoShortMute(false);
				}
				// Marks the cached RAM image invalid after the switch.
				m_fusionChip.Ram.SetInvalid();
			}
		}

		public bool IsActive()
		{
			bool isActive = false;
			// True only when AllPrograms reports this program number as the active one.
			if (m_fusionChip.IAllPrograms.GetActiveProgram() == _programNumber)
			{
				isActive = true;
			}
			return isActive;
		}
	}
}
