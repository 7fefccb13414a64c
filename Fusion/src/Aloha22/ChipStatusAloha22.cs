/*
 * Refreshes the chip's status snapshot by reading selected RAM attributes and turning them into
 * mute, program, PST, mode, environment, session and battery values. ReadChipStatus builds its
 * attribute lists on the first call only, and reads the extended attributes only while
 * _do_read_extended_status is true. Battery low and warning flags use hysteresis, so between
 * thresholds they keep their previous value. After each read the new values are compared with the
 * previous snapshot, a change event is raised on any difference, and the snapshot is copied for
 * the next call.
 */
using System;

using Belmerex.Lego2mm2;

using Belverio.MemoryMaps.ALOHA22;
using Belverio.MemoryMaps.ALOHA22.WindowSoftware_flag;

namespace Fusion.Aloha22
{
    public class ChipStatusAloha22 : ChipStatus
    {
        /// <summary>
        /// Battery thresholds in raw Bat_level units: below 45 sets low and above 48 clears it;
        /// below 48 sets warning and above 51 (warning plus hysteresis) clears it.
        /// </summary>
        private const int _battery_low_level = 45;
        private const int _battery_warning = 48;
        private const int _battery_hysteresis = 3;
        private Aloha22Chip _alohaChip;
        private Belverio.MemoryMaps.ALOHA22.LogicalRamLayout _statusRam;

        private Belverio.MemoryMaps.ALOHA22.ILogicalRamLayout IRam;
        private int _audibleProgramLocation;

        public ChipStatusAloha22(FusionChip fusionChip) : base(fusionChip)
        {
            _alohaChip = (Aloha22Chip)fusionChip;
            // A null list makes the first ReadChipStatus call build both attribute lists.
            statusAttributes = null;
            _statusRam = new Belverio.MemoryMaps.ALOHA22.LogicalRamLayout();
            IRam = _statusRam;
            // The first read after construction also reads the extended attributes.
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
                        ((CommunicationDevice)_alohaChip.CommunicationDevice).HasCommunicationError(true);
                    }
                    // The lists are built once and reused, so every later call reads the same
                    // attributes.
                    if (statusAttributes == null)
                    {
                        _extendedStatusAttributes = new AttributeList();
                        _extendedStatusAttributes.Clear();

                        statusAttributes = new AttributeList();
                        statusAttributes.Clear();

                        statusAttributes.Add(_statusRam.Fixed.Software_fixed.WindowMcx_fixed_mmi.Button_mute_activated);
                        statusAttributes.Add(_statusRam.Fixed.Mcs_internal.WindowMcsp_internal.Current_program);
                        statusAttributes.Add(_statusRam.Miscellaneous.System.WindowControl_current.Mode);
                        statusAttributes.Add(_statusRam.Miscellaneous.System.WindowBattery_status.Bat_level);
                        statusAttributes.Add(_statusRam.Miscellaneous.System.WindowBattery_status.StatusEol_fw_detector_flag);
                        statusAttributes.Add(_statusRam.Miscellaneous.System.WindowBattery_status.StatusEol_prewarning_flag);
                        statusAttributes.Add(_statusRam.Fixed.Mcs_internal.WindowProgctrl_internal.Current_pst_number);
                        statusAttributes.Add(_statusRam.Fixed.Mcs_internal.WindowProgctrl_internal.Current_pst);
                        statusAttributes.Add(_statusRam.Fixed.Software_fixed.WindowSoftware_flag.HI_Rebooted_flag);

                        _audibleProgramLocation = ((AllPrograms)_alohaChip.IAllPrograms).AudibleProgramNormalPSTLocation;



                        // Extended status
                        // Optimization: Do not read this on every call, 
                        // read it only once after a chip reset.
                        _extendedStatusAttributes.Add(_statusRam.Fixed.Mcs_internal.WindowBatterysurv_internal.Voltage_at_boot_not_ok);
                        _extendedStatusAttributes.Add(_statusRam.Fixed.Software_fixed.WindowSoftware_flag.Fitting_mode);

                    }

                    // Once read, this flag is cleared, so boot voltage and fitting mode keep their
                    // last values until the flag is set true again.
                    if (_do_read_extended_status)
                    {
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
                        UInt32 fitting_mode = IRam.Fixed.Software_fixed.Software_flag.Fitting_mode.RawValue.Scalar;
                        // A raw value with no matching eFITTING_MODE member leaves the mode at
                        // NORMAL.
                        if (Enum.IsDefined(typeof(eFITTING_MODE), (eFITTING_MODE)fitting_mode))
                        {
                            _fitting_mode = (eFITTING_MODE)fitting_mode;
                        }

                        _do_read_extended_status = false;
                    }

                    // Read the current settings
                    _fusionChip.ReadRAMAttributes(statusAttributes);


                    if (IRam.Fixed.Software_fixed.Mcx_fixed_mmi.Button_mute_activated.RawValue.Scalar == 0)
                    {
                        _chipStatusValues._mute = false;
                    }
                    else
                    {
                        _chipStatusValues._mute = true;
                    }

                    // The raw PST number is cast with no range check, so an undefined value
                    // becomes an unnamed enum value.
                    _chipStatusValues._currentPST = (ePST_GROUP)IRam.Fixed.Mcs_internal.Progctrl_internal.Current_pst_number.RawValue.Scalar;


                    int current_program = (int)IRam.Fixed.Mcs_internal.Mcsp_internal.Current_program.RawValue.Scalar;
                    // Program 0 or a number above MaxProgramNumber throws before _program is
                    // assigned, so _program keeps its old value while mute and PST have already
                    // been updated.
                    if ((current_program == 0) || (current_program > ((AllPrograms)_fusionChip.IAllPrograms).MaxProgramNumber))
                    {
                        string errorMessage = string.Format("Invalid prog nbr. \"{0}\" in \"{1}\" chip status", current_program, _fusionChip.SideText);
                        throw new MiscChipException(errorMessage, eMISC_ERRORS.INVALID_PROG_NBR_IN_STATUS);
                    }
                    _chipStatusValues._program = current_program;
                    _chipStatusValues._mode = (int)IRam.Miscellaneous.System.Control_current.Mode.RawValue.Scalar;
                    // The environment depends on both program and mode, so it must come after both
                    // are assigned.
                    _chipStatusValues._environment = ((AllPrograms)_fusionChip.IAllPrograms).GetModeEnvironment(_chipStatusValues._program, _chipStatusValues._mode);
                    _chipStatusValues._sessionID = (int)IRam.Fixed.Software_fixed.Software_flag.HI_Rebooted_flag.RawValue.Scalar;
                    _chipStatusValues._batteryLevel = (int)IRam.Miscellaneous.System.Battery_status.Bat_level.RawValue.Scalar;
                    // When the level is 45 to 48, with no boot or end-of-life flag, _batteryLow is
                    // left unchanged. For example, a level of 46 after a reading of 40 stays low
                    // until the level exceeds 48.
                    if (_chipStatusValues._batteryLevel < _battery_low_level || _battery_low_at_boot ||
                        IRam.Miscellaneous.System.Battery_status.StatusEol_fw_detector_flag.RawValue.Scalar != 0)
                    {
                        _chipStatusValues._batteryLow = true;
                    }
                    else if (_chipStatusValues._batteryLevel > _battery_warning)
                    {
                        _chipStatusValues._batteryLow = false;
                    }
                    // Likewise the warning stays as it was for levels 48 to 51. For example, 50
                    // after 47 still warns, and only 52 clears it.
                    if (_chipStatusValues._batteryLevel < _battery_warning ||
                        IRam.Miscellaneous.System.Battery_status.StatusEol_prewarning_flag.RawValue.Scalar != 0)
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
                    // In simulation no RAM is read: the battery level is forced to 0 and a zero
                    // program defaults to 1, while other values keep their last state.
                    _chipStatusValues._batteryLevel = 0;
                    if (_chipStatusValues._program == 0)
                    {
                        _chipStatusValues._program = 1;
                    }
                }

                // Only a difference from the last snapshot logs the change and raises the event,
                // and listeners receive this status object.
                if (!_previousChipStatusValues.Equals(_chipStatusValues))
                {
                    LogStatusChange();
                    if (_chipStatusChangeEvent != null)
                    {
                        _chipStatusChangeEvent(this);
                    }
                }
                // The snapshot is copied after the event, so listeners still see the old snapshot
                // in _previousChipStatusValues.
                _previousChipStatusValues.CopyFrom(_chipStatusValues);
            }
            catch (Lego2Exception)
            {
                ((CommunicationDevice)_alohaChip.CommunicationDevice).HasCommunicationError(true);
                // A Lego2Exception first reports a communication error on the device and is then
                // rethrown, so callers still see the failure.
                throw;
            }
            catch (ChipException)
            {
                throw;
            }
        }


    }
}
