/*
 * Reads a status snapshot from an ALOHA23 chip's RAM and turns it into mute, program, PST, mode,
 * environment, session and battery values in the shared _chipStatusValues. On the first
 * non-simulated call it builds two attribute lists from one RAM layout object. The extended list
 * is read once and gives the boot battery flag and fitting mode. The regular list is read on every
 * call. Battery low and warning flags each have a band between their set and clear levels, where
 * they keep their last value. When the new values differ from the previous snapshot, the change is
 * logged and the status-change event is raised.
 */
using System;
using Belmerex.Lego2mm2;

namespace Fusion
{
    namespace Aloha23
    {
        public class ChipStatusAloha23 : ChipStatus
        {
            /// <summary>
            /// Below 45 sets the low flag, above 48 clears it, and from 45 to 48 the flag keeps its
            /// last value.
            /// </summary>
            private const int _battery_low_level = 45;
            private const int _battery_warning = 48;
            /// <summary>
            /// Only the warning flag uses this margin, which makes it clear only above 48 + 3 = 51.
            /// </summary>
            private const int _battery_hysteresis = 3;
            private Aloha23Chip _alohaChip;
            private global::Belverio.MemoryMaps.ALOHA23.LogicalRamLayout _statusRam;
            /// <summary>
            /// This holds the same object as _statusRam, cast to the interface, so values read into
            /// attributes taken from _statusRam are read back through IRam.
            /// </summary>
            private global::Belverio.MemoryMaps.ALOHA23.ILogicalRamLayout IRam;
            private int _audibleProgramLocation;

            public ChipStatusAloha23(FusionChip fusionChip)
                : base(fusionChip)
            {

                _alohaChip = (Aloha23Chip)fusionChip;
                // Null marks the attribute lists as not yet built, so ReadChipStatus builds them
                // on its first non-simulated call.
                statusAttributes = null;
                _statusRam = new Belverio.MemoryMaps.ALOHA23.LogicalRamLayout();
                IRam = (global::Belverio.MemoryMaps.ALOHA23.ILogicalRamLayout)_statusRam;
                // Makes the first read also fetch the extended attributes.
                _do_read_extended_status = true;
            }

            protected internal override void ReadChipStatus(bool checkConnection)
            {
                try
                {
                    //do not try communicate while simulating.   
                    if (!_fusionChip.Simulation)
                    {
                        if (checkConnection)
                        {
                            ((CommunicationDevice)_alohaChip.CommunicationDevice).HasCommunicationError(true);
                        }
                        // The lists are built only once and reused by every later call.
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
                            _extendedStatusAttributes.Add(_statusRam.Fixed.Software_fixed.WindowSoftware_flag.Fitting_mode);
                        }

                        // The extended attributes are read only while this flag is set, and it is
                        // cleared right after, so they are read again only if the flag is set
                        // anew.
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
                            uint fitting_mode = IRam.Fixed.Software_fixed.Software_flag.Fitting_mode.RawValue.Scalar;
                            // A raw value that eFITTING_MODE does not define leaves the NORMAL
                            // default set just above.
                            if (Enum.IsDefined(typeof(eFITTING_MODE), (eFITTING_MODE)fitting_mode))
                            {
                                _fitting_mode = (eFITTING_MODE)fitting_mode;
                            }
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

                        // The raw PST number is specific to this memory map, so the chip converts
                        // it to the shared ePST_GROUP.
                        ePST_GROUP currentPST = _alohaChip.RemapMemoryMapSpecificPSTNumber((int)IRam.Fixed.Mcs_internal.Progctrl_internal.Current_pst_number.RawValue.Scalar);

                        _chipStatusValues._currentPST = currentPST;

                        int p = (int)IRam.Fixed.Mcs_internal.Mcsp_internal.Current_program.RawValue.Scalar;
                        // Programs are numbered from 1, so 0 or anything above MaxProgramNumber
                        // throws before the program is stored. Mute and PST are already updated by
                        // then, and no change event is raised.
                        if (p == 0 || p > ((AllPrograms)_fusionChip.IAllPrograms).MaxProgramNumber)
                        {
                            string msg = String.Format("Invalid prog nbr. \"{0}\" in \"{1}\" chip status", p, _fusionChip.SideText);
                            throw new MiscChipException(msg, eMISC_ERRORS.INVALID_PROG_NBR_IN_STATUS);
                        }
                        _chipStatusValues._program = p;

                        _chipStatusValues._mode = (int)IRam.Miscellaneous.System.Control_current.Mode.RawValue.Scalar;
                        // The environment depends on both program and mode, so it is looked up
                        // only after both are stored.
                        _chipStatusValues._environment = ((AllPrograms)_fusionChip.IAllPrograms).GetModeEnvironment(_chipStatusValues._program,
                            _chipStatusValues._mode);

                        _chipStatusValues._sessionID = (int)IRam.Fixed.Software_fixed.Software_flag.HI_Rebooted_flag.RawValue.Scalar;

                        _chipStatusValues._batteryLevel = (int)IRam.Miscellaneous.System.Battery_status.Bat_level.RawValue.Scalar;

                        // The boot flag or the end-of-life detector forces the low flag on at any
                        // level. Example: a chip already low that reads 46 stays low, and one that
                        // reads 50 is cleared.
                        if (_chipStatusValues._batteryLevel < _battery_low_level || _battery_low_at_boot ||
                            IRam.Miscellaneous.System.Battery_status.StatusEol_fw_detector_flag.RawValue.Scalar != 0)
                        {
                            _chipStatusValues._batteryLow = true;
                        }
                        else if (_chipStatusValues._batteryLevel > _battery_warning)
                        {
                            _chipStatusValues._batteryLow = false;
                        }

                        // The prewarning flag forces the warning on. Example: with the warning on,
                        // a level of 50 keeps it on and 52 clears it.
                        if (_chipStatusValues._batteryLevel < _battery_warning ||
                            IRam.Miscellaneous.System.Battery_status.StatusEol_prewarning_flag.RawValue.Scalar != 0)
                        {
                            _chipStatusValues._batteryWarning = true;
                        }
                        else if (_chipStatusValues._batteryLevel > _battery_warning + _battery_hysteresis)
                        {
                            _chipStatusValues._batteryWarning = false;
                        }

                    }
                    else
                    {
                        // In simulation nothing is read, so the battery level is set to 0 and a
                        // program of 0 is raised to 1 to stay in the 1-based range.
                        _chipStatusValues._batteryLevel = 0;
                        if (_chipStatusValues._program == 0)
                        {
                            _chipStatusValues._program = 1;
                        }
                    }

                    // Logging and the event happen only when some value differs from the last
                    // snapshot.
                    if (!(_previousChipStatusValues.Equals(_chipStatusValues)))
                    {
                        LogStatusChange();
                        if (_chipStatusChangeEvent != null)
                        {
                            _chipStatusChangeEvent(this);
                        }
                    }
                    // The copy runs after the event, in both the simulated and real paths, so the
                    // next call compares against this snapshot.
                    _previousChipStatusValues.CopyFrom(_chipStatusValues);
                }
                catch (Lego2Exception)
                {
                    ((CommunicationDevice)_alohaChip.CommunicationDevice).HasCommunicationError(true);
                    // Communication-layer failures mark the device as in error before the
                    // exception is passed on.
                    throw;
                }
                catch (ChipException)
                {
                    // Chip exceptions pass through unchanged.
                    throw;
                }
            }
        }
    }
}
