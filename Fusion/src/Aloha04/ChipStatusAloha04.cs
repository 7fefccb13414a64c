/*
 * Polls a chip's RAM for mute state, current program, program set, mode, session flag and battery
 * fields, and folds them into _chipStatusValues, with hysteresis on the battery low and warning
 * flags. The attribute lists are built once, on the first call. A second list, holding the boot
 * battery voltage flag and the fitting mode, is read only while _do_read_extended_status is set,
 * which the first non-simulated read clears. In simulation no RAM is read, and only the battery
 * level and a default program are filled in. Each call that finishes compares the values with the
 * previous snapshot, logs a change and raises the status-changed event, then updates the snapshot.
 */
using Belverio.MemoryMaps.ALOHA04;
using System;

namespace Fusion.Aloha04
{
    public class ChipStatusAloha04 : ChipStatus
    {
        // Battery monitoring.
        private const int _battery_low_level = 45;
        /// <summary>
        /// Battery low is set below 45 and cleared only above 48; warning is set below 48 and
        /// cleared only above 48 + 3 = 51; any level in between keeps the flag from the previous
        /// read.
        /// </summary>
        private const int _battery_warning = 48;
        private const int _battery_hysteresis = 3;

        private Aloha04Chip _alohaChip;

        private LogicalRamLayout _statusRam;
        /// <summary>
        /// The constructor assigns the same object as _statusRam, so values read into attributes
        /// registered from _statusRam are read back through this interface view.
        /// </summary>
        private ILogicalRamLayout IRam;

        private int _audibleProgramLocation;

        public ChipStatusAloha04(FusionChip fusionChip)
            : base(fusionChip)
        {
            _alohaChip = (Aloha04Chip)fusionChip;
            // A null list tells ReadChipStatus that the attribute lists still have to be built on
            // its first non-simulated call.
            statusAttributes = null;
            _statusRam = new LogicalRamLayout();
            IRam = _statusRam;
            // Makes the first real read also fetch the boot battery flag and the fitting mode.
            _do_read_extended_status = true;
        }

        /// <summary>
        /// This function reads the chipStatus. Chipstatus is combined from vital and non-vital chip errors, as well as programstatus.
        /// The difference between vital and non-vital chip errors is, that vital chip errors interruptes the fitting.
        /// </summary>
        protected internal override void ReadChipStatus(bool checkConnection)
        {
            try
            {
                if (!(_fusionChip.Simulation))
                {
                    // With checkConnection set, the communication device runs its error check
                    // before any RAM is read.
                    if (checkConnection)
                    {
                        (_alohaChip.CommunicationDevice as CommunicationDevice).HasCommunicationError(true);
                    }

                    if (statusAttributes == null)
                    {
                        _extendedStatusAttributes = new AttributeList();
                        _extendedStatusAttributes.Clear();

                        statusAttributes = new AttributeList();
                        statusAttributes.Clear();

                        statusAttributes.Add(_statusRam.Fixed.Software_fixed.WindowMcx_fixed_mmi.Button_mute_activated);
                        statusAttributes.Add(_statusRam.Fixed.Mcs_internal.WindowMcsp_internal.Current_program);
                        statusAttributes.Add(_statusRam.Miscellaneous.System.WindowControl_current.Mode);
                        // Battery level
                        statusAttributes.Add(_statusRam.Miscellaneous.System.WindowBattery_status.Bat_level);
                        statusAttributes.Add(_statusRam.Miscellaneous.System.WindowBattery_status.StatusEol_fw_detector_flag);
                        statusAttributes.Add(_statusRam.Miscellaneous.System.WindowBattery_status.StatusEol_prewarning_flag);
                        statusAttributes.Add(_statusRam.Fixed.Mcs_internal.WindowProgctrl_internal.Current_pst_number);
                        statusAttributes.Add(_statusRam.Fixed.Mcs_internal.WindowProgctrl_internal.Current_pst);
                        // SessionID
                        statusAttributes.Add(_statusRam.Fixed.Software_fixed.WindowSoftware_flag.HI_Rebooted_flag);

                        _audibleProgramLocation = (_alohaChip.IAllPrograms as AllPrograms).AudibleProgramNormalPSTLocation;

                        _extendedStatusAttributes.Add(_statusRam.Fixed.Mcs_internal.WindowBatterysurv_internal.Voltage_at_boot_not_ok);
                        _extendedStatusAttributes.Add(_statusRam.Fixed.Software_fixed.WindowDummy_fixed.Dummy9);
                    }

                    uint RegisterValue;

                    if (_do_read_extended_status)
                    {
                        _fusionChip.ReadRAMAttributes(_extendedStatusAttributes);
                        // Only a raw value of exactly 1 counts as a low voltage at boot; any other
                        // value clears the flag.
                        if (IRam.Fixed.Mcs_internal.Batterysurv_internal.Voltage_at_boot_not_ok.RawValue.Scalar == (uint)1)
                        {
                            _battery_low_at_boot = true;
                        }
                        else
                        {
                            _battery_low_at_boot = false;
                        }
                        // The fitting mode defaults to NORMAL and takes the raw register value
                        // only if it is a defined eFITTING_MODE member, so an undefined value
                        // leaves NORMAL.
                        _fitting_mode = eFITTING_MODE.NORMAL;
                        RegisterValue = IRam.Fixed.Software_fixed.Dummy_fixed.Dummy9.RawValue.Scalar;
                        if (Enum.IsDefined(typeof(eFITTING_MODE), (int)RegisterValue))
                        {
                            _fitting_mode = (eFITTING_MODE)RegisterValue;
                        }

                        // Clearing the flag means later calls skip the extended read and keep the
                        // boot battery flag and fitting mode from this read.
                        _do_read_extended_status = false;
                    }

                    // Loads all main status attributes in one call; every IRam read below depends
                    // on this having run first.
                    _fusionChip.ReadRAMAttributes(statusAttributes);

                    if (IRam.Fixed.Software_fixed.Mcx_fixed_mmi.Button_mute_activated.RawValue.Scalar == 0) { _chipStatusValues._mute = false; } else { _chipStatusValues._mute = true; }
                    _chipStatusValues._currentPST = (ePST_GROUP)IRam.Fixed.Mcs_internal.Progctrl_internal.Current_pst_number.RawValue.Scalar;

                    int programNumber = (int)IRam.Fixed.Mcs_internal.Mcsp_internal.Current_program.RawValue.Scalar;

                    // Valid program numbers run from 1 to MaxProgramNumber. A value of 0 or above
                    // the maximum throws, which leaves the earlier _program in place and skips the
                    // change check and the snapshot update.
                    if (programNumber == 0 || programNumber > (_fusionChip.IAllPrograms as AllPrograms).MaxProgramNumber)
                    {
                        String message;
                        message = String.Format("Invalid prog nbr. \"{0}\" in \"{1}\" chip status", programNumber, _fusionChip.SideText);
                        throw new MiscChipException(message, eMISC_ERRORS.INVALID_PROG_NBR_IN_STATUS);
                    }
                    else
                    {
                        _chipStatusValues._program = programNumber;
                    }

                    // Mode as last part of chipStatus.

                    _chipStatusValues._mode = (int)IRam.Miscellaneous.System.Control_current.Mode.RawValue.Scalar;
                    // The environment is looked up from the program and the mode just stored, so
                    // both have to be set before this call.
                    _chipStatusValues._environment = (_fusionChip.IAllPrograms as AllPrograms).GetModeEnvironment(_chipStatusValues._program, _chipStatusValues._mode);

                    // SessionID
                    _chipStatusValues._sessionID = (int)IRam.Fixed.Software_fixed.Software_flag.HI_Rebooted_flag.RawValue.Scalar;

                    // Battery level
                    _chipStatusValues._batteryLevel = (int)IRam.Miscellaneous.System.Battery_status.Bat_level.RawValue.Scalar;

                    //Battery-Low Hysteresis
                    if (_chipStatusValues._batteryLevel < _battery_low_level || _battery_low_at_boot || IRam.Miscellaneous.System.Battery_status.StatusEol_fw_detector_flag.RawValue.Scalar != 0)
                    {
                        // A boot-time low voltage or a set end-of-life detector flag forces low
                        // whatever the level. Example: level 46 after a low reading is neither
                        // below 45 nor above 48, so low stays true.
                        _chipStatusValues._batteryLow = true;
                    }
                    else if (_chipStatusValues._batteryLevel > _battery_warning)
                    {
                        _chipStatusValues._batteryLow = false;
                    }

                    //Battery-Warning Hysteresis
                    if ((_chipStatusValues._batteryLevel < _battery_warning) || (IRam.Miscellaneous.System.Battery_status.StatusEol_prewarning_flag.RawValue.Scalar != 0))
                        // There is no flag to indicate StatusEol_fw_prewarning_flag, so StatusEol_prewarning_flag is read from the chip
                    {
                        // Example: level 50 is neither below 48 nor above 51, so the warning keeps
                        // its previous value.
                        _chipStatusValues._batteryWarning = true;
                    }
                    else if (_chipStatusValues._batteryLevel > (_battery_warning + _battery_hysteresis))
                    {
                        _chipStatusValues._batteryWarning = false;
                    }
                }
                else
                {
                    // Simulation reports a battery level of 0 and reads nothing from the chip.
                    _chipStatusValues._batteryLevel = 0;
                    // Replaces a program of 0 with 1, so a simulated status starts on a valid
                    // program number.
                    if (_chipStatusValues._program == 0)
                    {
                        _chipStatusValues._program = 1;
                    }
                }

                //While no chip status changes, do nothing!
                if (!(_previousChipStatusValues.Equals(_chipStatusValues)))
                {
                    //If chip changes status to errors, handle the new status.
                    LogStatusChange();

                    // Call ChipStatusChanged event
                    if (_chipStatusChangeEvent != null)
                    {
                        // Handlers get this status object and can read the new values from it.
                        _chipStatusChangeEvent(this);
                    }
                }

                //Update chip status values
                //Note: this syntax will copy by value, and not by refferece
                _previousChipStatusValues.CopyFrom(_chipStatusValues);
            }
            catch (Belmerex.Lego2mm2.Lego2Exception)
            {
                (_alohaChip.CommunicationDevice as CommunicationDevice).HasCommunicationError(true);
                // A communication-layer exception marks the device as having a communication error
                // before it is rethrown to the caller.
                throw;
            }
            catch (ChipException)
            {
                throw;
            }
        }
    }
}
