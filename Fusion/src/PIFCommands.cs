using System;

using Belverio.MemoryMaps.ALOHA01;

using Belmerex.Lego2mm2;
using Fusion;
using Fusion.Effects;

using Evvonex.Common;

namespace Fusion
{
	/// <summary>
    /// Defines a list of commonly used commands to the PIF system in the ALOHAs.
	/// </summary>		
	internal abstract class PIFCommands
	{
        /// <summary>
        /// Status bits in the PIF command status word; each command clears its bit before sending
        /// and waits for the chip to set it again.
        /// </summary>
        protected const uint FORCE_MODE = 0x01;
        protected const uint CHANGE_PROGRAM = 0x02;
        protected const uint DEMONSTRATE_INDICATOR = 0x04;
        protected const uint RESET_RECORDED_DATA = 0x08;
        protected const uint UPDATE_MODE_CACHE = 0x10;
        protected const uint REGION_FROM_EEPROM_TO_RAM = 0x20;
        protected const uint RESET_HI = 0x40;
        /// <summary>
        /// MUTE and UNMUTE are never written to the chip here; ReadSpecialCommandStatus synthesizes
        /// them from the mute flag so WaitAcknowledgement can treat mute state like a status bit.
        /// </summary>
        protected const uint MUTE = 0x10000;
        protected const uint UNMUTE = 0x20000;
        protected const uint RESET_STREAMING = 0x40000;

		protected internal PifApplicationCommand _applicationCmd;
		protected internal PifPlatformCommand _platformCmd;
		
		protected AttributeList PifCommandStatusAttributes;
		protected AttributeList PifCommandSpecialStatusAttributes;
		
		protected FusionChip _fusionChip;
		
        protected int _numberOfRetrys;
        protected int _waitRetryWaitTime;

		/// <summary>
		/// 
        /// This method resets the PIF command status bits.
		/// 
        /// </summary>
		public abstract void ResetCommandStatus(uint commandStatus);

        /// <summary>
        /// 
        /// This method waits for acknowledgement. 
        /// The chip sets commandstatus to zero when the command is done. 
        /// 
        /// </summary>
		public abstract void WaitAcknowledgement(uint commandStatus);

        /// <summary>
        /// This method reset the chip.
        /// 
        /// <param name="waitForAcknowlegment">If true the method waits for acknowlegment.</param>
        /// </summary>
        public abstract void Reset(bool waitForAcknowlegment);

        /// <summary>
        /// PIF commands contructor.
        /// </summary>
        public PIFCommands(FusionChip fusionChip)
        {
            _fusionChip = fusionChip;
            // 30 retries at 250 ms gives about 7.5 s before a command or an acknowledgement wait
            // gives up.
            _numberOfRetrys = 30;
            _waitRetryWaitTime = 250;
            _applicationCmd = new PifApplicationCommand();
            _platformCmd = new PifPlatformCommand();
        }

        /// <summary>
        /// Executes a PIF command.
        /// <param name="command">command type to execute</param>
        /// <param name="data">byte[] data for the command</param>
        /// </summary>
        public void Execute(ePIF_CMD command, byte[] data)
        {
            // With no target or in simulation nothing is sent and no error is raised.
            if (_fusionChip.Target != null && !_fusionChip.Simulation)
            {
                // loop counts attempts left; a success sets it to 0 to leave the while, since the
                // finally block must still release the mutex.
                int loop = _numberOfRetrys;
                while (loop > 0)
                {
                    if (!_fusionChip.IsConnected())
                    {
                        throw new CommunicationException("Chip disconnected T", eCOMMUNICATION_ERRORS.ERR_CHIP_DISCONNECT);
                    }

                    ((CommunicationDevice)_fusionChip._communicationDevice).HasCommunicationError(true);
                    
                    try
                    {
                        _fusionChip.CommMutex.WaitOne();

                        // When the emulator is active the real target is skipped; when it is only
                        // present, both receive the command.
                        if (! _fusionChip.ChipEmulatorIsActive)
                        {
                        _fusionChip.Target.Function((byte)command, data);
                        }

                        if (_fusionChip.ChipEmulatorIsPresent)
                        {
                        _fusionChip._communicationDevice.ChipEmulator.Function(_fusionChip, (byte)command, data);
                        }

                        loop = 0;
                    }
                    catch (Lego2Exception e)
                    {
                        // A reset drops the link, so a status or communication error after RESET
                        // is taken as success rather than retried.
                        if (command == ePIF_CMD.RESET)
                        {
                            if (e.ErrorType == ErrorTypeCode.BAD_CHIP_STATUS || e.ErrorType == ErrorTypeCode.COMMUNICATION)
                            {
                                loop = 0;
                                break;
                            }
                        }

                        // No retry. The command did not go to the chip
                        // No retry. There is a temporary communication error  
                        if (!DoRetry(e) || loop <= 1)
                        {
                            if (((int)Globals.LogFlags & (int)eLOG_FLAGS.COMMUNICATION) > 0 && Log.IsDebugEnabled)
                            {
                                Log.DebugFlow("Could not execute PIF command {0} {1}({2}). Reason: {3} Type:{4}", command.ToString(), _fusionChip.SideText, _fusionChip.InstanceID, e.Message, e.ErrorType.ToString());
                            }
                            _fusionChip._communicationDevice.HandleCommunicationErrors(eCOMMUNICATION_ERRORS.ERR_UNKNOWN, e);
                            throw;
                        }
                        else
                        {
                            // Sleeps while still holding the mutex; the finally releases it only
                            // after the wait.
                            System.Threading.Thread.Sleep(_waitRetryWaitTime);
                            loop -= 1;
                        }
                    }
                    finally
                    {
                        // Runs on every path, including break and throw, and pairs with the
                        // WaitOne above.
                        _fusionChip.CommMutex.ReleaseMutex();
                    }
                }
            }
        }

		/// <summary>
		/// 
        /// This method read command status. Returns command status
		/// 
        /// </summary>
        public virtual uint ReadCommandStatus()
        {
            // No error handling when simulating
            if (!_fusionChip.Simulation)
            {
                ((CommunicationDevice)_fusionChip.CommunicationDevice).HasCommunicationError(true);

                if (!_fusionChip.IsConnected())
                {
                    throw new CommunicationException("Chip disconnected U", eCOMMUNICATION_ERRORS.ERR_CHIP_DISCONNECT);
                }


            }
            return 0;
        }

        public virtual uint ReadSpecialCommandStatus()
        {
            // No error handling when simulating
            if (!_fusionChip.Simulation)
            {
                ((CommunicationDevice)_fusionChip.CommunicationDevice).HasCommunicationError(true);

                if (!_fusionChip.IsConnected())
                {
                    throw new CommunicationException("Chip disconnected V", eCOMMUNICATION_ERRORS.ERR_CHIP_DISCONNECT);
                }
            }
            return 0;
        }
    

        /// <summary>
        /// 
        /// This method decides if there is a retry to do? Only if the exception type is listed below
        /// 
        /// </summary>
        private bool DoRetry(Lego2Exception ex)
        {
            bool ret = false;

            // Retry. There is a temporary communication error  
            if (ex.ErrorType == ErrorTypeCode.INVALID_CHIP_TYPE || ex.ErrorType == ErrorTypeCode.COMMUNICATION || ex.ErrorType == ErrorTypeCode.BAD_CHIP_STATUS)
            {
                ret = true;
            }
            return ret;

        }

        /// <summary>
        /// This method activates a logical program. Waits for program to be activate. Set appropriate bits if necessary.
        /// The mode is set to hearing instrument (first mode)
        /// 
        /// <param name="programNumber">The logical Program number to activate</param>
        /// </summary>
        public virtual void ActivateProgram(int programNumber)
        {
            if (!_fusionChip.Simulation)
            {
                if (((int)Globals.LogFlags & (int)eLOG_FLAGS.PIF_COMMANDS) > 0 && Log.IsInfoEnabled)
                {
                    Log.DetailedFlow("Execute PIF command: {0} (logical) {1} {2}", ePIF_CMD.CHANGE_PROGRAM.ToString(), programNumber.ToString(), _fusionChip.SideText);
                }
                // The status bit is cleared first so a bit left set from an earlier command cannot
                // be mistaken for this command's acknowledgement.
                ResetCommandStatus(CHANGE_PROGRAM);

                // Payload is always 3 bytes; unused bytes stay zero.
                byte[] data = new byte[3];
                // Cast truncates: program numbers above 255 wrap.
                data[0] = (byte)programNumber;

                Execute(ePIF_CMD.CHANGE_PROGRAM, data);
                WaitAcknowledgement(CHANGE_PROGRAM);
            }
        }

        /// <summary>
        /// This method prepares to transmitt the shadow registers.
        /// </summary>
        public virtual void UpdateShadowRegisters()
        {
        }

        /// <summary>
        /// 
        /// This method activate a mode within a program. Waits for mode to be activated
        /// 
        /// <param name="modeNumber">Mode number within actual program</param>
        /// </summary>
        public void ActivateMode(int modeNumber)
        {
            // Unlike ActivateProgram, this runs even in simulation; the called methods then skip
            // the chip themselves.
            if (((int)Globals.LogFlags & (int)eLOG_FLAGS.PIF_COMMANDS) > 0 && Log.IsInfoEnabled)
            {
                Log.DetailedFlow("Execute PIF command: {0} mode nbr. {1} {2}", _applicationCmd.GetName(_applicationCmd.FORCE_MODE), modeNumber.ToString(), _fusionChip.SideText);
            }
            ResetCommandStatus(FORCE_MODE);

            byte[] data = new byte[3];
            // Application commands carry the sub-command in byte 0 and its argument in byte 1.
            data[0] = (byte)_applicationCmd.FORCE_MODE;
            data[1] = (byte)modeNumber;

            Execute(ePIF_CMD.APPLICATION_CMD, data);
            WaitAcknowledgement(FORCE_MODE);
        }

        /// <summary>
        /// 
        /// This method moves a memory region from Eeprom to RAM. 
        /// Waits for PIF to be done.
        /// 
        /// <param name="region">The Region number to copy from Eeprom to RAM</param>
        /// </summary>
        public void RegionEpromToRam(Region region)
        {
            RegionEpromToRam(region.L2PRegion.RegionNo, region.L2PRegion.Name);
        }

        /// <summary>
        /// Moves a memory region from Eeprom to RAM. 
        /// Waits for PIF to be done.
        /// </summary>
        /// <param name="regionNumber"></param>
        /// <param name="regionName"></param>
        public void RegionEpromToRam(int regionNumber, string regionName)
        {
            if (!_fusionChip.Simulation)
            {
                if (((int)Globals.LogFlags & (int)eLOG_FLAGS.PIF_COMMANDS) > 0 && Log.IsInfoEnabled)
                {
                    Log.DetailedFlow("Execute PIF command: {0} {1} Region '{2}'({3})",
                                                    _applicationCmd.GetName(_applicationCmd.REGION_EEPROM_TO_RAM),
                                                    _fusionChip.SideText, regionName, regionNumber.ToString());
                }
                ResetCommandStatus(REGION_FROM_EEPROM_TO_RAM);

                byte[] data = new byte[3];
                data[0] = (byte)_applicationCmd.REGION_EEPROM_TO_RAM;
                data[1] = (byte)regionNumber;

                Execute(ePIF_CMD.APPLICATION_CMD, data);
                WaitAcknowledgement(REGION_FROM_EEPROM_TO_RAM);
            }
        }

        /// <summary>
        /// 
        /// This method updates the EEPROM cache.
        /// 
        /// </summary>
        public void UpdateModeCache()
        {
            if (!_fusionChip.Simulation)
            {
                if (((int)Globals.LogFlags & (int)eLOG_FLAGS.PIF_COMMANDS) > 0 && Log.IsInfoEnabled)
                {
                    Log.DetailedFlow("Execute PIF command: {0} {1}",
                                                _applicationCmd.GetName(_applicationCmd.UPDATE_MODE_CACHE), _fusionChip.SideText);
                }
                ResetCommandStatus(UPDATE_MODE_CACHE);

                byte[] data = new byte[3];
                data[0] = (byte)_applicationCmd.UPDATE_MODE_CACHE;

                Execute(ePIF_CMD.APPLICATION_CMD, data);
                WaitAcknowledgement(UPDATE_MODE_CACHE);
            }
        }

        /// <summary>
        /// This method demonstrates a given audible indicator in the actual instrument. 
        /// This method is used during fitting to indicate different conditions to the hearing impaired.
        /// Examples of conditions can be low battery, volumecontrol at limit etc.
        /// </summary>
        public virtual void DemonstrateAudibleIndicator(eAUDIBLE_INDICATOR indicator)
        {
            // check that the enum is supported
            if (indicator == eAUDIBLE_INDICATOR.PREFERRED_VOLUME)
            {
                // PREFERRED_VOLUME is rejected before any chip access.
                string inside = String.Format("Indicator \"{0}\" is not supported in this memory map", indicator.ToString());
                throw new MiscChipException(inside, eMISC_ERRORS.VALUE_OUT_OF_RANGE);
            }

            DemonstrateIndicator((byte)_applicationCmd.DEMONSTRATE_AUDIBLE_INDICATORS, (byte)indicator);
        }

        /// <summary>
        /// This method demonstrates a given visual indicator in the actual instrument. 
        /// This method is used during fitting to indicate different conditions to the hearing impaired.
        /// Examples of conditions can be low battery, volumecontrol at limit etc.
        /// </summary>
        public void DemonstrateVisualIndicator(eVISUAL_INDICATOR indicator)
        {
            DemonstrateIndicator((byte)_applicationCmd.DEMONSTRATE_VISUAL_INDICATORS, (byte)indicator);
        }

        protected void DemonstrateIndicator(Byte pifIdx, byte indicator)
        {
            if (((int)Globals.LogFlags & (int)eLOG_FLAGS.PIF_COMMANDS) > 0 && Log.IsInfoEnabled)
            {
                // Logs the audible command name even when a visual indicator is demonstrated.
                Log.DetailedFlow("Execute PIF command: {0} {1} {2}", _applicationCmd.GetName(_applicationCmd.DEMONSTRATE_AUDIBLE_INDICATORS),
                                                            indicator.ToString(),
                                                            _fusionChip.SideText);
            }
            ResetCommandStatus(DEMONSTRATE_INDICATOR);

            byte[] data = new byte[3];
            data[0] = pifIdx;
            data[1] = indicator;

            Execute(ePIF_CMD.APPLICATION_CMD, data);
            WaitAcknowledgement(DEMONSTRATE_INDICATOR);
        }

        /// <summary>
        /// 
        /// This method resets the recorded data base.
        /// 
        /// <param name="resetType">Part or all of the database</param>
        /// </summary>
        public void ResetRecordedData(eRESET_RECORDED_DATA_TYPE resetType)
        {
            
            if (((int)Globals.LogFlags & (int)eLOG_FLAGS.PIF_COMMANDS) > 0 && Log.IsInfoEnabled)
            {
                Log.DetailedFlow("Execute PIF command: {0} \"{1}\" {2}",
                                                _applicationCmd.GetName(_applicationCmd.RESET_RECORDED_DATA), resetType.ToString(), _fusionChip.SideText);
            }

            // Background reads are held off while the recorded data is reset and cleared again in
            // the finally, even if the status reset, the command or the wait throws.
            _fusionChip.ChipStatus.TemporyAsssyncReadDisable = true;

            try
            {
                ResetCommandStatus(RESET_RECORDED_DATA);

                byte[] data = new byte[3];
                data[0] = (byte)_applicationCmd.RESET_RECORDED_DATA;
                data[1] = (byte)resetType;

                Execute(ePIF_CMD.APPLICATION_CMD, data);
                // Fixed 700 ms pause before polling for the acknowledgement.
                int time = 700;
                System.Threading.Thread.Sleep(time);

                WaitAcknowledgement(RESET_RECORDED_DATA);
            }
            finally
            {
                _fusionChip.ChipStatus.TemporyAsssyncReadDisable = false;
            }
        }
        /// <summary>
        /// This method mutes or unmutes the instrument
        /// 
        /// <param name="mute">true=mute, false=unmute</param>
        /// </summary>
        public void Mute(bool mute)
        {
            if (((int)Globals.LogFlags & (int)eLOG_FLAGS.PIF_COMMANDS) > 0 && Log.IsInfoEnabled)
            {
                Log.DetailedFlow("Execute PIF command: {0} {1} {2}",
                                                _applicationCmd.GetName(_applicationCmd.MUTE),
                                                mute.ToString(), _fusionChip.SideText);
            }

            // The mute command toggles, so it is only sent when the current state differs from the
            // requested one; otherwise only the wait runs.
            uint commandStatus = ReadSpecialCommandStatus();
            if (((commandStatus & MUTE) == 0 && mute == true) ||
                 ((commandStatus & MUTE) > 0 && mute == false))
            {
                byte[] data = new byte[3];
                data[0] = (byte)_applicationCmd.MUTE;
                Execute(ePIF_CMD.APPLICATION_CMD, data);
            }

            // Wait for acknoledgment
            if (mute)
            {
                // Returns at once if the current state already matches, because
                // ReadSpecialCommandStatus always sets exactly one of MUTE or UNMUTE.
                WaitAcknowledgement(MUTE);
            }
            else
            {
                WaitAcknowledgement(UNMUTE);
            }
        }

        /// <summary>
        /// This method resets streaming in the FW.
        /// 
        /// </summary>
        public void ResetStreaming()
        {
            if (((int)Globals.LogFlags & (int)eLOG_FLAGS.PIF_COMMANDS) > 0 && Log.IsInfoEnabled)
            {
                Log.DetailedFlow("Execute PIF command: {0} {1}", _platformCmd.GetName(_platformCmd.RESET_STREAMING), _fusionChip.SideText);
            }

            // No status reset or acknowledgement here; the 50 ms sleep is the only wait after
            // sending.
            byte[] data = new byte[3];
            data[0] = (byte)_platformCmd.RESET_STREAMING;

            Execute(ePIF_CMD.PLATFORM_CMD, data);
            System.Threading.Thread.Sleep(50);
        }
	}
}
