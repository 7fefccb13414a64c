using System;
using System.Threading;
using Evvonex.Common;
using Evvonex.Model.BaseTypes;
using Belverio.MemoryMaps.ALOHA04;
using Evvonex.Model.Aloha04Net;
using Evvonex.ModelNet;
using Belmerex.Lego2mm2;
using LogicalRamLayout = Belverio.MemoryMaps.ALOHA04.LogicalRamLayout;

namespace Fusion.Aloha04
{
    /// <summary>
    /// Sends PIF commands to an Aloha04 chip and polls the chip's command status word in RAM to
    /// tell when a command has been acknowledged.
    /// </summary>
    class PIFCommandsAloha04 : PIFCommands
    {
		
		#region Data Members
		private Aloha04Chip _alohaChip;

		/// <summary>
		/// The Pif RAM are used to hold intermediate values during reading from/ writing to RAM for Pif commands.
		/// </summary>		
		private LogicalRamLayout _PIFRam;

		#endregion

        
        public PIFCommandsAloha04(FusionChip fusionChip) : base(fusionChip)
        {
            _alohaChip 	            		= (Aloha04Chip)fusionChip;
			PifCommandStatusAttributes	 	= new AttributeList();
			PifCommandSpecialStatusAttributes 	= new AttributeList();
			
			// The Pif RAM are used to temporary store values from the RAM map
			_PIFRam							= new LogicalRamLayout();
        }

        /// <summary>
        /// When the chip is in simulation mode nothing is sent and nothing is waited for.
        /// </summary>
        public override void Reset(bool waitForAcknowlegment)
		{
			if (!_fusionChip.Simulation)
			{	
				if ((Globals.LogFlags & eLOG_FLAGS.FUSION_PIF) > 0  && Log.IsInfoEnabled)
				{
					Log.DetailedFlow("Execute PIF command: {0} {1}", this._applicationCmd.GetName(this._applicationCmd.RESET_HI), _fusionChip.SideText);
				}

				// Clears status bit 64 before sending, so that a stale bit from an earlier reset
				// cannot be taken as the acknowledgement of this one.
				ResetCommandStatus(RESET_HI);
				// pack command and parameters in a byte array
				byte[] pifCmdBuffer = new byte[]
				           {(byte)this._applicationCmd.RESET_HI,
				           3,
				           0
				           };
				

				Execute(ePIF_CMD.APPLICATION_CMD, pifCmdBuffer);
				if (waitForAcknowlegment)
				{				
					// The fixed half-second pause gives the chip time to reset before polling
					// begins; WaitAcknowledgement then adds its own retries on top of this.
					System.Threading.Thread.Sleep(500);//wait for reset
					WaitAcknowledgement(RESET_HI);
				}			
			}
		 
		}
		#region	Command status
		/// <summary>
		/// Resets the specified command status flag
		/// </summary>		
		/// <param name="commandStatus"></param>
		public override void ResetCommandStatus(uint commandStatus)
		{
			if (!_fusionChip.Simulation)
			{
				// Read-modify-write: only the bits in commandStatus are cleared, and every other
				// status bit keeps the value just read.
				uint status = ReadCommandStatus();
				status &= ~ commandStatus;
				// The scratch layout is invalidated first so that only the status field set next
				// is valid, which keeps this write down to that one field.
				_PIFRam.SetInvalid();
				_PIFRam.Fixed.Software_fixed.WindowMcx_fixed_mmi.Pif_command_status.RawValue.Scalar =status;
				_fusionChip.WriteRam(_PIFRam,true);
				// Reads the status back to confirm that the chip really cleared the bits; any of
				// them still set raises a reset-acknowledge error.
				status = ReadCommandStatus();
				uint commandStatusError = status & commandStatus; // Read the appropriate status flags in the status value
				if (commandStatusError > 0)
				{
					string msg = String.Format("Reset PIF acknowledge error \"{0}\"", commandStatusError.ToString());
					throw new MiscChipException(msg, eMISC_ERRORS.PIF_CMD_RESET_ACKNOWLEDGE_ERROR, 0);
				}
			}
		}


		/// <summary>
		/// 	Gets the current command status of the PIF command
		/// </summary>
		public override uint ReadCommandStatus()
		{
			uint status = base.ReadCommandStatus();
			uint illegalParameterErrorFlagSet = 1; // The illegal parameter error bit is set in the unneeded pifStatus
			// The attribute list is built once, on the first call, and reused after that; it stays
			// empty until the default PIF command state has been loaded into it.
			if (PifCommandStatusAttributes.Count == 0) 
			{
				// we need to read the reset complete flag and pif_command_status, it is in the default adult layout
				Fusion.Effects.Effect gp = (_alohaChip.IGeneralPurpose.GetIEffect("FirmwarePIFCommand") as Fusion.Effects.Effect) ;
				Fusion.Effects.EffectState FirmwarePIFCommand = gp.GetEffectState("PIFCommand_Default");
				FirmwarePIFCommand.AddAudibleAttributesInList(PifCommandStatusAttributes, false, eMEMORY_TYPE.EEPROM);
            }            
			_fusionChip.ReadRAMAttributes(PifCommandStatusAttributes);
            
		    // The value returned by the base class is always overwritten here by the status just
		    // read from RAM.
		    status
				= (_alohaChip.Ram as LogicalRamLayout).Fixed.Software_fixed.WindowMcx_fixed_mmi.Pif_command_status.RawValue.Scalar;
			Log.DebugFlow("PIF command status \"0x{0}\" {1}", status.ToString("X6"), _fusionChip.SideText);
			// A non-zero PIF error word is only logged; it does not change the returned status and
			// does not throw.
			illegalParameterErrorFlagSet 
				= (_alohaChip.Ram as LogicalRamLayout).Fixed.Software_fixed.WindowMcx_fixed_mmi.Pif_command_error.RawValue.Scalar;
			if (illegalParameterErrorFlagSet != 0)
			{
				Log.DebugFlow("PIF Error status \"0x{0}\" {1}", illegalParameterErrorFlagSet.ToString("X6"), _fusionChip.SideText);
			}
            return status;
		}

		// Checking for special pif_command_status Check the button_mute_activated and delivers a pif_command_status with/without this bit set
		public override uint ReadSpecialCommandStatus()
		{
			uint status = base.ReadSpecialCommandStatus();	
			
			if (!_fusionChip.Simulation)
			{
				if (PifCommandSpecialStatusAttributes.Count == 0)
				{
					PifCommandSpecialStatusAttributes.Add((_alohaChip.Ram as LogicalRamLayout).Fixed.Software_fixed.WindowMcx_fixed_mmi.Button_mute_activated);
				}				
				_fusionChip.ReadRAMAttributes(PifCommandSpecialStatusAttributes);
				// Exactly one of MUTE or UNMUTE is always OR-ed into the status, so a wait on
				// either flag finishes as soon as the read succeeds.
				if ((_alohaChip.Ram as LogicalRamLayout).Fixed.Software_fixed.WindowMcx_fixed_mmi.Button_mute_activated.RawValue.Scalar == 1)
				{
					status |= MUTE;
				}
                else
                {
                    status |= UNMUTE;
                }
				Log.DebugFlow("PIF command status \"0x{0}\" {1}", status.ToString("X6"), _fusionChip.SideText);
			}
            return status;
		}
		#endregion
	
		/// <summary>
		/// Polls up to _numberOfRetrys + 1 times, sleeping _waitRetryWaitTime between reads, until
		/// any bit of commandStatus shows up in the status. For example, 3 retries give 4 reads.
		/// </summary>
		public override void WaitAcknowledgement (uint commandStatus)
		{						
			if (!this._fusionChip.Simulation)
			{
				// Wait for the action to be performed, the status flag to be set
				int numberOfRetries = _numberOfRetrys;
				uint result = 0;
				while(numberOfRetries >= 0)
				{
					try
					{
                        // MUTE and UNMUTE are read from the button-mute flag; every other command
                        // bit is read from the normal status word.
                        if (commandStatus == MUTE || commandStatus == UNMUTE)
						{
							result = ReadSpecialCommandStatus();
						}
						else
						{
							result = ReadCommandStatus();
						}
					}
					catch (Lego2Exception ex)
					{					
						if (numberOfRetries == 0)
						{
							string msg = String.Format("Lego2mm2 error, Error type = \"{0}\"", ex.ErrorType.ToString());
							throw new MiscChipException(msg, eMISC_ERRORS.LEGO2MM2_ERROR, (int)ex.ErrorType, ex);
						}
					}
					catch (CommunicationException exe)
					{
						// A RAM read error is rethrown at once without retrying. Other
						// communication errors are retried and are rethrown only on the last
						// attempt.
						if (exe.CommunicationError == eCOMMUNICATION_ERRORS.ERR_READ_RAM) 
						{
							throw exe;// We don't want to wait for reading RAM errors
						}
						if (numberOfRetries == 0)
						{
							throw exe;						
						}
					}
                        // If the read threw and was swallowed, result still holds the previous
                        // value, so a bit seen earlier could still end the wait.
                        if ((commandStatus & result) > 0) // if true then it has been acknowledged, so we will stop waiting
                        {
                            break;
                        }
				
					Thread.Sleep(_waitRetryWaitTime);
					numberOfRetries--;
				}
				// The counter only drops below zero when every attempt has run without a match.
				if (numberOfRetries < 0)
				{
					string msg = "Time out waiting for aknowledgment";
					throw new MiscChipException(msg, eMISC_ERRORS.UNKNOWN);			
				}				
			}
		}
    }
}
