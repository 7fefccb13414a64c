/*
 * Polls a chip's RAM for status and turns the raw register values into the base class's status
 * fields. The constructor leaves the attribute lists null, so the first non-simulated
 * ReadChipStatus call builds them. Every call reads a per-poll list, and a second list is read
 * only while _do_read_extended_status is set. The battery low and warning flags use separate
 * thresholds, so each changes state only after the level moves past a gap. When the new values
 * differ from the last saved copy, the change is logged and subscribers are notified before the
 * copy is refreshed.
 */
using Belverio.Belmerex.Hi.ExemplarControl;
using Belmerex.Lego2mm2;
using Belverio.InstrumentDom.ExpertSystem.Data;
using Belverio.MemoryMaps.ALOHA02;
using Belmerex.Lego2mm2.ALOHA02;
using Belverio.Belmerex.Hi.ExemplarControl.Data;
namespace Fusion.Aloha02
{
	public class ChipStatusAloha02 : ChipStatus
	{

		/// <summary>
		/// Below 45 the battery is reported low, and it clears only above _battery_warning (48), so
		/// levels 45 to 48 keep the previous state.
		/// </summary>
		private const int _battery_low_level = 45;
		private const int _battery_warning = 48;
		/// <summary>
		/// The warning sets below 48 and clears only above 48 + 3 = 51.
		/// </summary>
		private const int _battery_hysteresis = 3;
		private Aloha02Chip _alohaChip;
		/// <summary>
		/// _statusRam and IRam point to the same layout object: attributes are registered through
		/// the concrete type and their values are read back through the interface.
		/// </summary>
		private Belverio.MemoryMaps.ALOHA02.LogicalRamLayout _statusRam;
		private Belverio.MemoryMaps.ALOHA02.ILogicalRamLayout IRam;
		private int _audibleProgramLocation;

		public ChipStatusAloha02(FusionChip fusionChip) : base(fusionChip)
		{
			_alohaChip = (Aloha02Chip)fusionChip;
			// Null makes the first non-simulated poll build both attribute lists.
			statusAttributes = null;
			_statusRam = new Belverio.MemoryMaps.ALOHA02.LogicalRamLayout();
			IRam = _statusRam;
			// Makes the first poll also read the once-per-session attributes.
			_do_read_extended_status = true;
		}

		protected internal override void ReadChipStatus(bool checkConnection)
		{
			try
			{
				if (!_fusionChip.Simulation)
				{
					if (checkConnection)
					{
						(_alohaChip.CommunicationDevice as CommunicationDevice).HasCommunicationError(true);
					}

					// The lists are built only once and reused on every later poll.
					if (statusAttributes == null)
					{
                                                _extendedStatusAttributes = new AttributeList();
                                                _extendedStatusAttributes.Clear();
                                                statusAttributes = new AttributeList();
                                                statusAttributes.Clear();

                                                // Statuses that are read every HI_status()
                                                statusAttributes.Add(this._statusRam.Fixed.Software_fixed.WindowMcx_fixed_mmi.Button_mute_activated);
                                                statusAttributes.Add(this._statusRam.Fixed.Mcs_internal.WindowMcsp_internal.Current_program);
                                                statusAttributes.Add(this._statusRam.Miscellaneous.System.WindowControl_current.Mode);
                                                statusAttributes.Add(this._statusRam.Miscellaneous.System.WindowBattery_status.Bat_level);
                                                statusAttributes.Add(this._statusRam.Miscellaneous.System.WindowBattery_status.StatusEol_fw_detector_flag);
                                                statusAttributes.Add(this._statusRam.Miscellaneous.System.WindowBattery_status.StatusEol_prewarning_flag);
                                                statusAttributes.Add(this._statusRam.Fixed.Mcs_internal.WindowProgctrl_internal.Current_pst_number);
                                                statusAttributes.Add(this._statusRam.Fixed.Mcs_internal.WindowProgctrl_internal.Current_pst);
                                                statusAttributes.Add(this._statusRam.Fixed.Software_fixed.WindowSoftware_flag.HI_Rebooted_flag);

                                                this._audibleProgramLocation=(this._alohaChip.IAllPrograms as AllPrograms).AudibleProgramNormalPSTLocation;

                                                // Statuses that are read only once at session start
                                                this._extendedStatusAttributes.Add(this._statusRam.Fixed.Mcs_internal.WindowBatterysurv_internal.Voltage_at_boot_not_ok);
                                                this._extendedStatusAttributes.Add(this._statusRam.Fixed.Software_fixed.WindowDummy_fixed.Dummy9);
                    }
					if (_do_read_extended_status)
					{
						// ReadRAMAttributes fills the values that IRam exposes below, so it must
						// run before those values are checked.
						_fusionChip.ReadRAMAttributes(_extendedStatusAttributes);
						if (IRam.Fixed.Mcs_internal.Batterysurv_internal.Voltage_at_boot_not_ok.RawValue.Scalar == 1)
						{
							_battery_low_at_boot = true;
						}
						else
						{
							_battery_low_at_boot = false;
						}
						_fitting_mode = eFITTING_MODE.NORMAL;
						uint tmp = IRam.Fixed.Software_fixed.Dummy_fixed.Dummy9.RawValue.Scalar;
						// A raw value not defined in eFITTING_MODE leaves the mode at NORMAL.
						if (System.Enum.IsDefined(typeof(eFITTING_MODE), (eFITTING_MODE)(int)tmp))
						{
							_fitting_mode = (eFITTING_MODE)tmp;
						}
						// Cleared so later polls skip the extended read until something sets the
						// flag again.
						_do_read_extended_status = false;
					}

					_fusionChip.ReadRAMAttributes(statusAttributes);
					if (IRam.Fixed.Software_fixed.Mcx_fixed_mmi.Button_mute_activated.RawValue.Scalar == 0)
					{
						_chipStatusValues._mute = false;
					}
					else
					{
						_chipStatusValues._mute = true;
					}

					_chipStatusValues._currentPST = (ePST_GROUP)IRam.Fixed.Mcs_internal.Progctrl_internal.Current_pst_number.RawValue.Scalar;
					int tmpProgram = (int)IRam.Fixed.Mcs_internal.Mcsp_internal.Current_program.RawValue.Scalar;
					// Program numbers start at 1, so 0 or anything above MaxProgramNumber throws
					// before _program is updated, although _mute and _currentPST are already
					// written.
					if ((tmpProgram == 0) || tmpProgram > (_fusionChip.IAllPrograms as AllPrograms).MaxProgramNumber)
					{
						string message = string.Format(@"Invalid prog nbr. ""{0}"" in ""{1}"" chip status", tmpProgram, _fusionChip.SideText);
						throw new MiscChipException(message, eMISC_ERRORS.INVALID_PROG_NBR_IN_STATUS);
					}

					_chipStatusValues._program = tmpProgram;

					_chipStatusValues._mode = (int)IRam.Miscellaneous.System.Control_current.Mode.RawValue.Scalar;

					_chipStatusValues._environment = (_fusionChip.IAllPrograms as AllPrograms).GetModeEnvironment(_chipStatusValues._program, _chipStatusValues._mode);

					_chipStatusValues._sessionID=(int)IRam.Fixed.Software_fixed.Software_flag.HI_Rebooted_flag.RawValue.Scalar;

					// Battery status
					_chipStatusValues._batteryLevel=(int)IRam.Miscellaneous.System.Battery_status.Bat_level.RawValue.Scalar;
					// Low is set when the level is below 45, when the boot voltage was bad, or
					// when the end-of-life flag is set. It clears only when the level is above 48,
					// so a level of 46 keeps the previous state.
					if (_chipStatusValues._batteryLevel < _battery_low_level || _battery_low_at_boot || IRam.Miscellaneous.System.Battery_status.StatusEol_fw_detector_flag.RawValue.Scalar!=0)
					{
						_chipStatusValues._batteryLow = true;
					}
					else if (_chipStatusValues._batteryLevel > _battery_warning)
					{
						_chipStatusValues._batteryLow = false;
					}
					// Example: after a warning, a level of 50 keeps it set and a level of 52
					// clears it, unless the prewarning flag is set.
					if (_chipStatusValues._batteryLevel < _battery_warning || IRam.Miscellaneous.System.Battery_status.StatusEol_prewarning_flag.RawValue.Scalar!=0)
					{
						_chipStatusValues._batteryWarning = true;
					}
					else if (_chipStatusValues._batteryLevel > (_battery_warning + _battery_hysteresis))
					{
						_chipStatusValues._batteryWarning = false;
					}
				}
				else
				{
					// In simulation no RAM is read: the level is zeroed and a program of 0 becomes
					// 1 to stay in the valid range.
					_chipStatusValues._batteryLevel = 0;
					if (_chipStatusValues._program==0)
					 {
                        _chipStatusValues._program = 1;
                    }
                }

				// Only a real difference from the last poll triggers logging and the event.
				if (!_previousChipStatusValues.Equals(_chipStatusValues))
				{
					LogStatusChange();
					if (_chipStatusChangeEvent != null)
					{
						_chipStatusChangeEvent.Invoke(this);
					}
				}

				// The copy is taken after the handlers run, so the next poll compares against this
				// result.
				_previousChipStatusValues.CopyFrom(_chipStatusValues);
			}
			catch (Belmerex.Lego2mm2.Lego2Exception)
			{
				(_alohaChip.CommunicationDevice as CommunicationDevice).HasCommunicationError(true);
				// Communication failures are flagged on the device before the exception is
				// rethrown.
				throw;
			}
			catch (ChipException)
			{
				throw;
			}
		}
	}
}
