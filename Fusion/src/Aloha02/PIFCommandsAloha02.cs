/*
 * Drives PIF commands on the Aloha02 chip by writing and polling the command status word in chip
 * RAM. Reset sends the RESET command and can then wait for the RESET_HI acknowledgement bit.
 * ResetCommandStatus clears the given bits first, so an old acknowledgement isn't taken for a new
 * one. WaitAcknowledgement polls ReadCommandStatus, or ReadSpecialCommandStatus for MUTE and
 * UNMUTE, retrying with a pause between reads. Reset, ResetCommandStatus and WaitAcknowledgement
 * skip all chip access when the chip is in simulation.
 */
using NT=Belverio.MemoryMaps.ALOHA02.Naming;
using Belverio.MemoryMaps.ALOHA02;
using Evvonex.Common;
using IO=System.IO;
using Fusion.Effects;

namespace Fusion.Aloha02
{
	/// <summary>
	/// PIF command functions on Aloha02 chip.
	/// </summary>
	///
	internal class PIFCommandsAloha02 : PIFCommands
	{
		/// <summary>
		/// The same chip object the base class holds, cast so the Aloha02 RAM layout and effects
		/// can be reached.
		/// </summary>
		private Aloha02Chip _alohaChip;
		/// <summary>
		/// Separate RAM layout used by ResetCommandStatus to write the command status word back to
		/// the chip.
		/// </summary>
		private LogicalRamLayout _PIFRam;

		public PIFCommandsAloha02(FusionChip fusionChip) : base(fusionChip)
		{
			_alohaChip = (Aloha02Chip) fusionChip;
			// Both attribute lists start empty and are filled on the first status read.
			PifCommandStatusAttributes = new AttributeList();
			PifCommandSpecialStatusAttributes =	new AttributeList();
			_PIFRam = new LogicalRamLayout();
		}

        public override void Reset(bool waitForAcknowlegment)
		{
			if (!_fusionChip.Simulation)
			{
				if ((Globals.LogFlags & eLOG_FLAGS.HearingInstrument) > 0 && Evvonex.Common.Log.IsInfoEnabled)
				{
					Evvonex.Common.Log.DetailedFlow("Execute PIF command: {0} {1}", ePIF_CMD.RESET.ToString(), _fusionChip.SideText);
				}
				// Clears RESET_HI first so the wait below only succeeds on an acknowledgement from
				// this reset.
				ResetCommandStatus(RESET_HI);

				// Single payload byte passed with the RESET command.
				byte[] buf = { 2 };
				Execute(ePIF_CMD.RESET, buf);

				// If firmware is running, we can wait for an acknowledgement
				// Otherwise we wait for a time for the chip to finish its reset and reinitialize.
                if (waitForAcknowlegment)
				{
					// Fixed 500 ms pause before the status is polled.
					System.Threading.Thread.Sleep(500);
					WaitAcknowledgement(RESET_HI);
                }
            }
        }

		public override void ResetCommandStatus(uint commandStatus)
		{
			if (!_fusionChip.Simulation)
			{
				uint statusValue = ReadCommandStatus();
				// Example: status 0x05 and commandStatus 0x04 give 0x01, so only the requested
				// bits are cleared and the other bits are written back unchanged.
				statusValue = statusValue & ~commandStatus;
                _PIFRam.SetInvalid();
				_PIFRam.Fixed.Software_fixed.WindowMcx_fixed_mmi.Pif_command_status.RawValue.Scalar = statusValue;
				_fusionChip.WriteRam(_PIFRam, true);
				// Read back to check the clear took effect; any requested bit still set raises
				// PIF_CMD_RESET_ACKNOWLEDGE_ERROR.
				statusValue = ReadCommandStatus();

				uint statusResult;
				statusResult = statusValue & commandStatus;
				if (statusResult > 0)
				{
					string message = string.Format("Reset PIF acknowledge error \"{0}\"",statusResult.ToString());
					throw new MiscChipException(message,eMISC_ERRORS.PIF_CMD_RESET_ACKNOWLEDGE_ERROR, 0);
				}
			}
		}

		public override uint ReadCommandStatus()
		{
			// The base result is replaced below by the value read from Aloha02 RAM.
			uint value = base.ReadCommandStatus();
			uint errorValue = 0x01;

			// While the list is still empty it is filled from the PIFCommand_Default state of the
			// FirmwarePIFCommand effect, and later calls reuse it.
			if (PifCommandStatusAttributes.Count == 0)
			{
				Effect ieffect = _alohaChip.IGeneralPurpose.GetIEffect("FirmwarePIFCommand") as Effect;
				EffectState effectState = ieffect.GetEffectState("PIFCommand_Default");

				effectState.AddAudibleAttributesInList(PifCommandStatusAttributes, false, eMEMORY_TYPE.EEPROM);
			}

			// Reads the listed attributes from the chip into the chip's RAM layout, from which the
			// status and error words are then taken.
			_fusionChip.ReadRAMAttributes(PifCommandStatusAttributes);
			value = ((Belverio.MemoryMaps.ALOHA02.LogicalRamLayout) _alohaChip.Ram).Fixed.Software_fixed.WindowMcx_fixed_mmi.Pif_command_status.RawValue.Scalar;

			Evvonex.Common.Log.DebugFlow("PIF command status \"0x{0}\" {1}", value.ToString("X6"), _fusionChip.SideText);

			// A nonzero error word is only logged; the return value is the status word alone.
			errorValue = ((Belverio.MemoryMaps.ALOHA02.LogicalRamLayout) _alohaChip.Ram).Fixed.Software_fixed.WindowMcx_fixed_mmi.Pif_command_error.RawValue.Scalar;
			if (errorValue != 0)
			{
				Evvonex.Common.Log.DebugFlow("PIF Error status \"0x{0}\" {1}", errorValue.ToString("X6"), _fusionChip.SideText);
			}

			return value;
		}

		public override uint ReadSpecialCommandStatus()
		{
			uint value = base.ReadSpecialCommandStatus();

			if (!_fusionChip.Simulation)
			{
			    if (PifCommandSpecialStatusAttributes.Count == 0)
                {
					// Button_mute_activated is the only attribute read for the special status.
					PifCommandSpecialStatusAttributes.Add(((Belverio.MemoryMaps.ALOHA02.LogicalRamLayout)_alohaChip.Ram).Fixed.Software_fixed.WindowMcx_fixed_mmi.Button_mute_activated);
				}

				_fusionChip.ReadRAMAttributes(PifCommandSpecialStatusAttributes);

				// A value of 1 ORs MUTE onto the base value; any other value ORs UNMUTE.
				if (((Belverio.MemoryMaps.ALOHA02.LogicalRamLayout)_alohaChip.Ram).Fixed.Software_fixed.WindowMcx_fixed_mmi.Button_mute_activated.RawValue.Scalar == 1)
				{
					value |= MUTE;
				}
				else
				{
					value |= UNMUTE;
				}

				Evvonex.Common.Log.DebugFlow("PIF command status \"0x{0}\" {1}", value.ToString("X6"), _fusionChip.SideText);
            }

			return value;
        }

        // Wait for acknowledgment in the PIFCommandStatus register.
        // Also, check for errors in the communications with the chip
        // and retry a desired number of times before giving up!

        public override void WaitAcknowledgement(uint commandStatus)
		{
			if (!_fusionChip.Simulation)
			{
				// The loop runs _numberOfRetrys + 1 times. For example, 3 retries allow 4 reads,
				// with a _waitRetryWaitTime pause after each read that lacks the bit.
				int retryCount = _numberOfRetrys;
				uint statusValue = 0;

				for (; retryCount >= 0; retryCount--)
				{
					try
					{
						// MUTE and UNMUTE are read through the special status; every other bit is
						// read through the command status word.
						if ((commandStatus == MUTE) || (commandStatus == UNMUTE))
						{
							statusValue = ReadSpecialCommandStatus();
						}
						else
						{
							statusValue = ReadCommandStatus();
						}
					}
					catch (Belmerex.Lego2mm2.Lego2Exception e)
					{
						// Interface errors are ignored until the last attempt and then wrapped in
						// a MiscChipException carrying the error type.
						if (retryCount == 0)
						{
							string errorMessage = string.Format("Lego2mm2 error, Error type = \"{0}\"", e.ErrorType.ToString());
							throw new MiscChipException(errorMessage, eMISC_ERRORS.LEGO2MM2_ERROR, (int) e.ErrorType, e);
						}
					}
					catch (CommunicationException e)
					{
						// A RAM read failure is rethrown at once; other communication errors are
						// retried like interface errors.
						if (e.CommunicationError == eCOMMUNICATION_ERRORS.ERR_READ_RAM)
						{
							throw e;
						}
						else if (retryCount == 0)
						{
							throw e;
						}
					}

					// Succeeds when any requested bit is set. After an ignored error, the status
					// value from the previous attempt is tested again.
					if ((commandStatus & statusValue) > 0)
					{
						break;
					}
					System.Threading.Thread.Sleep(_waitRetryWaitTime);
				}

				// retryCount only drops below zero when every attempt ended without a break, and
				// that is reported as a timeout.
				if (retryCount < 0)
				{
					string errorMessage = "Time out waiting for aknowledgment";
					throw new MiscChipException(errorMessage, eMISC_ERRORS.UNKNOWN);
				}
			}
		}
	}
}
