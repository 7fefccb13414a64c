/*
 * Adapts the generic PIF command handling to the Aloha22 chip by mapping its command codes to the
 * Aloha22 enums and reaching the command status words through the Aloha22 RAM layout. A command
 * follows a fixed order: clear the status bit it will use, write the command through Execute, then
 * poll that bit until the firmware sets it or the retries run out. ReadCommandStatus and
 * ReadSpecialCommandStatus fill their attribute lists on first use and read them into the chip's
 * RAM layout, so later calls reuse the same lists. Every chip access is skipped when the chip is
 * in simulation.
 */
using System.Threading;
using Evvonex.Common;
using Belmerex.Lego2mm2;
using Belverio.MemoryMaps.ALOHA22.RegionExt_ram;
using Belverio.MemoryMaps.ALOHA22;

namespace Fusion.Aloha22
{
    /// <summary>
    /// Sets the base class's application command codes to the Aloha22 firmware values so shared
    /// code sends numbers this chip understands.
    /// </summary>
    internal class PifApplicationCommand : Fusion.PifApplicationCommand
    {
        internal PifApplicationCommand()
        {
            _UPDATE_MODE_CACHE = (int)eAPPLICATION_PIF_CMD.UPDATE_MODE_CACHE;
            _DEMONSTRATE_AUDIBLE_INDICATORS = (int)eAPPLICATION_PIF_CMD.DEMO_AUD_IND;
            _REGION_EEPROM_TO_RAM = (int)eAPPLICATION_PIF_CMD.REGION_EEPROM_TO_RAM;
            _RESET_RECORDED_DATA = (int)eAPPLICATION_PIF_CMD.RESET_RECORDED_DATA;
        }
    }

    /// <summary>
    /// Only the reset streaming code is remapped here, and the other platform codes keep their base
    /// values.
    /// </summary>
    internal class PifPlatformCommand : Fusion.PifPlatformCommand
    {
        internal PifPlatformCommand()
        {
            _RESET_STREAMING = (int)eALOHA22_PLATFORM_PIF_CMD.RESET_STREAMING;
        }
    }
    
    // Command status shared memory size is 3 byte unit slots
    internal class PIFCommandsAloha22 :PIFCommands
    {
        /// <summary>
        /// The same object as the base _fusionChip, cast once so Aloha22 members such as
        /// IGeneralPurpose and its RAM layout can be reached without repeated casts.
        /// </summary>
        private Aloha22Chip _alohaChip;
        /// <summary>
        /// Scratch RAM layout used only to write the command status word, kept apart from the
        /// chip's own Ram layout that the read paths fill.
        /// </summary>
        private Belverio.MemoryMaps.ALOHA22.LogicalRamLayout _PIFRam;

        public PIFCommandsAloha22(FusionChip fusionChip) : base(fusionChip)
        {
            _alohaChip = (Aloha22Chip)fusionChip;
            PifCommandStatusAttributes = new AttributeList();
            PifCommandSpecialStatusAttributes = new AttributeList();
            _PIFRam = new Belverio.MemoryMaps.ALOHA22.LogicalRamLayout();
            _applicationCmd = new PifApplicationCommand();
            _platformCmd = new PifPlatformCommand();
        }

        #region Commands       

        public override void Reset(bool waitForAcknowlegment)
		{
            if(!_fusionChip.Simulation)
            {
				if( ((int)Globals.LogFlags & 32 ) > 0 &&
                    Log.IsInfoEnabled )
				{
					Log.DetailedFlow( "Execute PIF command: " +
						_applicationCmd.GetName( _applicationCmd.RESET_HI ) + " " + 
                        _fusionChip.SideText );
				}

				// Clears the APPLICATION bit first so the wait below can only be satisfied by the
				// firmware acknowledging this reset, not by a bit left over from an earlier
				// command.
				ResetCommandStatus( (uint)eALOHA22_PIF_COMMAND_BITS.APPLICATION );

				// Three bytes, matching the three byte slots of the command status memory: command
				// code, timeout 3, and a zero byte.
				byte[] commandData = 
				{
					(byte)_applicationCmd.RESET_HI,   // Command to execute
					3,   // Timeout
					0
				};

                //if reset program number is to be changed put the program number (indexed from 0) in the first byte and set flag bits 
                //since the same shared pif memory is used for writing logging data during simulation
				Execute( ePIF_CMD.APPLICATION_CMD, commandData );
																					   
				if( waitForAcknowlegment )
				{
					// Gives the chip half a second before polling begins, which also uses up none
					// of the retries while it restarts.
					Thread.Sleep(500);       
					WaitAcknowledgement( (uint)eALOHA22_PIF_COMMAND_BITS.APPLICATION );
				}
            }
		}

		// Must reset bits in PIF_COMMAND_STATUS if chip reset is made
		public override void ResetCommandStatus( uint commandStatus )
		{
            if(!_fusionChip.Simulation)
            {
				// Read pif command staus (to make it doesnt affect other bits)
				uint status = ReadCommandStatus();

				// remember to clear command status in firmware!
				status &= ~commandStatus;
                // The scratch layout is invalidated and only the status field is assigned before
                // it is written to RAM.
                _PIFRam.SetInvalid();
				_PIFRam.Fixed.Software_fixed.WindowMcx_fixed_mmi.Pif_command_status.RawValue.Scalar =
					status;

				_fusionChip.WriteRam( _PIFRam, true );

				// Verify write of command status
				status = ReadCommandStatus();
				if( ( status & (int)commandStatus ) > 0 )
				{
					string msg = string.Format( "Reset PIF acknowledge error \"{0}\"",
						( status & commandStatus ).ToString() );
					throw new MiscChipException( msg,
											( eMISC_ERRORS.PIF_CMD_RESET_ACKNOWLEDGE_ERROR ), 0 );
				}
            }
		}

		// Return hardware status from segment status register (20bit).
        public override uint ReadCommandStatus()
		{
            uint globalStatus = base.ReadCommandStatus();
            uint ErrorStatus = (uint)eALOHA22_PIF_COMMAND_STATUS_ERROR_BITS.APPLICATION;

            // The attribute list is built from the FirmwarePIFCommand effect's default state only
            // on the first call and reused afterwards.
            if (PifCommandStatusAttributes.Count == 0)
            {
                Fusion.Effects.Effect effect = _alohaChip.IGeneralPurpose.GetIEffect("FirmwarePIFCommand") as Fusion.Effects.Effect;
                Fusion.Effects.EffectState effectState = effect.GetEffectState("PIFCommand_Default");
                effectState.AddAudibleAttributesInList(PifCommandStatusAttributes, false, eMEMORY_TYPE.EEPROM);
            }


            // The read fills the chip's shared Ram layout, and both the status and error words are
            // then taken from there.
            _fusionChip.ReadRAMAttributes(PifCommandStatusAttributes);

            globalStatus = ((Belverio.MemoryMaps.ALOHA22.LogicalRamLayout)_alohaChip.Ram).Fixed.Software_fixed.WindowMcx_fixed_mmi.Pif_command_status.RawValue.Scalar;
            Log.DebugFlow("PIF command status \"0x" + globalStatus.ToString("X6") + "\" " + _fusionChip.SideText);

            ErrorStatus = ((Belverio.MemoryMaps.ALOHA22.LogicalRamLayout)_alohaChip.Ram).Fixed.Software_fixed.WindowMcx_fixed_mmi.Pif_command_error.RawValue.Scalar;

            // The error word is only logged, not thrown or returned, so callers see only the
            // status word.
            if (ErrorStatus != 0)
            {
                Log.DebugFlow("PIF Error status \"0x" + ErrorStatus.ToString("X6") + "\" " + _fusionChip.SideText);
            }            
            
            return globalStatus;
		}

        public override uint ReadSpecialCommandStatus()
        {
            uint statusReturn = base.ReadSpecialCommandStatus();

            if (!_fusionChip.Simulation)
            {
                // The mute flag attribute is added once and read on every later call.
                if (PifCommandSpecialStatusAttributes.Count == 0)
                {
                    PifCommandSpecialStatusAttributes.Add(((Belverio.MemoryMaps.ALOHA22.LogicalRamLayout)_alohaChip.Ram).Fixed.Software_fixed.WindowMcx_fixed_mmi.Button_mute_activated);
                }

                _fusionChip.ReadRAMAttributes(PifCommandSpecialStatusAttributes);
                // A flag value of 1 adds MUTE to the result and any other value adds UNMUTE, so in
                // hardware mode exactly one of the two is ORed into the base value.
                if (((Belverio.MemoryMaps.ALOHA22.LogicalRamLayout)_alohaChip.Ram).Fixed.Software_fixed.WindowMcx_fixed_mmi.Button_mute_activated.RawValue.Scalar == 1)
                {
                    statusReturn |= MUTE;
                }
                else
                {
                    statusReturn |= UNMUTE;
                }

                Log.DebugFlow("PIF command status \"0x" + statusReturn.ToString("X6") + "\" " + _fusionChip.SideText);
            }

            return statusReturn;
        }

		// Wait for chip to aknowledge last PIF command.
		public override void WaitAcknowledgement( uint commandStatus )
		{
            if (!_fusionChip.Simulation)
            {
                // Allows _numberOfRetrys + 1 polls, with the counter running down to 0.
                int numOfRetrys = _numberOfRetrys;
                uint hwStatus = 0;

                for (; numOfRetrys >= 0; numOfRetrys--)
                {
                    try
                    {
                        // MUTE and UNMUTE are answered by the button mute flag rather than the
                        // command status word, so they use the special read.
                        if (commandStatus == MUTE || commandStatus == UNMUTE)
                        {
                            hwStatus = ReadSpecialCommandStatus();
                        }
                        else
                        {
                            hwStatus = ReadCommandStatus();
                        }
                    }
                    catch (Lego2Exception l2Ex)
                    {
                        // A Lego2 error is retried while polls remain and is wrapped in a
                        // MiscChipException only on the last attempt.
                        if (numOfRetrys == 0)
                        {
                            string comment = string.Format("Lego2mm2 error, Error type = \"{0}\"",
                                                                  l2Ex.ErrorType.ToString());
                            throw new MiscChipException(comment, eMISC_ERRORS.LEGO2MM2_ERROR, (int)l2Ex.ErrorType, l2Ex);
                        }
                    }
                    catch (CommunicationException commEx)
                    {
                        // A RAM read failure is rethrown at once without retrying, and other
                        // communication errors are rethrown only on the last attempt.
                        if (commEx.CommunicationError == eCOMMUNICATION_ERRORS.ERR_READ_RAM)
                            throw commEx;

                        if (numOfRetrys == 0)
                            throw commEx;
                    }

                    // Any one of the requested bits being set counts as the acknowledgement and
                    // ends the loop before the sleep.
                    if ((commandStatus & hwStatus) > 0)
                    {
                        break;
                    }
                    Thread.Sleep(_waitRetryWaitTime);
                }

                // The counter only drops below zero when every poll finished without a match,
                // which is reported as a timeout.
                if (numOfRetrys < 0)
                {
                    string str = "Time out waiting for aknowledgment";
                    throw new MiscChipException(str, eMISC_ERRORS.UNKNOWN);
                }
            }
		}
        #endregion
    }
}
