/*
 * Polls a hearing aid chip's RAM for its live status and turns the raw register values into the
 * shared status values kept by the base class. The constructor prepares a RAM layout and flags a
 * one-time extended read. The first ReadChipStatus call then builds the attribute lists and reads
 * the boot-voltage and fitting-mode attributes once. On every call it reads mute, program, mode,
 * PST, reboot flag and battery fields. When the new values differ from the copy saved by the
 * previous call, the change is logged and the status change event is raised.
 */
using System;
using Evvonex.Model.ChipIdentification;
using Evvonex.Common;
using Oticon.Lego2mm2;
using Estia;
using Belverio.MemoryMaps.ALOHA21;

namespace Fusion.Aloha21
{
    /// <summary>
    /// ChipStatus class for the Estia hearing aid chip. 
    /// </summary>
    public class ChipStatusAloha21 : ChipStatus
    {
        /// <summary>
        /// Battery thresholds in raw Bat_level units. A level below 45 sets the low flag and a
        /// level above 48 clears it. A level below 48 sets the warning and a level above 48 + 3 =
        /// 51 clears it. Levels in between keep the earlier flag.
        /// </summary>
        const int _battery_low_level = 45;
        const int _battery_warning   = 48;
        const int _battery_hysteresis = 3;

        Aloha21Chip _alohaChip;

        /// <summary>
        /// Constructor. Create an ChipStatus without attributes.
        /// </summary>
        public ChipStatusAloha21(FusionChip fusionChip)
            : base(fusionChip)
        {
            _alohaChip = (Aloha21Chip)fusionChip;
            // Left null so that the first ReadChipStatus call builds both attribute lists.
            statusAttributes = null;
            _statusRam = new Belverio.MemoryMaps.ALOHA21.LogicalRamLayout();
            IRam = _statusRam;
            // Makes the first status read also fetch the boot-voltage and fitting-mode attributes;
            // ReadChipStatus clears it after that read.
            _do_read_extended_status = true;
        }

        Belverio.MemoryMaps.ALOHA21.LogicalRamLayout _statusRam;
        Belverio.MemoryMaps.ALOHA21.ILogicalRamLayout IRam;
        int _audibleProgramLocation;

        /// <summary>
        /// Reads the chip status 
        /// </summary>
        /// <param name="checkConnection">Check connection</param>
        protected internal override void ReadChipStatus(bool checkConnection)
        {
            try
            {
                // In simulation no device is read; the else branch only sets placeholder values.
                if (!_fusionChip.Simulation)
                {
                    if (checkConnection)
                    {
                        // Test of communication, so an exception will be thrown if the connection is lost.
                        (_alohaChip.CommunicationDevice as CommunicationDevice).HasCommunicationError(true);
                    }

                    // Create an attribute list if it not exist already
                    if (statusAttributes == null)
                    {
                        _extendedStatusAttributes = new AttributeList();
                        _extendedStatusAttributes.Clear();
                        statusAttributes = new AttributeList();
                        statusAttributes.Clear();

                        // Attributes are registered through the layout's Window members; after
                        // ReadRAMAttributes their values are read back below through IRam.
                        statusAttributes.Add(_statusRam.Fixed.Software_fixed.WindowMcx_fixed_mmi.Button_mute_activated);
                        statusAttributes.Add(_statusRam.Fixed.Mcs_internal.WindowMcsp_internal.Current_program);
                        statusAttributes.Add(_statusRam.Miscellaneous.System.WindowControl_current.Mode);
                        statusAttributes.Add(_statusRam.Miscellaneous.System.WindowBattery_status.Bat_level);
                        statusAttributes.Add(_statusRam.Miscellaneous.System.WindowBattery_status.StatusEol_fw_detector_flag);
                        statusAttributes.Add(_statusRam.Miscellaneous.System.WindowBattery_status.StatusEol_prewarning_flag);
                        statusAttributes.Add(_statusRam.Fixed.Mcs_internal.WindowProgctrl_internal.Current_pst_number );
                        statusAttributes.Add(_statusRam.Fixed.Mcs_internal.WindowProgctrl_internal.Current_pst);
                        statusAttributes.Add(_statusRam.Fixed.Software_fixed.WindowSoftware_flag.HI_Rebooted_flag);
                        _audibleProgramLocation = (_alohaChip.IAllPrograms as AllPrograms).AudibleProgramNormalPSTLocation;

                        _extendedStatusAttributes.Add(_statusRam.Fixed.Mcs_internal.WindowBatterysurv_internal.Voltage_at_boot_not_ok);
                        _extendedStatusAttributes.Add(_statusRam.Fixed.Software_fixed.WindowSoftware_flag.Fitting_mode);
                    }

                    // While this flag is set, boot voltage and fitting mode are fetched, so they
                    // are not re-read on every poll.
                    if (_do_read_extended_status)
                    {
                        _fusionChip.ReadRAMAttributes(_extendedStatusAttributes);
                        if (IRam.Fixed.Mcs_internal.Batterysurv_internal.Voltage_at_boot_not_ok.RawValue.Scalar == 1)
                        {
                            this._battery_low_at_boot = true;
                        }
                        else
                        {
                            this._battery_low_at_boot = false;
                        }

                        // Starts as NORMAL and keeps it when the raw value is not a defined
                        // eFITTING_MODE member, so an unknown chip value never becomes an
                        // undefined enum value.
                        _fitting_mode = eFITTING_MODE.NORMAL;
                        uint fitting_mode_raw = IRam.Fixed.Software_fixed.Software_flag.Fitting_mode.RawValue.Scalar;
                        if (Enum.IsDefined(typeof(eFITTING_MODE), (eFITTING_MODE)fitting_mode_raw))
                        {
                            _fitting_mode = (eFITTING_MODE)fitting_mode_raw;
                        }
                        _do_read_extended_status = false;
                    }
                    _fusionChip.ReadRAMAttributes(statusAttributes);

                    // Any nonzero raw value counts as muted.
                    if (IRam.Fixed.Software_fixed.Mcx_fixed_mmi.Button_mute_activated.RawValue.Scalar == 0)
                    {
                        _chipStatusValues._mute = false;
                    }
                    else
                    {
                        _chipStatusValues._mute = true;
                    }

                    _chipStatusValues._currentPST = (ePST_GROUP)IRam.Fixed.Mcs_internal.Progctrl_internal.Current_pst_number.RawValue.Scalar;

                    int program = (int)IRam.Fixed.Mcs_internal.Mcsp_internal.Current_program.RawValue.Scalar;
                    // Program numbers are 1-based. A value of 0, or one above MaxProgramNumber,
                    // throws before program, mode, environment and battery values are updated.
                    if (program == 0 || program > (_fusionChip.IAllPrograms as AllPrograms).MaxProgramNumber)
                    {
                        String expMsg = String.Format("Invalid prog nbr. \"{0}\" in \"{1}\" chip status",
                            program, _fusionChip.SideText);
                        throw new MiscChipException(expMsg, eMISC_ERRORS.INVALID_PROG_NBR_IN_STATUS);
                    }
                    _chipStatusValues._program = program;
                    _chipStatusValues._mode = (int)IRam.Miscellaneous.System.Control_current.Mode.RawValue.Scalar;
                    // The environment depends on both program and mode, so it is looked up only
                    // after both are set.
                    _chipStatusValues._environment = (_fusionChip.IAllPrograms as AllPrograms).GetModeEnvironment
                        (_chipStatusValues._program, _chipStatusValues._mode);

                    _chipStatusValues._sessionID = (int)IRam.Fixed.Software_fixed.Software_flag.HI_Rebooted_flag.RawValue.Scalar;

                    _chipStatusValues._batteryLevel = (int)(IRam.Miscellaneous.System.Battery_status.Bat_level.RawValue.Scalar);

                    // Low is forced by a level below 45, by low voltage at boot, or by the
                    // end-of-life detector flag. For example, level 46 with no flags leaves
                    // _batteryLow unchanged, and level 49 clears it.
                    if (_chipStatusValues._batteryLevel < _battery_low_level || _battery_low_at_boot ||
                      IRam.Miscellaneous.System.Battery_status.StatusEol_fw_detector_flag.RawValue.Scalar != 0)
                    {
                        _chipStatusValues._batteryLow = true;
                    }
                    else if (_chipStatusValues._batteryLevel > _battery_warning)
                    {
                        _chipStatusValues._batteryLow = false;
                    }

                    // For example, level 50 with no prewarning flag keeps the earlier warning
                    // state, while level 52 clears it.
                    if (_chipStatusValues._batteryLevel < _battery_warning || 
                        IRam.Miscellaneous.System.Battery_status.StatusEol_prewarning_flag.RawValue.Scalar != 0)
                    {
                        _chipStatusValues._batteryWarning = true;
                    }
                    else if (_chipStatusValues._batteryLevel > _battery_warning+_battery_hysteresis)
                    {
                        _chipStatusValues._batteryWarning = false;
                    }
                } // if (!_fusionChip.Simulation)
                else
                {
                    _chipStatusValues._batteryLevel = 0;
                    // Keeps any program already set and replaces only 0, which the device path
                    // rejects as invalid.
                    if (_chipStatusValues._program == 0)
                    {
                        _chipStatusValues._program = 1;
                    }
                }

                // Compares against the copy saved at the end of the last call that did not throw,
                // so the event fires only on a change. A thrown exception skips the copy.
                if (!_previousChipStatusValues.Equals(_chipStatusValues))
                {
                    LogStatusChange();
                    if (_chipStatusChangeEvent != null)
                    {
                        _chipStatusChangeEvent.Invoke(this);
                    }
                }
                _previousChipStatusValues.CopyFrom(_chipStatusValues);
            } // try
            catch (Belmerex.Lego2mm2.Lego2Exception)
            {
                // Error detected on communication. Stores this information. and throws the exception to the calling methode
                (_alohaChip.CommunicationDevice as CommunicationDevice).HasCommunicationError(true);
                // Rethrows the original exception after marking the device, so callers still see
                // the communication failure.
                throw;
            }
            catch (ChipException)
            {
                throw;
            }
        }
    }
}
