/*
 * Sends PIF commands to an ALOHA01 chip. Each command clears its command status bit, sends the
 * command through the base Execute, and then polls until the chip sets that bit again. Status is
 * read as RAM attributes into the chip's RAM layout. Most commands use the command status word,
 * while mute commands use a mute flag that is mapped to the MUTE or UNMUTE bit. The attribute
 * lists are built on first read and reused after that. Reset, status clearing and waiting do
 * nothing while the chip is in simulation.
 */
using Belverio.MemoryMaps.ALOHA01;

using Fusion;
using Fusion.Effects;

using Evvonex.Common;


namespace Fusion.Aloha01
{
    /// <summary>
    /// Defines a list of commponly used commands to the PIF system in the ALOHA01s.
    /// </summary>
    internal class PIFCommandsAloha01 : PIFCommands
    {
        /// <summary>
        /// The same chip as the base _fusionChip, held as Aloha01Chip to reach its ALOHA01 RAM
        /// layout and effects.
        /// </summary>
        private Aloha01Chip _alohaChip;
        /// <summary>
        /// Scratch layout used only by ResetCommandStatus to write the cleared status word.
        /// </summary>
        private LogicalRamLayout _PIFRam;

        /// <summary>
        /// Contrutor for the PIF class.
        /// </summary>
        public PIFCommandsAloha01(FusionChip fusionChip)
            : base(fusionChip)
        {
            // Throws InvalidCastException unless the chip passed in is an Aloha01Chip.
            _alohaChip = (Aloha01Chip)fusionChip;

            // Both lists start empty and are filled on first use by the two status readers, so
            // their Count checks build each list only once.
            PifCommandStatusAttributes = new AttributeList();
            PifCommandSpecialStatusAttributes = new AttributeList();
            _PIFRam = new LogicalRamLayout();
        }

        /// <summary>
        /// This method reset the chip.
        /// <param name="waitForAcknowlegment">If true the method waits for acknowlegment.</param>
        /// </summary>
        public override void Reset(bool waitForAcknowlegment)
        {
            if (!_fusionChip.Simulation)
            {
                if (((int)Globals.LogFlags & (int)eLOG_FLAGS.PIF_COMMANDS) > 0 && Log.IsInfoEnabled)
                {
                    Log.DetailedFlow("Execute PIF command: {0} {1} ", ePIF_CMD.RESET.ToString(), _fusionChip.SideText);
                }

                // RESET_HI is cleared first so that WaitAcknowledgement only succeeds once the
                // chip sets it again after this reset.
                ResetCommandStatus(RESET_HI);

                byte[] data = new byte[1] { 0x02 }; // PIF_RESET_HI_RESET
                Execute(ePIF_CMD.RESET, data);

                if (waitForAcknowlegment)
                {
                    // A fixed 500 ms pause comes before polling, and WaitAcknowledgement then adds
                    // its own retry time.
                    System.Threading.Thread.Sleep(500);
                    WaitAcknowledgement(RESET_HI);
                }
            }
        }

        /// <summary>
        /// This method resets the PIF command status bits.
        /// </summary>
        /// <param name="commandStatus">Command status bit</param>
        public override void ResetCommandStatus(uint commandStatus)
        {
            // No error handling when simulating
            if (!_fusionChip.Simulation)
            {
                // This is a read-modify-write that clears only the requested bits and keeps the
                // others. Example: status 0x42 with commandStatus 0x40 writes 0x02.
                uint commandStatusSave = ReadCommandStatus();

                commandStatusSave &= ~commandStatus;

                // The scratch layout is invalidated before this one field is set, and then the
                // layout is written to RAM.
                _PIFRam.SetInvalid();
                _PIFRam.Fixed.Software_fixed.WindowMcx_fixed_mmi.Pif_command_status.RawValue.Scalar = commandStatusSave;

                _fusionChip.WriteRam(_PIFRam, true);

                // Check for proper acknoledge
                commandStatusSave = ReadCommandStatus();

                // The status is read back after the write. Any requested bit that is still set
                // raises an error, and the leftover bits appear in decimal in the message.
                uint value = commandStatusSave & commandStatus;
                if (value > 0)
                {
                    string inside = string.Format("Reset PIF acknowledge error \"{0}\"", value.ToString());
                    throw new MiscChipException(inside, eMISC_ERRORS.PIF_CMD_RESET_ACKNOWLEDGE_ERROR, 0);
                }
            }
        }

        /// <summary>
        /// This method read command status. Returns command status
        /// </summary>
        public override uint ReadCommandStatus()
        {
            uint commissionStatus;

            // The base method throws CommunicationException if the chip is disconnected and not
            // simulating; its return value of 0 is discarded.
            base.ReadCommandStatus();

            uint readValue = 1;

            // The list is built once from the "PIFCommand_Default" state of the
            // "FirmwarePIFCommand" effect.
            if (PifCommandStatusAttributes.Count == 0)
            {
                Effect pifEffect = _alohaChip.IGeneralPurpose.GetIEffect("FirmwarePIFCommand") as Fusion.Effects.Effect;
                EffectState pifState = pifEffect.GetEffectState("PIFCommand_Default");
                pifState.AddAudibleAttributesInList(PifCommandStatusAttributes, false, eMEMORY_TYPE.EEPROM);
            }

            // This read fills _alohaChip.Ram, and the status and error words are taken from it
            // below.
            _fusionChip.ReadRAMAttributes(PifCommandStatusAttributes);


            commissionStatus = (_alohaChip.Ram as LogicalRamLayout).Fixed.Software_fixed.WindowMcx_fixed_mmi.Pif_command_status.RawValue.Scalar;
            Log.DebugFlow("PIF command status \"0x{0}\" {1}", commissionStatus.ToString("X6"), _fusionChip.SideText);

            // The error word is only logged when it is nonzero and does not change the returned
            // status.
            readValue = (_alohaChip.Ram as LogicalRamLayout).Fixed.Software_fixed.WindowMcx_fixed_mmi.Pif_command_error.RawValue.Scalar;

            if (readValue != 0)
            {
                Log.DebugFlow("PIF Error status \"0x{0}\" {1}", readValue.ToString("X6"), _fusionChip.SideText);
            }

            return commissionStatus;
        }

        /// <summary>
        /// This method read command status. Returns command status
        /// 
        /// </summary>
        public override uint ReadSpecialCommandStatus()
        {
            // The base returns 0, so when not simulating the result is exactly MUTE (0x10000) or
            // UNMUTE (0x20000); in simulation it is 0.
            uint commissionStatus = base.ReadSpecialCommandStatus();

            if (!_fusionChip.Simulation)
            {
                if (PifCommandSpecialStatusAttributes.Count == 0)
                {
                    PifCommandSpecialStatusAttributes.Add((_alohaChip.Ram as LogicalRamLayout).Fixed.Software_fixed.WindowMcx_fixed_mmi.Button_mute_activated);
                }

                _fusionChip.ReadRAMAttributes(PifCommandSpecialStatusAttributes);


                // Only the exact value 1 counts as muted; any other value gives UNMUTE.
                if ((_alohaChip.Ram as LogicalRamLayout).Fixed.Software_fixed.WindowMcx_fixed_mmi.Button_mute_activated.RawValue.Scalar == 1)
                {
                    commissionStatus |= MUTE;
                }
                else
                {
                    commissionStatus |= UNMUTE;
                }

                Log.DebugFlow("PIF command status \"0x{0}\" {1}", commissionStatus.ToString("X6"), _fusionChip.SideText);
            }

            return commissionStatus;
        }
        
        /// <summary>
        /// This method waits for acknowledgement. 
        /// The chip sets commandstatus to zero when the command is done. 
        /// 
        /// <param name="commandStatus">Command status</param>
        /// </summary>
        public override void WaitAcknowledgement(uint commandStatus)
        {
            // No error handling when simulating
            if (!_fusionChip.Simulation)
            {
                // The loop counts from _numberOfRetrys down to 0 inclusive. With the base defaults
                // of 30 and 250 ms, that is up to 31 reads and about 7.75 s of sleep before timing
                // out.
                int loop = _numberOfRetrys;
                uint pifStatus = 0;

                while (loop >= 0)
                {
                    try
                    {
                        // MUTE and UNMUTE come from the mute flag, not from the status word, so
                        // they are polled through the special read.
                        if (commandStatus == MUTE || commandStatus == UNMUTE)
                        {
                            pifStatus = ReadSpecialCommandStatus();
                        }
                        else
                        {
                            pifStatus = ReadCommandStatus();
                        }
                    }
                    catch (Belmerex.Lego2mm2.Lego2Exception exLego)
                    {
                        // Read failures are ignored on every pass but the last, and pifStatus
                        // keeps the value from the previous pass.
                        if (loop == 0)
                        {
                            string inside = string.Format("Lego2mm2 error, Error type = \"{0}\"", exLego.ErrorType.ToString());
                            throw new MiscChipException(inside, eMISC_ERRORS.LEGO2MM2_ERROR, (int)exLego.ErrorType, exLego);
                        }
                    }
                    catch (CommunicationException exComm)
                    {
                        // this exception must be handledout side in case the RESET command was intended
                        if (exComm.CommunicationError == eCOMMUNICATION_ERRORS.ERR_READ_RAM)
                        {
                            throw exComm;
                        }
                        else if (loop == 0)
                        {
                            // Other communication errors are retried and are thrown only on the
                            // final pass.
                            throw exComm;
                        }
                    }

                    // The wait succeeds as soon as any requested bit is set in the value read.
                    if ((commandStatus & pifStatus) > 0)
                    {
                        break;
                    }

                    System.Threading.Thread.Sleep(_waitRetryWaitTime);
                    loop -= 1;
                }

                // Means the retry has timed out
                if (loop < 0)
                {
                    string inside = "Time out waiting for aknowledgment";
                    throw new MiscChipException(inside, eMISC_ERRORS.UNKNOWN);
                }
            }
        }
    }
}
