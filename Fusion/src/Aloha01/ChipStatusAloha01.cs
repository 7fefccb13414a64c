/*
 * Reads the live status of an ALOHA01 chip from its RAM and turns it into chip status values. The
 * constructor leaves the attribute lists unset, so the first ReadChipStatus call builds them. An
 * extended set (battery low at boot, fitting mode) is read only until one read of it succeeds,
 * while the main set is read on every call. Raw scalars become mute, program set, program, mode,
 * environment, session and battery flags. A change event fires only when the new values differ
 * from those kept from the previous call.
 */
using System;
using Evvonex.Common;
using Belverio.MemoryMaps.ALOHA01;
using Belmerex.Lego2mm2;
using Belmerex.BaseTypes.Chips.Aloha01;
using Belmerex.Lego2mm2.CommunicationBase;
using LogicalRamLayout = Belverio.MemoryMaps.ALOHA01.LogicalRamLayout;

namespace Fusion.Aloha01
{
    public class ChipStatusAloha01 : ChipStatus
    {

        /// <summary>
        /// Battery thresholds on the raw Bat_level scale: low turns on below 45 and off only above
        /// 48, and warning turns on below 48 and off only above 48 + 3 = 51. Between these bounds
        /// each flag keeps its previous value.
        /// </summary>
        private const int _battery_low_level = 45;
        private const int _battery_warning = 48;
        private const int _battery_hysteresis = 3;

        private Aloha01Chip _alohaChip;
        private LogicalRamLayout _statusRam;
        /// <summary>
        /// Same object as _statusRam, seen through its interface; the values checked after each
        /// read are taken through this view.
        /// </summary>
        private ILogicalRamLayout IRam;
        private int _audibleProgramLocation;

        public ChipStatusAloha01(FusionChip fusionChip) : base (fusionChip)
        {
            _alohaChip = (Aloha01Chip)fusionChip;
            // Null marks the attribute lists as not yet built; ReadChipStatus builds them on its
            // first non-simulated call.
            this.statusAttributes = null;
            _statusRam = new LogicalRamLayout();
            IRam = _statusRam;
            // Makes the first status read also fetch the extended attributes.
            _do_read_extended_status = true;
        }


        /// <summary>
        /// Read chip status
        /// </summary>
        protected internal override void ReadChipStatus(bool checkConnection)
        {
            try
            {
                if (!_fusionChip.Simulation)
                {
                    // Check connection
                    if (checkConnection)
                        ((CommunicationDevice)_alohaChip.CommunicationDevice).HasCommunicationError(true);

                    // The lists are built once and reused: the main list is read on every call,
                    // and the extended list only while _do_read_extended_status is set.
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

                        _extendedStatusAttributes.Add(_statusRam.Fixed.Mcs_internal.WindowBatterysurv_internal.Voltage_at_boot_not_ok);
                        _extendedStatusAttributes.Add(_statusRam.Fixed.Software_fixed.WindowDummy_fixed.Dummy9);
                                            }

                    if (_do_read_extended_status)
                    {
                        // The flag is cleared only after this read and its decoding finish, so a
                        // read that throws is tried again on the next call.
                        _fusionChip.ReadRAMAttributes(_extendedStatusAttributes);

                        // status auto check

                        if (IRam.Fixed.Mcs_internal.Batterysurv_internal.Voltage_at_boot_not_ok.RawValue.Scalar == 1)
                            _battery_low_at_boot = true;
                        else
                            _battery_low_at_boot = false;

                        // Any raw value that is not a defined eFITTING_MODE leaves the mode at
                        // NORMAL.
                        _fitting_mode = eFITTING_MODE.NORMAL;
                        UInt32 f = IRam.Fixed.Software_fixed.Dummy_fixed.Dummy9.RawValue.Scalar;
                        if (Enum.IsDefined(typeof(eFITTING_MODE), (eFITTING_MODE)f))
                            _fitting_mode = (eFITTING_MODE)f;

                        _do_read_extended_status = false;
                    }

                    _fusionChip.ReadRAMAttributes(statusAttributes);

                    // Handle the mute status
                    if (IRam.Fixed.Software_fixed.Mcx_fixed_mmi.Button_mute_activated.RawValue.Scalar == 0)
                        _chipStatusValues._mute = false;
                    else
                        _chipStatusValues._mute = true;

                    _chipStatusValues._currentPST = (ePST_GROUP)(int)IRam.Fixed.Mcs_internal.Progctrl_internal.Current_pst_number.RawValue.Scalar;

                    // Valid program numbers run from 1 to MaxProgramNumber. A 0 or larger value
                    // throws after mute and program set are updated, but before the other values,
                    // the change event or the copy into _previousChipStatusValues.
                    int prgNbr = (int)IRam.Fixed.Mcs_internal.Mcsp_internal.Current_program.RawValue.Scalar;

                    // Validate
                    if ((prgNbr == 0) || (prgNbr > ((AllPrograms)_fusionChip.IAllPrograms).MaxProgramNumber))
                    {
                        string message = string.Format("Invalid prog nbr. \"{0}\" in \"{1}\" chip status", prgNbr, _fusionChip.SideText);
                        throw new MiscChipException(message, eMISC_ERRORS.INVALID_PROG_NBR_IN_STATUS);
                    }

                    _chipStatusValues._program = prgNbr;
                    _chipStatusValues._mode =  (int)IRam.Miscellaneous.System.Control_current.Mode.RawValue.Scalar;
                    // The environment depends on the program and mode just read, so it must follow
                    // them.
                    _chipStatusValues._environment = ((AllPrograms)_fusionChip.IAllPrograms).GetModeEnvironment(_chipStatusValues._program, _chipStatusValues._mode);
                    _chipStatusValues._sessionID = (int)IRam.Fixed.Software_fixed.Software_flag.HI_Rebooted_flag.RawValue.Scalar;
                    _chipStatusValues._batteryLevel = (int)IRam.Miscellaneous.System.Battery_status.Bat_level.RawValue.Scalar;

                    // Example: level 46 with no boot or end-of-life flag leaves _batteryLow as it
                    // was, 44 sets it and 49 clears it. Low-at-boot or the detector flag keeps it
                    // set whatever the level.
                    if (_chipStatusValues._batteryLevel < _battery_low_level ||
                        this._battery_low_at_boot == true ||
                           IRam.Miscellaneous.System.Battery_status.StatusEol_fw_detector_flag.RawValue.Scalar != 0)
                        _chipStatusValues._batteryLow = true;
                    else if (_chipStatusValues._batteryLevel > _battery_warning)
                        _chipStatusValues._batteryLow = false;

                    // Example: level 50 keeps the previous warning, 47 sets it and 52 clears it;
                    // the prewarning flag forces it on.
                    if (_chipStatusValues._batteryLevel < _battery_warning ||
                           IRam.Miscellaneous.System.Battery_status.StatusEol_prewarning_flag.RawValue.Scalar != 0)
                        _chipStatusValues._batteryWarning = true;
                    else if (_chipStatusValues._batteryLevel > (_battery_warning + _battery_hysteresis))
                        _chipStatusValues._batteryWarning = false;
                }
                else
                {
                    // In simulation no RAM is read: the battery reads 0, and an unset program 0
                    // becomes 1 so it stays in the valid range.
                    _chipStatusValues._batteryLevel = 0;
                    if (_chipStatusValues._program == 0)
                        _chipStatusValues._program = 1;

                }

                // Logging and the event happen only on a change. The copy after it makes this
                // call's values the baseline for the next comparison.
                if (!_previousChipStatusValues.Equals(_chipStatusValues))
                {
                    this.LogStatusChange();
                    if (_chipStatusChangeEvent != null)
                        _chipStatusChangeEvent(this);
                }

                _previousChipStatusValues.CopyFrom(_chipStatusValues);
            }
            catch (Belmerex.Lego2mm2.Lego2Exception)
            {
                throw;
            }
            catch (ChipException)
            {
                throw;
            }
        }
    }
}
