using System.Threading;

using Belmerex.Lego2mm2;
using Belmerex.Lego2mm2.MediumDescriptions;

using Belverio.MemoryMaps.ALOHA23;

using StreamTool;
using Fusion.Effects;
using Evvonex.Common;

namespace Fusion.Aloha23
{
    /// <summary>
    /// Aloha23 variant of the PIF commands; status words are read from the Aloha23 RAM layout
    /// rather than through the base class.
    /// </summary>
    class PIFCommandsAloha23 : PIFCommands
    {
        private Aloha23Chip _alohaChip;
        
        private Belverio.MemoryMaps.ALOHA23.LogicalRamLayout _PIFRam;
     
        /// <summary>
        /// Constructs PIF commands for Aloha.
        /// </summary>
        /// <param name="fusionChip">Reference to the FusionChip</param>
        public PIFCommandsAloha23(FusionChip fusionChip)
            : base(fusionChip)
        {
            // Stays null if the chip is not an Aloha23Chip, and the status reads below then fail
            // on first use.
            _alohaChip = fusionChip as Aloha23Chip;

            // Both lists start empty and are filled lazily on the first status read, so the effect
            // lookup happens only once.
            PifCommandStatusAttributes = new AttributeList();
            PifCommandSpecialStatusAttributes = new AttributeList();

            _PIFRam = new Belverio.MemoryMaps.ALOHA23.LogicalRamLayout();
                
            // replace application and platform commands with Aloha23 Firmware2.0 specific commands
            _applicationCmd = new PifApplicationCommand();
            // Must run after the base constructor, because it replaces the command tables the base
            // created.
            _platformCmd = new PifPlatformCommand();
        }

        /// <summary>
        /// Reset the system
        /// </summary>
        /// <param name="waitForAcknowlegment">boolean used to indicate if you want to wait for acknowledgement or not</param>
        public override void Reset(bool waitForAcknowlegment)
        {
            // In simulation no command is sent and no acknowledgement is awaited.
            if (!_fusionChip.Simulation)
            {
                if (((int)Globals.LogFlags & (int)eLOG_FLAGS.HARDWARE) > 0)
                {
                    if (Evvonex.Common.Log.IsInfoEnabled)
                    {
                        Log.DetailedFlow("Execute PIF command: " + _applicationCmd.GetName(_applicationCmd.RESET_HI) + " " + _fusionChip.SideText);
                    }
                }
                // reset the status
                ResetCommandStatus(RESET_HI);

                // execute the PIF command which will issue the reset
                byte[] dataPart = { (byte)_applicationCmd.RESET_HI, 3, 0 }; // write byte 3 instead of 0 to enable AND LPF current source.
                // The status bit 64 is cleared before the reset is sent, so a stale
                // acknowledgement cannot end the wait early.
                Execute(ePIF_CMD.APPLICATION_CMD, dataPart);

                if (waitForAcknowlegment)
                {
                    // In Aloha firmware 2.0, the start activitites are done immediately. The next PIF command will be stuck in the pif program rom until the start activities are done.
                    // Hence the next pif command will wait for the most of the system to be initialized.
                    int systemStartupTime = 500; //The startupTime was before 50ms, but then lots of sounds occurs after the setSetting and first WriteInputLevel
                    // The firmware holds the next PIF command until start-up finishes, so this
                    // sleep happens before any status poll. Total worst-case wait is 500 ms plus
                    // the retries in WaitAcknowledgement.
                    Thread.Sleep(systemStartupTime);

                    WaitAcknowledgement(RESET_HI);                   
                }
            }
        }

        /// <summary>
        /// Reset the status commands.
        /// </summary>
        /// <param name="commandStatus">CommandStatus to reset.</param>
        public override void ResetCommandStatus(uint commandStatus)
        {
            // Clears only the requested bits in the status word. For example, status 0x41 with
            // commandStatus 64 is written back as 0x01. The word is then read again to confirm the
            // firmware accepted the change.
            if (!_fusionChip.Simulation)
            {
                uint status = ReadCommandStatus();
                status &= ~(commandStatus);

                // Turn off updload of shortcuts
                _PIFRam.SetInvalid();

                // This goes through the local layout object that was just marked invalid, so the
                // write sends only the status word.
                _PIFRam.Fixed.Software_fixed.WindowMcx_fixed_mmi.Pif_command_status.RawValue.Scalar = status;
                _fusionChip.WriteRam(_PIFRam, bWriteUntilAccess: true);

                status = ReadCommandStatus();
                uint commandErrorStatus = status & commandStatus;
                // A bit that is still set after the write-back means the firmware did not accept
                // the reset, and this throws.
                if (commandErrorStatus > 0)
                {
                    string errorText = $"Reset PIF acknowledge error \"{commandErrorStatus.ToString()}\"";
                    throw new MiscChipException(errorText, eMISC_ERRORS.PIF_CMD_RESET_ACKNOWLEDGE_ERROR);
                }
            }
        }

        /// <summary>
        /// Reads Pif Command status
        /// </summary>
        /// <returns>Pif Command Status</returns>
        public override uint ReadCommandStatus()
        {
            uint status = base.ReadCommandStatus();
            // Starts at a nonzero value. It is replaced below by the value read from RAM.
            uint errorstatus = 1; //Update incase old firmaware wehre the presence is missing.

            // Filled once with the RAM attributes of the default FirmwarePIFCommand effect state.
            // Later calls reuse the list.
            if (PifCommandStatusAttributes.Count == 0)
            {
                Effect pifCommand = _alohaChip.IGeneralPurpose.GetIEffect("FirmwarePIFCommand") as Effect;
                EffectState defaultState = pifCommand.GetEffectState("PIFCommand_Default");
                defaultState.AddAudibleAttributesInList(PifCommandStatusAttributes, false, eMEMORY_TYPE.EEPROM);
            }

            _fusionChip.ReadRAMAttributes(PifCommandStatusAttributes);

            // The status value from the base call is discarded. The value read into the chip's RAM
            // image takes its place.
            status = ((Belverio.MemoryMaps.ALOHA23.LogicalRamLayout)_alohaChip.Ram).Fixed.Software_fixed.WindowMcx_fixed_mmi.Pif_command_status.RawValue.Scalar;
            Log.DebugFlow("PIF command status \"0x" + status.ToString("X6") + "\" " + _fusionChip.SideText);

            errorstatus = ((Belverio.MemoryMaps.ALOHA23.LogicalRamLayout)_alohaChip.Ram).Fixed.Software_fixed.WindowMcx_fixed_mmi.Pif_command_error.RawValue.Scalar;

            // A nonzero error word is only logged and is not returned to the caller.
            if (errorstatus != 0)
            {
               Log.DebugFlow("PIF Error status \"0x" + errorstatus.ToString("X6") + "\" " + _fusionChip.SideText);
            }

                return status;
        }

        /// <summary>
        /// Reads the special Pif command status, i.e. the mute state of the button
        /// </summary>
        /// <returns>Special Pif Command Status</returns>
        public override uint ReadSpecialCommandStatus()
        {
            // Starts from the base status, then ORs in either MUTE or UNMUTE and never clears a
            // bit. A caller should test only the bit it is waiting for.
            uint status = base.ReadSpecialCommandStatus();

            if (!_fusionChip.Simulation)
            {
                // The attribute list is built once with the button mute flag, so each later call
                // reads just that one attribute.
                if (PifCommandSpecialStatusAttributes.Count == 0)
                {
                    PifCommandSpecialStatusAttributes.Add(((Belverio.MemoryMaps.ALOHA23.LogicalRamLayout)_alohaChip.Ram).Fixed.Software_fixed.WindowMcx_fixed_mmi.Button_mute_activated);
                }

                _fusionChip.ReadRAMAttributes(PifCommandSpecialStatusAttributes);

                if (((Belverio.MemoryMaps.ALOHA23.LogicalRamLayout)_alohaChip.Ram).Fixed.Software_fixed.WindowMcx_fixed_mmi.Button_mute_activated.RawValue.Scalar == 1)
                {
                    status |= MUTE;
                }
                else
                {
                    status |= UNMUTE;
                }
                Log.DebugFlow("PIF command status \"0x" + status.ToString("X6") + "\" " + _fusionChip.SideText);
            }

            return status;
        }

        /// <summary>
        /// Waits for an aknowledgement i.e. the command status to be set for the commandStatus flags
        /// </summary>
        /// <param name="commandStatus">CommandStatus flags like AUDIOCONTROL_STREAMING_STARTED</param>
        public override void WaitAcknowledgement(uint commandStatus)
        {
            // Sets the poll interval for every later call. With N retries the loop polls N+1
            // times, sleeping 350 ms between polls.
            _waitRetryWaitTime = 350;

            if (!_fusionChip.Simulation)
            {
                int count = _numberOfRetrys;
                uint status = 0;
                while (count >= 0)
                {
                    try
                    {
                        // Mute and unmute acknowledgements come from the special status read.
                        // Every other flag comes from the normal command status.
                        if (commandStatus == MUTE || commandStatus == UNMUTE)
                        {
                            status = ReadSpecialCommandStatus();
                        }
                        else
                        {
                            status = ReadCommandStatus();
                        }
                    }
                    catch (Lego2Exception e)
                    {
                        // Lego2 read errors are ignored until the final attempt, where they are
                        // wrapped in a MiscChipException.
                        if (count == 0)
                        {
                            string eText = $"Lego2mm2 error, Error type = \"{e.ErrorType.ToString()}\"";
                            throw new MiscChipException(eText, eMISC_ERRORS.LEGO2MM2_ERROR, (int)e.ErrorType, e);
                        }
                    }
                    catch (CommunicationException e)
                    {
                        // Do not retry if read ram errors occur.
                        if (e.CommunicationError == eCOMMUNICATION_ERRORS.ERR_READ_RAM)
                        {
                            throw e;
                        }
                        else if (count == 0)
                        {
                            throw e;
                        }
                    }
                    // Any one of the requested bits is enough to end the wait.
                    if ((commandStatus & status) > 0)
                    {
                        break;
                    }
                    Thread.Sleep(_waitRetryWaitTime);
                    count--;
                }
                // The counter only drops below zero when every poll ran without seeing the bits.
                if (count < 0)
                {
                    string eText = "Time out waiting for aknowledgment; commandStatus: " + commandStatus;
                    throw new MiscChipException(eText, eMISC_ERRORS.UNKNOWN);
                }
            }
        }

        /// <summary>
        /// Updates the shadow registers to ensure they are in sync with the nobatt/battery programs.
        /// </summary>
        public override void UpdateShadowRegisters()
        {
            if (!_fusionChip.Simulation)
            {
                if (((int)Globals.LogFlags & (int)eLOG_FLAGS.HARDWARE) > 0) 
                {
                    if (Evvonex.Common.Log.IsInfoEnabled)
                    {
                        Log.DetailedFlow("Execute PIF command: {0} 0 0 1 {1} to update the shadow registers", 
                            ePIF_CMD.CHANGE_PROGRAM.ToString(), _fusionChip.SideText);
                    }
                }
                // The CHANGE_PROGRAM command is used with flag 1 to refresh the shadow registers
                // rather than to switch programs.
                byte[] dataPart = { 0, 0, 1 }; // byte 0: no battery; byte 1: preset 0; byte 2: 1 => Update the shadow registers
                Execute(ePIF_CMD.CHANGE_PROGRAM, dataPart);
            }
        }

        /// <summary>
        /// Demonstrate audible indicator
        /// </summary>
        /// <param name="indicator"></param>
        public override void DemonstrateAudibleIndicator(eAUDIBLE_INDICATOR indicator)
        {
            // Three indicators use firmware codes that differ from their enum values. Every other
            // indicator is sent with its enum value cast to a byte.
            switch (indicator)
            {
                // Some indicators have different code in aloha23 (so far only a few)
                case eAUDIBLE_INDICATOR.PRE_BATTERY:
                    {
                        // demonstrate audible pre battery indicator
                        DemonstrateIndicator((byte)_applicationCmd.DEMONSTRATE_AUDIBLE_INDICATORS, 23);
                    } break;
                case eAUDIBLE_INDICATOR.FINAL_BATTERY:
                    {
                        // demonstrate audible final battery indicator
                        DemonstrateIndicator((byte)_applicationCmd.DEMONSTRATE_AUDIBLE_INDICATORS, 24);
                    } break;
                case eAUDIBLE_INDICATOR.PREFERRED_VOLUME:
                    {
                        // demonstrate audible PREFERRED_VOLUME indicator
                        DemonstrateIndicator((byte)_applicationCmd.DEMONSTRATE_AUDIBLE_INDICATORS, 21);
                    } break;
                // All the rest are called as expected.
                default:
                    {
                        DemonstrateIndicator((byte)_applicationCmd.DEMONSTRATE_AUDIBLE_INDICATORS, (byte)indicator);
                    } break;
            }
        }
    }
}
