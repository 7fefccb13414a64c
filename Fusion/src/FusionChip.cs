/*
 * Models one hearing-instrument chip for a defined left or right side and routes its memory
 * traffic either to hardware or to in-memory layouts. When a communication device reports this
 * side connected, Simulation turns off; reads and writes then go through _target, created lazily
 * by initialize, while holding the mutex, and many of them also pass data to the device's
 * ChipEmulator. Several EEPROM layouts are kept in step: EepromSimul is the working copy, Eeprom
 * the image sent to the chip, and EepromOriginal and EepromCompare are saved baselines. Effects
 * are built once from effect state regions, and identification is checked against the expected
 * HIIdentification before a fitting session reads the chip.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using Evvonex.Common;

using Belmerex.BaseTypes;
using Belmerex.Lego2mm2;

using Fusion.Effects;

namespace Fusion
{
    /// <summary>
    /// Subclasses supply the concrete RAM and EEPROM layouts, snapshot handling, control vectors
    /// and smart EEPROM reading. The rest of the class works only through those abstract members
    /// and the functionality dictionary.
    /// </summary>
    public abstract class FusionChip : IChip, ICloneable, IChipFunctionalityProvider
    {
        #region Protected Internal Members
        
        #region Members
        /// <summary>
        /// Taken from CommunicationDevice.GetMutex in the constructor. The hardware read and write
        /// methods hold it around their calls to _target and the emulator, so those calls do not
        /// interleave with other holders of the same mutex.
        /// </summary>
        private Mutex _mutex = null;
        /// <summary>
        /// Stays null while no device is attached, and ChipEmulatorIsPresent is true exactly when
        /// it is non-null. The CommunicationDevice setter keeps this chip's status-change
        /// subscription in step with it.
        /// </summary>
        protected internal CommunicationDevice _communicationDevice = null;
        /// <summary>
        /// Created lazily by initialize from Eeprom.CoreVersion. While it is null, simulated writes
        /// skip ApplySettings and hardware calls cannot reach the chip.
        /// </summary>
        protected internal ChipFlowControl _target = null;
		/// <summary>
		/// Set only for StrictSide.Left or Right from the identification. Any other side leaves
		/// this and _sideText at their initial values.
		/// </summary>
		protected internal StrictSide _definedSide = null;
		protected internal string _sideText = "";
        protected internal eMM_TARGET_ID _mmTargetID = eMM_TARGET_ID.NONE;
        protected internal bool _settingsLoaded = false;
        protected internal string _workSettingsName = "Settings.xml";
        protected internal EffectRegions _effectRegions = null;
        /// <summary>
        /// Guards effect building in initialize. It is set true only at the end of a build whose
        /// checks all passed, and CopyFrom copies it from another chip.
        /// </summary>
        protected internal bool _effectsBuilt = false;
        protected internal bool _chipFunctionalityIntilialized = false;
        /// <summary>
        /// Number of retries ReadAttributesListFromRam allows after a failed attempt. With 5, up to
        /// six attempts are made. CommunicationDeviceStatusChange sets it to 0 for the WAM medium,
        /// so the first failure throws.
        /// </summary>
        protected internal int _commMaxRepeat = 5;
        /// <summary>
        /// Pause between those retries. It is applied only after Lego2Exception failures.
        /// </summary>
        protected internal int _commRepeatPeriodInMs = 200;
		/// <summary>
		/// Copied from the static counter at construction, so the third chip constructed in the
		/// process gets 3. In this class it appears only in log and error text.
		/// </summary>
		protected internal int _instnaceID = 0;
		protected internal static int _instanceCounter = 0;
        #endregion
        
        #region Composite members
		/// <summary>
		/// Keyed by functionality. The public getters and GetChipFunctionality's default case index
		/// it directly, so a missing key throws KeyNotFoundException. BuildEffects sends each
		/// region to one entry, and initialize and the effect check walk every entry.
		/// </summary>
		protected internal Dictionary<eCHIP_FUNCTIONALITY, ChipFunctionality> _chipFunctionalityList = null;
        protected internal List<Effect> _allEffects = null;
		/// <summary>
		/// Starts true in the constructor. CommunicationDeviceStatusChange sets it false when this
		/// side connects, and the setter sets it true again when the device becomes null. While it
		/// is true, the RAM and EEPROM methods skip hardware and only move data between layouts.
		/// </summary>
		protected internal bool _simulation = false;
        protected internal HIIdentification _hiIdentification = null;
        protected internal DeviceInfo _deviceInfo = null;
        protected internal EnvironmentModes _environmentModes = null;
        protected internal ChangeHandler _changeHandler = null;
        protected internal EffectMappingToFusion _effectMappingToFusion = null;
        protected internal ChipStatus _chipStatus = null;
        protected internal ChipSettings _chipSettings = null;
        internal PIFCommands _PIFCommnads = null;
        #endregion
        
        #region Abstract members and Properties
        /// <summary>
        /// Ram receives RAM reads. RamWrite carries pending RAM writes and is invalidated after
        /// each successful write of it.
        /// </summary>
        internal abstract LogicalRamLayout Ram { get; }
        internal abstract LogicalRamLayout RamWrite { get; }
        /// <summary>
        /// Eeprom is the image read from and written to the chip. EepromSimul is the working copy,
        /// mirrored into Eeprom before non-exclusive writes. EepromCompare and EepromOriginal are
        /// baselines filled by ApplyAsCurrentSettings and ApplyAsOriginalSettings.
        /// </summary>
        internal abstract LogicalEepromLayout Eeprom { get; }
        internal abstract LogicalEepromLayout EepromSimul { get; }
        internal abstract LogicalEepromLayout EepromCompare { get; }
        internal abstract LogicalEepromLayout EepromOriginal { get; }

        public abstract object Clone();
        public abstract SnapShootLayout GetSimulationSnapShoot();
        public abstract void CopySimulationLayoutFromSnapShoot(SnapShootLayout SnapShoot);
        public abstract List<List<int?>> GetControlVectors(eRegionType regionType, int itemNumber);
        protected internal abstract void SetFeaturesForFitting();
        protected internal abstract bool SmartReadFromEeprom();
        internal abstract LogicalEepromLayout GetLayout(eMEMORY_TYPE memoryType);
        #endregion
        
        #region Getters/Setters
		/// <summary>
		/// Getter setter for mutex
		/// </summary>
		internal Mutex CommMutex
		{
			get { return _mutex; }
		}
		
		/// <summary>
		/// This property replaces CommunictionDevice with simulation, when sratus is false
		/// </summary>
		public bool Simulation
		{
			get { return _simulation; }
			set { _simulation = value; }
		}

        /// <summary>
        /// Returns true if settings loaded
        /// </summary>
		public bool SettingsLoaded
		{
			get { return _settingsLoaded; }
		}

        /// <summary>
        /// Getter for the DefinedSide property
        /// </summary>
		public StrictSide DefinedSide  
		{
			get { return _definedSide; }
		}
		
        /// <summary>
        /// Getter for the SideText property
        /// </summary>
		public string SideText  
		{
			get { return _sideText; }
		}

		public DeviceInfo DeviceInfo
		{
			get { return _deviceInfo; }
		}

        public EnvironmentModes EnvironmentModes
        {
            get { return _environmentModes; }
        }

        /// <summary>
        /// Getter for all programs
        /// </summary>
        protected internal ProgramDictionary Programs
        {
            // Casts the ALL_PROGRAMS entry to AllPrograms. It throws if that entry is missing or
            // is not an AllPrograms.
            get { return ((AllPrograms)_chipFunctionalityList[eCHIP_FUNCTIONALITY.ALL_PROGRAMS]).Programs; }
        }

        /// <summary>
        /// Dictionary that holds effectregion names and
        /// a collection of the corresponding effectnames
        /// </summary>
        internal Dictionary<string, RegionDescription> EffectRegionDictionary
        {
            get { return _effectRegions.RegionDictionary; }
        }

		/// <summary>
		/// Getter for the InstanceID property
		/// </summary>
		internal int InstanceID
		{
			get 
			{ 
				return _instnaceID; 
			}
		}

        /// <summary>
        /// Property to get all the Effect objects created for this chip
        /// </summary>
        internal List<Effect> AllEffects 
        {
            get { return _allEffects; }
        }
        #endregion

        internal PIFCommands PIFCommands
        {
        	get { return _PIFCommnads; }
        }
        
        internal EffectMappingToFusion EffectMappingToFusion
        {
        	get { return _effectMappingToFusion; }
        }

        internal ChipStatus ChipStatus
        {
            get { return _chipStatus; }
        }

        internal ChangeHandler ChangeHandler 
        {
            get { return _changeHandler; }
        }

        /// <summary>
        /// True only when a device is attached and that device reports its emulator active. The
        /// hardware paths then skip their _target calls, while the emulator itself is still called
        /// through ChipEmulatorIsPresent.
        /// </summary>
        internal bool ChipEmulatorIsActive
        {
        	get
        	{
        		bool emulatorIsActive = false;
        		if (ChipEmulatorIsPresent == true)
				{
					emulatorIsActive = _communicationDevice.ChipEmulatorIsActive;
				}
				
				return emulatorIsActive;
        	}
        }

        /// <summary>
        /// True whenever a communication device is attached, whether or not its emulator is active.
        /// As a result, the non-simulated RAM and EEPROM methods that check it also hand their data
        /// to the device's ChipEmulator.
        /// </summary>
        internal bool ChipEmulatorIsPresent
		{
			get
			{
				bool emulatorIsPresent = false;
				if (_communicationDevice != null)
				{
					emulatorIsPresent = true;
				}
				
				return emulatorIsPresent;
			}
		}

        internal ChipFlowControl Target
        {
            get { return _target; }
        }
        #endregion

		#region Constructors
		/// <summary>
        /// Constructor
        ///  Used in simul project
        /// </summary>
        /// <param name="identification"></param>
		/// <param name="programNumberList"></param>
        public FusionChip(HIIdentification identification, ICollection<int> programNumberList)
        {
			_definedSide = null;
			_workSettingsName = "Settings.xml";
			_sideText = "";
			try
			{
		        // Each instance takes the next value of the static counter, so ids start at 1 for
		        // the first chip constructed.
		        _instanceCounter++;
			}
			catch
			{
		        _instanceCounter = 0;
			}
			_instnaceID = _instanceCounter;

			_commMaxRepeat = 5;
			_commRepeatPeriodInMs = 200;
			
            // Keeps its own HIIdentification built from the argument. CheckIdentification later
            // compares against this object and may raise its TargetRevision.
            _hiIdentification = new HIIdentification(identification);
            _deviceInfo = new DeviceInfo();
            _mutex = Fusion.CommunicationDevice.GetMutex();
			if ((BaseSide)identification.Side == StrictSide.Left)
			{
				_definedSide = StrictSide.Left;
				_sideText = "Left";
			}
			if ((BaseSide)identification.Side == StrictSide.Right)
			{
				_definedSide = StrictSide.Right;
				_sideText = "Right";
			}
			_mmTargetID = eMM_TARGET_ID.NONE;
            
            _chipFunctionalityList = new Dictionary<eCHIP_FUNCTIONALITY, ChipFunctionality>();
            _allEffects = new List<Effect>();
            
			_settingsLoaded = false;
			// Every chip starts in simulation. Attaching a device through the CommunicationDevice
			// setter switches this off only once this side reports connected.
			_simulation = true;
            
            // not shure when or if these should be created
            _effectRegions = new EffectRegions(this);
            _effectsBuilt = false;
            
            // Marked as initialized here, so the Initialize loop in initialize is skipped unless
            // the flag is later set false, as CopyFrom can do.
            _chipFunctionalityIntilialized = true;

			// Logging is gated on both the GENERAL bit of Globals.LogFlags and the logger's debug
			// level. The same pattern recurs below with the COMMUNICATION and EEPROM bits.
			if (((int)Globals.LogFlags & (int)eLOG_FLAGS.GENERAL) > 0 && Log.IsDebugEnabled)
			{
				Log.DebugFlow("New chip " + SideText + " (id=" + _instnaceID.ToString() + ")");
			}
        }
		
		~FusionChip()
		{
			// Stops any asynchronous status reading still running for this chip when it is
			// finalized, then drops the device and target references.
			if (_chipStatus != null)
			{
                _chipStatus.StopAsyncStatusRead();
			}
			_communicationDevice = null;
			_target = null;
		}
        #endregion

		#region Public ...
		#region Public getters/setters
		/// <summary>
		/// Getter ChipIdentification
		/// </summary>
		public HIIdentification HIIdentification
		{
			get { return _hiIdentification; }
		}

		/// <summary>
		/// Getter CIGeneralPurpose
		/// </summary>
		public IGeneralPurpose IGeneralPurpose
		{
			// The as-cast yields null when the entry has another type, but a missing key throws.
			// The same holds for the other functionality getters below.
			get { return _chipFunctionalityList[eCHIP_FUNCTIONALITY.GENERAL_PURPOSE] as IGeneralPurpose; }
		}

		/// <summary>
		/// Getter CIAccoustics
		/// </summary>
		public IAccoustics IAccoustics
		{
			get { return _chipFunctionalityList[eCHIP_FUNCTIONALITY.ACCOUSTICS] as IAccoustics; }
		}

		/// <summary>
		/// Getter CIAllPrograms
		/// </summary>
		public IAllPrograms IAllPrograms
		{
			get { return _chipFunctionalityList[eCHIP_FUNCTIONALITY.ALL_PROGRAMS] as IAllPrograms; }
		}
		
		/// <summary>
		/// Getter CIDataLogging
		/// </summary>
		public IDataRecording IDataRecording
		{
			get { return _chipFunctionalityList[eCHIP_FUNCTIONALITY.DATA_RECORDING] as IDataRecording; }
		}
		
		/// <summary>
		/// Getter CIChipStatus
		/// </summary>
		public IChipStatus IChipStatus
		{
			get { return _chipStatus; }
		}
		
		/// <summary>
		/// Getter CIChangeHandler
		/// </summary>
		public IChangeHandler IChangeHandler
		{
			get { return _changeHandler; }
		}

		/// <summary>
		/// Setter for the ICommunicationDevice property
		/// </summary>
		public ICommunicationDevice CommunicationDevice
		{
			get { return _communicationDevice; }
			set 
			{
				// Detaches this chip's handler from the previous device first, so a replaced
				// device no longer calls back into this chip.
				if (_communicationDevice != null)
				{
					CommunicationDevice communicationDevice = _communicationDevice;
					communicationDevice.StatusChangeHandler = (StatusChange)System.Delegate.Remove(communicationDevice.StatusChangeHandler, new StatusChange(CommunicationDeviceStatusChange));
				}
                // Because of the as-cast, an ICommunicationDevice of another type is stored as
                // null and puts the chip back into simulation.
                _communicationDevice = value as CommunicationDevice;
                if (_communicationDevice != null)
                {
                    CommunicationDevice communicationDevice = (CommunicationDevice)CommunicationDevice;
					communicationDevice.StatusChangeHandler = (StatusChange)System.Delegate.Combine(communicationDevice.StatusChangeHandler, new StatusChange(CommunicationDeviceStatusChange));
					// Runs the handler at once with the current status. A device that is already
					// connected therefore takes this chip out of simulation and creates its target
					// without waiting for a status change.
					CommunicationDeviceStatusChange((CommunicationDevice as CommunicationDevice).ConnectionStatus);
					return;
				}
				// Reached only when the new device is null; the chip then returns to simulation.
				Simulation = true;
            }
        }

		public IChipSettings IChipSettings
		{
			get { return _chipSettings; }
		}

        /// <summary>
        /// Returns the status of the communication and chip
        /// </summary>
        /// <returns></returns>
		public bool IsConnected()
		{
			bool isConnected = false;
            // All three must hold: a device is attached, the device reports this side connected,
            // and ChipStatus is not marked disconnected. Because of short-circuiting, ChipStatus
            // is consulted only after the first two pass.
            if ((_communicationDevice != null) && _communicationDevice.Connected[_definedSide] && (!ChipStatus.ChipDisconnected))
			{
				isConnected = true;
			}
			return isConnected;
		}

        /// <summary>
        /// Returns reconnection status
        /// </summary>
        /// <returns></returns>
		public bool IsReconnecting()
		{
			return _chipStatus.IsReconnecting;
		}

        /// <summary>
        /// Read the chip ID from the referenced communication device and 
        /// compare with the physical HI.
        /// 
        /// In simulation mode chip properitiy IPhysicalBox (the HI) is compared
        /// with property IdentificationString.
        /// </summary>
		public void CheckIdentification(bool Connected)
		{
            // Starts from a default identification. If the chip is connected but _definedSide is
            // neither left nor right, this default is what gets compared.
            HIIdentification identification = new HIIdentification();
            eCONNECTION_ERRORS connectionError = eCONNECTION_ERRORS.OK;

			// When not connected, the detected identity and device info come from GeneralPurpose's
			// simulation values, and _deviceInfo is replaced through the ref argument.
			if (!Connected)
            {
                // In simulation get the requested chip identification.
                (this.IGeneralPurpose as GeneralPurpose).GetSimulateChipID(ref identification);
				(this.IGeneralPurpose as GeneralPurpose).GetSimulateDeviceInfo(ref _deviceInfo);
            }
            else
            {
                // When hardware connected use it to get chip identification
                if ((BaseSide)_definedSide == StrictSide.Left)
                {
                    identification = _communicationDevice.HIIdentification.Left;
                }
                if ((BaseSide)_definedSide == StrictSide.Right)
                {
                    identification = _communicationDevice.HIIdentification.Right;
                }
            }

			// The local only labels the error message as coming from the chip or from simulation.
			string Simulation;
			if (Connected)
			{
				Simulation = " chip ";
			}
			else
			{
				Simulation = " simulation ";
			}

            // First compare Target name
            if (identification.TargetName != _hiIdentification.TargetName)
            {
                connectionError = eCONNECTION_ERRORS.TARGET_NAME_MISMATCH;
				string msg = string.Format("Error=\"{0}\"\"{1}\", detected=\"{2}\" expected=\"{3}\" mismatch on {4} side",
						       Enum.GetName(typeof(eCONNECTION_ERRORS), connectionError), Simulation, identification.TargetName, 
						       _hiIdentification.TargetName, SideText);
                throw new ConnectionException(msg, connectionError);
            }
            
            // ... then compare Target version
            if (identification.TargetVersion != _hiIdentification.TargetVersion)
            {
                connectionError = eCONNECTION_ERRORS.TARGET_VERSION_MISMATCH;
				string msg = string.Format("Error=\"{0}\"\"{1}\", detected=\"{2}\" expected=\"{3}\" mismatch on {4} side",
                                           Enum.GetName(typeof(eCONNECTION_ERRORS), connectionError), Simulation, identification.TargetVersion, 
                                           _hiIdentification.TargetVersion,	SideText);
				throw new ConnectionException(msg, connectionError);
            }
            
            // ... then compare HI number
            if (identification.HINumber != _hiIdentification.HINumber)
            {
                connectionError = eCONNECTION_ERRORS.HI_NUMBER_MISMATCH;
				string msg = string.Format("Error=\"{0}\"\"{1}\", detected=\"{2}\" expected=\"{3}\" mismatch on {4} side",
										   Enum.GetName(typeof(eCONNECTION_ERRORS), connectionError), Simulation, identification.HINumber, 
										   _hiIdentification.HINumber, SideText);
				throw new ConnectionException(msg, connectionError);
            }
            
            // ... then compare HI side
            if ((identification.Side != null) && (_hiIdentification.Side != null))
            {
                if (!identification.IsSameSide(_hiIdentification))
                {
                    connectionError = eCONNECTION_ERRORS.HI_NUMBER_MISMATCH;
                    string msg = string.Format("Error=\"{0}\"\"{1}\", detected=\"{2}\" expected=\"{3}\" mismatch on {4} side",
    	                                           Enum.GetName(typeof(eCONNECTION_ERRORS), connectionError), 
    	                                           Simulation, 
                                                   identification.Side, 
                                                   _hiIdentification.Side, 
                                                   SideText);
    				throw new ConnectionException(msg, connectionError);
                }
            }
            
            // ... then set (possibly new) target revision
            if (identification.TargetRevision != _hiIdentification.TargetRevision)
            {
                // update revision if the actual chip is a later one, that documented in fisure files
                if (identification.TargetRevision > _hiIdentification.TargetRevision)
                {
                    _hiIdentification.TargetRevision = identification.TargetRevision;
                }
            }
		}

        /// <summary>
        /// Read EEPROM
        /// </summary>
        /// <returns>True, if Eeprom was read and compared</returns>
		public bool ReadEeprom()
		{
            // The subclass's SmartReadFromEeprom decides whether and how the EEPROM is read and
            // compared, and its result is returned unchanged.
            return SmartReadFromEeprom();
		}
		
        /// <summary>
        /// Write EEPROM from EepromSimul
        /// </summary>
		public void WriteEeprom()
		{
			// Resolves to the public WriteEeprom(bool) overload, which writes EepromSimul with all
			// set to true and so uses the target's forced write.
			WriteEeprom(true);
		}

		/// <summary>
		/// Write EEPROM from EEPROMSIMUL inorder to write changes
		/// </summary>
		public void WriteChanges()
		{
		    // Same path with all set to false, so WriteEEPROM is used instead of WriteEEPROMForce.
		    WriteEeprom(false);
		}

		/// <summary>
		/// Apply settings in different ways on the chip
		/// </summary>
		/// <param name="changeStrategy"></param>
		public void ApplyChanges(eAPPLY_CHANGES_STRATEGY changeStrategy)
		{
		    // Change strategies are handled entirely by ChangeHandler; this chip only forwards
		    // them.
		    _changeHandler.ApplyChanges(changeStrategy);
		}

		public void ApplyProgramChanges(int programNumber, bool makeAudible)
		{
			_changeHandler.ApplyProgramChanges(programNumber, makeAudible);
		}

		public int ApplyNextChanges()
		{
			return _changeHandler.ApplyNextChanges();
		}

		/// <summary>
		/// Copies logged parameters to a fusion chip, or another genericchip
		/// Should possibly be called ChipParametersFrom or perhaps merged with the copy routines
		/// </summary>
		/// <param name="chip"></param>
		/// <param name="memory_type"></param>
		public void CopyLayoutFrom(IChip chip, eMEMORY_TYPE memory_type)
		{
			// Both chips must be FusionChip instances. The cast throws otherwise, and when debug
			// logging is on it throws before any copy starts.
			if (Log.IsDebugEnabled && ((int)Globals.LogFlags & (int)eLOG_FLAGS.GENERAL) > 0)
			{
				string message = String.Format("Copy {0} Layout from chip {1}_{2} to chip {3}_{4}", memory_type, 
				                               ((FusionChip)chip).SideText, ((FusionChip)chip).InstanceID, SideText, InstanceID);
			Log.DebugFlow(message);
			}
			// Only EEPROM and RAM are handled, and other memory types copy nothing. EEPROM copies
			// only the working EepromSimul, while RAM copies both the read layout and the
			// pending-write layout.
			switch (memory_type)
			{
			    case eMEMORY_TYPE.EEPROM:
			        this.EepromSimul.CopyFrom(((FusionChip)chip).EepromSimul, true);
        			break;
			    case eMEMORY_TYPE.RAM:
			        this.Ram.CopyFrom(((FusionChip)chip).Ram, true);
        			this.RamWrite.CopyFrom(((FusionChip)chip).RamWrite, true);
        			break;
			}
		}

		/// <summary>
        /// Use this method to save the complete EEprom image as the
		/// original one. Actvitities in the Automation Player could be
		/// a good example of when this method is usefull.
		/// </summary>
        public void ApplyAsOriginalSettings()
		{
			if (Log.IsInfoEnabled)
			{
				Log.DetailedFlow("Apply as original settings {0}", SideText);
			}
			// The working copy becomes the baseline that RestoreOriginalSettings restores.
			// ApplyAsCurrentSettings then also makes it the compare image and the chip image, and
			// applies it to the target.
			EepromOriginal.CopyFrom(EepromSimul, true);
			ApplyAsCurrentSettings();
		}

		/// <summary>
        /// Use this method to restore EepromSimul with the
		/// settings, previously saved with ApplyAsOriginalSettings.
		/// </summary>
        public void RestoreOriginalSettings()
		{
			// Only the working copy is restored. Nothing reaches the chip until a later write.
			EepromSimul.CopyFrom(EepromOriginal, true);
		}

		/// <summary>
		/// Invalidates the eeprom so the next read/write realy takes action
		/// </summary>
		public void InvalidateSettings()
		{
			if (Log.IsDebugEnabled && ((int)Globals.LogFlags & (int)eLOG_FLAGS.GENERAL) > 0)
			{
				Log.DebugFlow("Invalidate setting " + SideText + "_" + InstanceID);
			}
			// All four images are both invalidated and cleared of their structure, so the next
			// read or write cannot reuse stale data. The target is reset only when it exists.
			EepromSimul.SetInvalid();
			Eeprom.SetInvalid();
			EepromCompare.SetInvalid();
			EepromOriginal.SetInvalid();
			EepromSimul.ClearStructure();
			Eeprom.ClearStructure();
			EepromCompare.ClearStructure();
			EepromOriginal.ClearStructure();
			if (_target != null)
			{
				_target.Reset();
			}
			
            // This is not really enough in multi fitting environment
            // Changes in effects on the different chips are not good
			if (!ChipEmulatorIsActive)
			{
				// WriteEeprom(Eeprom) reaches WriteToEeprom with all set to false. Because the
				// argument is Eeprom itself, none of the layout copies run: the invalidated Eeprom
				// is written, or in simulation EepromSimul is applied to the target. The whole
				// step is skipped while the device's emulator is active.
				WriteEeprom(Eeprom);
			}
		}

        /// <summary>
        /// Call this function before starting a new fitting session.
        /// This is done automaticaly when the first property is read.
        /// </summary>
        public void InitializeFittingSession()
        {
            // Does nothing when the chip is not connected, so a simulated chip keeps its state.
            if (IsConnected())
            {
                if (Log.IsInfoEnabled)
                {
                    Log.DetailedFlow("Initialize fitting session {0}", SideText);
                }

                // make sure communication device and chip is the right one
                CheckIdentification(true);

                // Only INVALID_PROG_NBR_IN_STATUS is tolerated; it is logged as a warning and
                // SetFeaturesForFitting still runs. Any other MiscChipException propagates and
                // skips SetFeaturesForFitting.
                try
                {
                    InitialRead();
                }
				catch (MiscChipException e)
                {
					// We brute force the effect region layouts, not knowing exactly the effectstate
					// hence all these invalid read protocols on the ESbus, which fails
					if (e.MiscErrors == Fusion.eMISC_ERRORS.INVALID_PROG_NBR_IN_STATUS)
					{
						if (((int)Globals.LogFlags & (int)eLOG_FLAGS.GENERAL) > 0 && Log.IsWarnEnabled)
						{
							Log.Warning("Catched status reading error from InitialRead in InitialFittingSession, assuming wrong PST {0}_{1}", SideText, InstanceID);
						}
					}
					else
					{
						// Is a real error
						throw;
					}
					
                }
                // Subclass hook. It runs only after identification passed and the initial read
                // succeeded or hit the tolerated status error.
                SetFeaturesForFitting();
            }
        }

		public void OpenFittingSession()
		{
			if (Log.IsInfoEnabled)
			{
				Log.DetailedFlow("Open fitting session {0}", SideText);
			}
			(this.IGeneralPurpose as GeneralPurpose).SignatureSeal(false);
			this.IAllPrograms.GetIProgram((this.IAllPrograms as AllPrograms).AudibleProgramNumber).ActivateProgram();
		}

        /// <summary>
        /// Call this method after fitting but before disabling the target.
        /// </summary>
        public void CloseFittingSession()
        {
			if (Log.IsInfoEnabled)
			{
				Log.DetailedFlow("Close fitting session {0}", SideText);
			}
            // Stopping the status reads and resetting happen in RestoreFeaturesAfterFitting, which
            // subclasses may override. Errors there are swallowed.
            RestoreFeaturesAfterFitting();
        }
		#endregion

        #region Public IChipFunctionalityProvider
        public IChipFunctionality GetChipFunctionality(eCHIP_FUNCTIONALITY chipFunctionality)
        {
            IChipFunctionality chipFunc;

            // PROGRAM and ENVIRONMENT are resolved through the audible program instead of the
            // dictionary; ENVIRONMENT returns that program's environment for
            // ChipStatus.Environment. Other keys are dictionary lookups that throw when the key is
            // absent.
            switch (chipFunctionality)
            {
                case eCHIP_FUNCTIONALITY.PROGRAM:
                    // return all audible program, when ChipLink gets clever
                    // then make sure the program is/returns an audible program
                    chipFunc = (this.IAllPrograms as AllPrograms).GetIProgram((this.IAllPrograms as AllPrograms).AudibleProgramNumber);
                    break;
                case eCHIP_FUNCTIONALITY.ENVIRONMENT:
                    // Handle the case when the environment reads its parent ... 
                    IProgram prog = (this.IAllPrograms as AllPrograms).GetIProgram((this.IAllPrograms as AllPrograms).AudibleProgramNumber);
                    chipFunc = prog.Automatics.GetIEnvironment(ChipStatus.Environment);
                    break;
                default:
                    chipFunc = _chipFunctionalityList[chipFunctionality] as ChipFunctionality;
                    break;
            }
            
            return chipFunc;
        }

        /// <summary>
        /// Exposes the dictionary's live key collection, so keys added later appear in it.
        /// </summary>
        public System.Collections.Generic.ICollection<eCHIP_FUNCTIONALITY> ChipFunctionalityList { get { return ((IDictionary<eCHIP_FUNCTIONALITY, ChipFunctionality>)_chipFunctionalityList).Keys; } }
        #endregion

        #region Protected Internal Functions
        #region Initializers
        /// <summary>
        /// First call of this method triggers the setup of TDR tree,
        /// Effects (TDR Trees within the chip) EffectRegions in the chip
        /// </summary>
		internal virtual void initialize()
		{
			// Initialize target if not done
			if ((_communicationDevice != null) && (_target == null))
			{
				// Runs only with a device attached and no target yet. The target is created while
				// holding the mutex. A Lego2Exception is only logged and leaves _target null, so
				// the next call tries again, for example from CommunicationDeviceStatusChange.
				try
				{
					_mutex.WaitOne();
                    _target = ChipFlowControl.CreateChipFlowControl(Eeprom.CoreVersion, _definedSide);
					if (((int)Globals.LogFlags & (int)eLOG_FLAGS.GENERAL) > 0 && Log.IsDebugEnabled)
					{
						Log.DebugFlow("Target assigned successfully{0} ({1})", SideText, _instnaceID.ToString());
					}
				}
				catch (Lego2Exception ex)
				{
					if (((int)Globals.LogFlags & (int)eLOG_FLAGS.GENERAL) > 0 && Log.IsDebugEnabled)
					{
						Log.DebugFlow("Could not assign target{0} ({1}). Reason: {2}", SideText, _instnaceID.ToString(), ex.Message);
					}
				}
				finally
				{
					_mutex.ReleaseMutex();
				}
			}

			// Initialize chipfunctionalitys list if not done
			if (!_chipFunctionalityIntilialized)
			{
				// Initializes every entry once, then sets the flag so later calls skip this loop.
				foreach (KeyValuePair<eCHIP_FUNCTIONALITY, ChipFunctionality> pair in _chipFunctionalityList)
				{
					pair.Value.Initialize();
				}
				_chipFunctionalityIntilialized = true;
			}
            
            // Build Effects
            if ((Eeprom != null) && !_effectsBuilt && _hiIdentification.TargetName != "")
            {
                // Builds effects only when a non-null Eeprom exists, they are not yet built, and
                // the expected target name is set. BuildEffects sets _effectsBuilt only after
                // every check passes, so a failed build is attempted again on the next call.
                _effectRegions.Initialize(_hiIdentification);
                BuildEffects();
            }
        }

        /// <summary>
        /// Builds the effects of the chip functionalities from the effect state regions
        /// of the hearing instrument and checks the result
        /// </summary>
        internal void BuildEffects()
        {
            // Both the region list and the effect info come from the expected identification, not
            // from anything read from the chip.
            HIEffectStates hiStateList = new HIEffectStates();
            hiStateList.Initialize(_hiIdentification);
            EffectFunctionality effectFunctionality = new EffectFunctionality(this);
            effectFunctionality.Initialize(_hiIdentification);

            if (Eeprom != null)
            {
                List<HIEffectStateRegion> regionList;
                try
                {
                    // Iterates over a copy of the region list. If the copy fails, the exception is
                    // rethrown with whichever part was null or with the element count.
                    regionList = new List<HIEffectStateRegion>(hiStateList.HIRegionList);
                }
                catch (Exception copyException)
                {
                    if (hiStateList == null)
                    {
                        throw new ApplicationException("DEBUG: HIstateList is null!", copyException);
                    }
                    if (hiStateList.HIRegionList == null)
                    {
                        throw new ApplicationException("DEBUG: HIstateList.HIRegionList is null!", copyException);
                    }
                    int count = hiStateList.HIRegionList.Count;
                    throw new ApplicationException(string.Format("DEBUG: Copying HIstateList.HIRegionList with {0} elements failed!", count), copyException);
                }

                // A value of -2 marks a failure before the count is taken, and -1 a failure before
                // the first element. Otherwise iteration is the zero-based index, so a failure in
                // the third region reports iteration 2. A failure in the body is wrapped twice,
                // once by each catch.
                int iteration = -2;
                int total = -2;
                try
                {
                    total = regionList.Count;
                    iteration = -1;
                    foreach (HIEffectStateRegion stateRegion in regionList)
                    {
                        iteration++;
                        try
                        {
                            // Regions with an empty side apply to this chip on either side. Other
                            // regions apply only when their side text matches, so a Left region is
                            // skipped on the Right chip.
                            if (stateRegion.Side == "" || stateRegion.Side == _sideText)
                            {
                                // An effect without EffectInfo falls back to GENERAL_PURPOSE.
                                eCHIP_FUNCTIONALITY functionality = eCHIP_FUNCTIONALITY.GENERAL_PURPOSE;
                                EffectInfo effectInfo = effectFunctionality.GetEffectInfo(stateRegion.EffectName);
                                if (effectInfo != null)
                                {
                                    functionality = effectInfo.ChipFunctionality;
                                }

                                // programs and environments are owned by all programs
                                eCHIP_FUNCTIONALITY owner = functionality;
                                switch (functionality)
                                {
                                    case eCHIP_FUNCTIONALITY.PROGRAM:
                                        owner = eCHIP_FUNCTIONALITY.ALL_PROGRAMS;
                                        break;
                                    case eCHIP_FUNCTIONALITY.ENVIRONMENT:
                                        owner = eCHIP_FUNCTIONALITY.ALL_PROGRAMS;
                                        break;
                                }
                                // The owner entry also receives the region's own functionality, so
                                // ALL_PROGRAMS is told whether the effect belongs to a program or
                                // an environment.
                                _chipFunctionalityList[owner].BuildEffects(stateRegion, functionality, effectInfo);
                            }
                        }
                        catch (Exception bodyException)
                        {
                            throw new ApplicationException("DEBUG: foreach BODY failed!", bodyException);
                        }
                    }
                }
                catch (Exception loopException)
                {
                    throw new ApplicationException(string.Format("DEBUG: foreach failed at iteration {0} of {1}!", iteration, total), loopException);
                }
            }

            // After building, every functionality checks its effects. The first non-OK status
            // throws EffectException and leaves _effectsBuilt false.
            foreach (KeyValuePair<eCHIP_FUNCTIONALITY, ChipFunctionality> pair in _chipFunctionalityList)
            {
                eEFFECT_STATUS status = pair.Value.CheckEffects();
                if (status != eEFFECT_STATUS.OK)
                {
                    string str = string.Format("Check effect error={0} in {1}", status, Enum.GetName(typeof(eCHIP_FUNCTIONALITY), pair.Key));
                    throw new EffectException(str, status);
                }
            }
            _effectsBuilt = true;
        }
        #endregion

        #region Memory access
        internal void WriteRam(LogicalRamLayout ram, bool bWriteUntilAccess)
        {
            // bWriteUntilAccess is passed on as WriteToRam's all flag, choosing a forced or a
            // normal write.
            WriteToRam(ram, bWriteUntilAccess);
        }

        internal void ReadRAMAttributes(AttributeList attributes)
        {
			// Skipped in simulation and for empty lists, so neither the mutex nor the device is
			// touched in those cases.
			if (!Simulation && (attributes.Count > 0))
			{
				ReadAttributesListFromRam(attributes);
			}
        }

        internal void WriteRAMAttributes(AttributeList attributes)
        {
			if (!Simulation && (attributes.Count > 0))
			{
				WriteAttributesListToRam(attributes, true);
			}
        }
        #endregion
      
        #region Memory access
        internal void WriteEeprom(LogicalEepromLayout eeprom)
		{
			WriteToEeprom(eeprom, false);
	    }

		internal void WriteEeprom(LogicalEepromLayout eeprom, bool exclusive, bool update, bool force)
		{
			// Non-exclusive writes go through WriteToEeprom, which ignores update and syncs the
			// layouts itself. Exclusive writes send the given layout as is and use update to copy
			// it back afterwards.
			if (!exclusive)
			{
				WriteToEeprom(eeprom, force);
			}
			else
			{
				WriteToEepromExclusive(eeprom, force, update);
			}
	    }

        internal void ReadEEPROMAttributesList(IEnumerable attributes, IEnumerable simulAttributes = null)
        {
            // Reads values from the chip into the first list, then copies them raw into the
            // optional second list, which must match the first name for name.
            ReadAttributesListFromEeprom(attributes);
            if (simulAttributes != null)
            {
                CopyAttributeListFromTo(attributes, simulAttributes);
            }
        }
        #endregion
        
        #region Misc
        internal void CopyAttributeListFromTo(IEnumerable attributesFrom, IEnumerable attributesTo)
        {
            // Walks both sequences in lockstep. Each pair must share an L2P name, and every raw
            // cell within the source's row and column counts is copied across. For example, a
            // three-item source with a matching two-item destination copies two pairs, then fails
            // the size check below.
            IEnumerator enumeratorFrom = attributesFrom.GetEnumerator();
            IEnumerator enumeratorTo = attributesTo.GetEnumerator();
            bool moreFrom = enumeratorFrom.MoveNext();
            bool moreTo = enumeratorTo.MoveNext();
            while (moreFrom && moreTo != false)
            {
                Belmerex.Lego2mm2.Attribute attributeFrom = (Belmerex.Lego2mm2.Attribute)enumeratorFrom.Current;
                Belmerex.Lego2mm2.Attribute attributeTo = (Belmerex.Lego2mm2.Attribute)enumeratorTo.Current;
                if (attributeFrom.L2P.Name == attributeTo.L2P.Name)
                {
                    for (int row = 0; row < attributeFrom.RowCount; row++)
                    {
                        for (int column = 0; column < attributeFrom.ColumnCount; column++)
                        {
                            attributeTo.RawValue[row, column] = attributeFrom.RawValue[row, column];
                        }
                    }
                    
                    moreFrom = enumeratorFrom.MoveNext();
                    moreTo = enumeratorTo.MoveNext();
                }
                else
                {
					string str = String.Format("Error while copying attribute list. Source attribute=\"{0}\" destination attribute=\"{1}\"", 
					                           attributeFrom.L2P.Name, attributeTo.L2P.Name);
                    // A name mismatch stops at that pair; pairs before it have already been
                    // overwritten.
                    throw new MiscChipException(str, eMISC_ERRORS.COPY_ATTRIBUTE_LIST_ERROR);
                }
            }
            // Both enumerators must run out together. Two empty lists copy nothing and pass this
            // check.
            if (moreFrom != moreTo)
            {
                string str = "Error while copying attribute list. The lists have different sizes";
                throw new MiscChipException(str, eMISC_ERRORS.COPY_ATTRIBUTE_LIST_ERROR);
			}
		}

        internal void RegionAttributes(Region region, Region filterRegion, AttributeList attributes, bool validOnly, bool write)
        {
			// In simulation nothing is added. Otherwise region and filterRegion are walked in
			// lockstep, window by window and attribute by attribute, stopping at the shorter
			// sequence at each level. The matching attribute from region is appended to
			// attributes, which is not cleared first.
			if (!Simulation)
			{
				IEnumerator regions = region.GetEnumerator();
				IEnumerator filterRegions = filterRegion.GetEnumerator();
				while (regions.MoveNext() && filterRegions.MoveNext())
				{
					Window window = (Window)regions.Current;
					IEnumerator windows = window.GetEnumerator();
					Window filterWindow = (Window)filterRegions.Current;
					IEnumerator filterWindows = filterWindow.GetEnumerator();
					while (windows.MoveNext() && filterWindows.MoveNext())
					{
						Belmerex.Lego2mm2.Attribute filterAttribute = (Belmerex.Lego2mm2.Attribute)filterWindows.Current;
						// With validOnly set, an attribute is kept only if its filter counterpart
						// holds a valid raw value at cell (0,0).
						if (filterAttribute.RawValue.IsValid(0, 0) || !validOnly)
						{
							Belmerex.Lego2mm2.Attribute attribute = (Belmerex.Lego2mm2.Attribute)windows.Current;
							// When collecting for a write, attributes whose fitting access is
							// READ_ONLY are left out; for a read they are kept.
							if ((attribute.L2P.FittingAccess != AccessEnum.READ_ONLY) || !write)
							{
								attributes.Add(attribute);
							}
						}
					}
				}
			}
        }
        #endregion
        
		internal void CommunicationDeviceStatusChange(eCONNECTION_STATUS connectionStatus)
		{
			// Initialize target if not done
			if (_target == null)
			{
				// Creates the target on each status change until one exists, so a target whose
				// creation failed earlier is retried here.
				initialize();
			}

			// Connected means both sides are connected, or only the side that matches this chip
			// is. Any other status leaves Simulation unchanged and only logs.
			if ((connectionStatus == eCONNECTION_STATUS.BOTH_CONNECTED) || (
				(connectionStatus == eCONNECTION_STATUS.LEFT_CONNECTED) && ((BaseSide)DefinedSide == StrictSide.Left)) || (
				(connectionStatus == eCONNECTION_STATUS.RIGHT_CONNECTED) && ((BaseSide)DefinedSide == StrictSide.Right)))
			{
				Simulation = false;
				if (Log.IsInfoEnabled)
				{
					Log.DetailedFlow("{0} chip connected. Connection status: {1} id={2}", SideText, connectionStatus.ToString(), _instnaceID);
				}
				// The WAM medium disables RAM read retries; other media allow 5.
				if (_communicationDevice.Medium == ePRG_MEDIUM.WAM)
				{
					_commMaxRepeat = 0;
				}
				else
				{
					_commMaxRepeat = 5;
				}
				// Fetches the chip ID for this side from the device and clears the disconnected
				// flag before the reconnection check.
				if ((BaseSide)DefinedSide == StrictSide.Right)
				{
					_communicationDevice.GetRightChipID();
				    this.ChipStatus.ChipDisconnected = false;
				}
				else
				{
				    _communicationDevice.GetLeftChipID();
				    this.ChipStatus.ChipDisconnected = false;
				}

				try
				{
					// Check if this chip is reconnecting this very moment
					if (ChipStatus.IsReconnecting == true)
					{
						if (Log.IsInfoEnabled)
						{
							Log.DetailedFlow("Initialize chip after reconnection {0}", SideText);
						}

						// A chip that is reconnecting at this moment restarts its asynchronous
						// status reading.
						ChipStatus.StartAsyncStatusRead();
					}
				}
				catch (Exception e)
				{
					// Any failure there forces ChipStatus into reconnection before the exception
					// is rethrown.
					ChipStatus.ForceReconnection();
					throw e;
				}
			}
			else
			{
				if (Log.IsInfoEnabled)
				{
					Log.DetailedFlow("{0} chip disconnected", SideText);
				}
			}
		}
		
		public void ReplicateEffectsFrom(IChip chip)
		{
			// The same list of effect names is passed to every ReplicateEffectsFrom call below.
			List<string> observedStates = new List<string>();
			observedStates.Add("DeviceIdentification");
			observedStates.Add("DeviceIdentification");
			observedStates.Add("SW_ConfirmitySignature");
			observedStates.Add("SW_SignatureValidity");
			observedStates.Add("SW_PacketNumber");
			observedStates.Add("SW_FittingSessionActive");

			(this.IGeneralPurpose as GeneralPurpose).ReplicateEffectsFrom((chip as FusionChip).IGeneralPurpose as GeneralPurpose, observedStates);
			(this.IAccoustics as Accoustics).ReplicateEffectsFrom((chip as FusionChip).IAccoustics as Accoustics, observedStates);
			(this.IAllPrograms as AllPrograms).ReplicateEffectsFrom((chip as FusionChip).IAllPrograms as AllPrograms, observedStates);

			// Program numbers come from this chip, and the source chip is asked for the same
			// numbers and environment types. Program-level and environment-level effects are
			// replicated after the three top-level functionalities.
			foreach (int number in this.IAllPrograms.ProgramNumberList)
			{
				IProgram prog = this.Programs[number];
				IProgram progin = ((IAllPrograms)chip.IAllPrograms).GetIProgram(number);
				(prog as ChipFunctionality).ReplicateEffectsFrom(progin as ChipFunctionality, observedStates);

				foreach (eENVIRONMENT_TYPE etype in prog.Automatics.GetSupportedEnvironments())
				{
					(prog.Automatics.GetIEnvironment(etype) as ChipFunctionality).ReplicateEffectsFrom((progin.Automatics.GetIEnvironment(etype) as ChipFunctionality), observedStates);
				}
			}
		}
		
        /// <summary>
        /// Copy settings from one instance to another
        /// </summary>
        /// <param name="fusionChip"></param>
		internal virtual void CopyFrom(FusionChip fusionChip)
		{
		    // The device and target are shared by reference, not duplicated. The field is set
		    // directly, bypassing the CommunicationDevice setter, so no status handler is
		    // registered for this chip.
		    _communicationDevice = fusionChip._communicationDevice;
		    _target = fusionChip._target;
		    _definedSide = fusionChip._definedSide;
		    _sideText = fusionChip._sideText;
		    _mmTargetID = fusionChip._mmTargetID;
		    _settingsLoaded = fusionChip._settingsLoaded;
		    _workSettingsName = fusionChip._workSettingsName;

		    ((AllPrograms)IAllPrograms).CopyFrom((AllPrograms)fusionChip.IAllPrograms);

		    _effectsBuilt = fusionChip._effectsBuilt;
            _chipFunctionalityIntilialized = fusionChip._chipFunctionalityIntilialized;
            _simulation = fusionChip._simulation;

			// Status, change handler and settings copy through their own CopyFrom. This chip keeps
			// its own mutex, instance ID, identification and effect objects.
			_chipStatus.CopyFrom(fusionChip._chipStatus);
            _changeHandler.CopyFrom(fusionChip._changeHandler);

			_chipSettings.CopyFrom(fusionChip._chipSettings);
		}
		#endregion
	        
		#region Public access to memory. Used for direct test through SWIG
		/// <summary>
		/// Read RAM
		/// </summary>
		public void ReadRam()
		{
		    ReadFromRam();
		}

		/// <summary>
		/// Write RAM
		/// </summary>
		public void WriteRam()
		{
		    // Always a forced write of the pending RamWrite layout, which is invalidated once the
		    // write succeeds.
		    WriteToRam(RamWrite, true);
		}

		/// <summary>
		/// Write EEPROM
		/// </summary>
		/// <param name="All"></param>
		public void WriteEeprom(bool All)
		{
		    // Always writes the working EepromSimul, which WriteToEeprom first copies into Eeprom.
		    WriteToEeprom(EepromSimul, All);
		}

		/// <summary>
		/// Resets chip
		/// </summary>
		public void Reset()
		{
			// The public reset passes true, while RestoreFeaturesAfterFitting passes false.
			PIFCommands.Reset(true);
		}

		/// <summary>
		/// Download hex image to chip
		/// </summary>
		/// <param name="imageName"></param>
		public void WriteImage(string imageName)
		{
			// The file is imported and merged into Eeprom before the mutex is taken and the
			// connection is checked, so the layout changes even if the download then throws. There
			// is no simulation check: an unconnected chip throws ERR_CHIP_DISCONNECT.
			CoreImage coreImage = new CoreImage();
			coreImage.Import(imageName);
			CoreImageMerge.Merge(Eeprom, coreImage);
			try
			{
				_mutex.WaitOne();
				_communicationDevice.HasCommunicationError(true);
				if (!IsConnected())
				{
					throw new CommunicationException("Chip disconnected A", eCOMMUNICATION_ERRORS.ERR_CHIP_DISCONNECT);
				}
				if (!ChipEmulatorIsActive)
				{
					_target.WriteImage(coreImage);
				}
			}
			finally
			{
				_mutex.ReleaseMutex();
			}
		}

		/// <summary>
		/// Upload hex image from chip
		/// </summary>
		/// <param name="imageName"></param>
		public void ReadImage(string imageName)
		{
			// The image is shaped from the target's core version, CRC byte count and chip version,
			// so _target must already exist. The data buffer is a fixed-size zeroed array that the
			// target read fills.
			CoreImage coreImage = new CoreImage(_target.L2P.CoreVersion, (int)_target.L2P.BytesPerCRC);
			coreImage.ChipVersion = _target.L2P.ChipVersion;
			coreImage.SetData(new byte[65505]);
			try
			{
				_mutex.WaitOne();
				_communicationDevice.HasCommunicationError(true);
				if (!IsConnected())
				{
					throw new CommunicationException("Chip disconnected B", eCOMMUNICATION_ERRORS.ERR_CHIP_DISCONNECT);
				}
				if (!ChipEmulatorIsActive)
				{
					_target.ReadImage(coreImage);
				}
			}
			finally
			{
				_mutex.ReleaseMutex();
			}
			// Export happens after the mutex is released. With the emulator active, the untouched
			// buffer is exported.
			coreImage.ExportToFile(imageName);
		}
		#endregion
	        
		#region Protected Internal General functionality
        /// <summary>
        /// Stops the asynchronous status reading and resets the chip
        /// after the fitting session.
        /// </summary>
        protected internal virtual void RestoreFeaturesAfterFitting()
        {
        	Log.DetailedFlow("Restore features after fitting (disconnected state) {0}", SideText);
			// Any exception from stopping the status read or from the reset is swallowed, so
			// closing a session does not fail on communication errors.
			try
			{
				ChipStatus.StopAsyncStatusRead();
				PIFCommands.Reset(false);
            }
            catch (Exception)
            {
                // Ignore communication errors here
            }
        }

        /// <summary>
        /// First read from chip. Setup tdr layout etc.
        /// </summary>
		protected internal virtual void InitialRead()
		{
			Effect effect;
			EffectState effState;
			AttributeList attributesEEPROMSimul = new AttributeList();
			attributesEEPROMSimul.Clear();
			AttributeList attributesRAM = new AttributeList();
			attributesRAM.Clear();
			AttributeList attributesEEPROM = new AttributeList();
			attributesEEPROM.Clear();

			Log.DetailedFlow("Initial read from chip {0}", SideText);			

			// Each of six general-purpose effects is taken in one named state. That state's
			// attributes are added to two lists that differ only in the last AddAttributesInList
			// flag.
			effect = (this.IGeneralPurpose.GetIEffect("SW_SignatureValidity") as Effect);
			effState = effect.GetEffectState("SealedByProduction");
			effState.AddAttributesInList(attributesEEPROMSimul, true, false, false);
			effState.AddAttributesInList(attributesEEPROM, true, false, true);

			effect = (this.IGeneralPurpose.GetIEffect("SW_ConfirmitySignature") as Effect);
			effState = effect.GetEffectState("Default_SW_ConfirmitySignature");
			effState.AddAttributesInList(attributesEEPROMSimul, true, false, false);
			effState.AddAttributesInList(attributesEEPROM, true, false, true);
			
			effect = (this.IGeneralPurpose.GetIEffect("SW_FittingSessionActive") as Effect);
			effState = effect.GetEffectState("FittingSessionClosed");
			effState.AddAttributesInList(attributesEEPROMSimul, true, false, false);
			effState.AddAttributesInList(attributesEEPROM, true, false, true);
			
			effect = (this.IGeneralPurpose.GetIEffect("SW_FittingSide") as Effect);
			effState = effect.GetEffectState("Undefined_Side");
			effState.AddAttributesInList(attributesEEPROMSimul, true, false, false);
			effState.AddAttributesInList(attributesEEPROM, true, false, true);

			effect = (this.IGeneralPurpose.GetIEffect("SW_PacketNumber") as Effect);
			effState = effect.GetEffectState("Default_PacketNumber");
			effState.AddAttributesInList(attributesEEPROMSimul, true, false, false);
			effState.AddAttributesInList(attributesEEPROM, true, false, true);
			
			effect = (this.IGeneralPurpose.GetIEffect("DeviceIdentification") as Effect);
			effState = effect.GetEffectState("Device_Init");
			effState.AddAttributesInList(attributesEEPROMSimul, true, false, false);
			effState.AddAttributesInList(attributesEEPROM, true, false, true);
			
			// One EEPROM read fills the first list, and its raw values are then copied into the
			// second. Both lists must therefore hold the same attributes in the same order, or
			// MiscChipException is thrown.
			ReadEEPROMAttributesList(attributesEEPROMSimul, attributesEEPROM);
            
            (this.IGeneralPurpose as GeneralPurpose).GetSimulateDeviceInfo(ref _deviceInfo);
            // Extended status is switched on before the status read that ends the initial read.
            _chipStatus.ReadExtendedStatus = true;
            _chipStatus.ReadChipStatus();
		}
		#endregion
	        
 		#region Protected Internal irect access to chip layout structures - not to be used outside Logical Chip model
		/// <summary>
		/// Copies the chips ram memory in to the Ram layout
		/// </summary>
		/// <returns></returns>
		protected internal void ReadFromRam()
		{
			if (!Simulation)
			{
				// The connection is checked before waiting for the mutex and again after acquiring
				// it, because the device may drop while this call waits.
				_communicationDevice.HasCommunicationError(true);
				if (!IsConnected())
				{
					throw new CommunicationException("Chip disconnected C", eCOMMUNICATION_ERRORS.ERR_CHIP_DISCONNECT);
				}
				try
				{
					_mutex.WaitOne();
					if (((int)Globals.LogFlags & (int)eLOG_FLAGS.COMMUNICATION_READ) > 0 && Log.IsInfoEnabled)
					{
						Log.DetailedFlow("Read RAM {0}", SideText);
					}
					_communicationDevice.HasCommunicationError(true);
					if (!IsConnected())
					{
						throw new CommunicationException("Chip disconnected D", eCOMMUNICATION_ERRORS.ERR_CHIP_DISCONNECT);
					}
					// With the emulator active, the chip is not read and Ram keeps its previous
					// contents.
					if (!ChipEmulatorIsActive)
					{
						_target.ReadRAM(Ram);
					}
				}
				catch (Exception e)
				{
					// Every failure inside, including the disconnect check made while holding the
					// mutex, is reported to the device and resurfaces as ERR_READ_RAM.
					_communicationDevice.HandleCommunicationErrors(eCOMMUNICATION_ERRORS.ERR_READ_RAM, e);
					string str = "Couldn't read from RAM " + SideText;

					throw new CommunicationException(str, eCOMMUNICATION_ERRORS.ERR_READ_RAM);
				}
				finally
				{
					_mutex.ReleaseMutex();
				}
			}
		}

		/// <summary>
		/// Copies the chips current ram memory Ram layout in to chip. Where there
		/// have been changes since last copy.
		/// </summary>
		/// <returns></returns>
		protected internal void WriteToRam(LogicalRamLayout ram, bool all)
		{
            // In simulation nothing happens, and RamWrite stays valid.
            if (!Simulation)
			{
				try
				{
					_mutex.WaitOne();
					_communicationDevice.HasCommunicationError(true);
					if (!IsConnected())
					{
						throw new CommunicationException("Chip disconnected E", eCOMMUNICATION_ERRORS.ERR_CHIP_DISCONNECT);
					}

					// The all flag selects WriteRAMForce; otherwise WriteRAM is used. In both
					// branches the emulator receives the same layout whenever a device is
					// attached.
					if (all)
					{
						if (((int)Globals.LogFlags & (int)eLOG_FLAGS.COMMUNICATION_WRITE) > 0 && Log.IsInfoEnabled)
						{
							Log.DetailedFlow("Write force to RAM " + SideText);
						}
						_communicationDevice.HasCommunicationError(true);
						if (!IsConnected())
						{
							throw new CommunicationException("Chip disconnected F", eCOMMUNICATION_ERRORS.ERR_CHIP_DISCONNECT);
						}
						if (!ChipEmulatorIsActive)
						{
							_target.WriteRAMForce(ram);
						}

						if(ChipEmulatorIsPresent)
						{
							_communicationDevice.ChipEmulator.WriteRam(this, ram);
						}
					}
					else
					{
						if (((int)Globals.LogFlags & (int)eLOG_FLAGS.COMMUNICATION_WRITE) > 0 && Log.IsInfoEnabled)
						{
							Log.DetailedFlow("Write to RAM {0}", SideText);
						}
						if (!ChipEmulatorIsActive)
						{
							_target.WriteRAM(ram);
						}

						if(ChipEmulatorIsPresent)
						{
							_communicationDevice.ChipEmulator.WriteRam(this, ram);
						}
					}
					if (((int)Globals.LogFlags & (int)eLOG_FLAGS.GENERAL) > 0 && Log.IsDebugEnabled)
					{
						Log.DebugFlow("Write to RAM completed{0}", SideText);
					}

					// invalidate only the WriteRAM, not the actual Ram
					if (ram == RamWrite)
					{
					ram.SetInvalid();
					}
				}
                catch (Lego2Exception ex)
                {
                    // Lego2 failures carry their error type into the message. Both catch paths
                    // report to the device before rethrowing as ERR_WRITE_RAM.
                    eCOMMUNICATION_ERRORS error = eCOMMUNICATION_ERRORS.ERR_WRITE_RAM;
                    _communicationDevice.HandleCommunicationErrors(error, ex);
					string str = String.Format("Couldn't write to RAM " + SideText + ".Lego2MM2 error type = \"{0}\"", ex.ErrorType.ToString());

					throw new CommunicationException(str, error, ex);
                }
				catch (Exception e)
				{
					eCOMMUNICATION_ERRORS error = eCOMMUNICATION_ERRORS.ERR_WRITE_RAM;
					_communicationDevice.HandleCommunicationErrors(error, e);
					string str = "Couldn't write to RAM " + SideText;

					throw new CommunicationException(str, error, e);
				}
				finally
				{
					_mutex.ReleaseMutex();
				}
			}
		}

		/// <summary>
		/// Copies Ram attributes from ram layout in to collection. Where there
		/// have been changes since last copy.
		/// </summary>
		/// <param name="attributes"></param>
		protected internal void ReadAttributesListFromRam(IEnumerable attributes)
		{
			if (!Simulation)
			{
				bool finish = false;
				int repeatCount = 0;
				string str;
				_communicationDevice.HasCommunicationError(true);
				// Waits at most MAX_COMMUNICATION_TIME_IN_MILLISEC. The wait sits outside the try,
				// so a timeout throws ERR_READ_RAM_TIMEOUT without releasing a mutex it never
				// acquired.
				if (!_mutex.WaitOne(Fusion.CommunicationDevice.MAX_COMMUNICATION_TIME_IN_MILLISEC))
				{
					str = "Time out waiting for communication device " + SideText + " id=" + InstanceID;

					throw new CommunicationException(str, eCOMMUNICATION_ERRORS.ERR_READ_RAM_TIMEOUT);
				}
				try
				{
					if (((int)Globals.LogFlags & (int)eLOG_FLAGS.COMMUNICATION_READ) > 0 && Log.IsDebugEnabled)
					{
						Log.DebugFlow("Read attribute list from RAM {0}", SideText);
					}
					// Each failure raises repeatCount, and retrying continues while repeatCount is
					// at most _commMaxRepeat. With 5, failures one to five retry and the sixth
					// throws; with 0, the first failure throws.
					do 
					{
						try
						{
							_communicationDevice.HasCommunicationError(true);
							if (!ChipEmulatorIsActive)
							{
								_target.ReadRAM(attributes);
							}
							if(ChipEmulatorIsPresent)
							{
								_communicationDevice.ChipEmulator.ReadRam(this, attributes);
							}
							finish = true;
							Log.DebugFlow("Read attribute list from RAM completed {0}", SideText);
						}
						catch (Lego2Exception ex)
						{
							str = String.Format("Couldn't read attribute list from RAM " + SideText + "Reason: " + ex.Message + ". Lego2MM2 error type = \"{0}\"", ex.ErrorType.ToString());
							repeatCount++;
							// A READ_PROTOCOL_TIMEOUT ends retrying at once. Other Lego2 errors
							// wait _commRepeatPeriodInMs before the next attempt.
							if ((repeatCount <= _commMaxRepeat) && (ex.ErrorType != ErrorTypeCode.READ_PROTOCOL_TIMEOUT))
							{
								Log.DebugFlow("{0} Retry: {1}", str, repeatCount);
								Thread.Sleep(_commRepeatPeriodInMs);
							}
							else
							{
								finish = true;
								eCOMMUNICATION_ERRORS error = eCOMMUNICATION_ERRORS.ERR_READ_RAM;
								_communicationDevice.HandleCommunicationErrors(error, ex);
							
								throw new CommunicationException(str, error, ex);
							}
						}
						catch (CommunicationException)
						{
							// A CommunicationException raised by the attempt itself, such as from
							// HasCommunicationError, ends the loop without a retry.
							finish = true;
							throw;
						}
						catch (Exception e)
						{
							// Other exceptions retry at once, without the pause, under the same
							// count.
							str = "Couldn't read attribute list from RAM " + SideText;
							repeatCount++;
							if (repeatCount <= _commMaxRepeat)
							{
								Log.DebugFlow("{0} Retry: {1}", str, repeatCount);
							}
							else
							{
								finish = true;
								eCOMMUNICATION_ERRORS error = eCOMMUNICATION_ERRORS.ERR_READ_RAM;
								_communicationDevice.HandleCommunicationErrors(error, e);
							
								throw new CommunicationException(str, error, e);
							}
						}
					} while (!finish);
				}
				finally
				{
					_mutex.ReleaseMutex();
				}
			}
		}

		/// <summary>
		/// Copies Ram attributes from collection in to chip. Where there
		/// have been changes since last copy.
		/// </summary>
		/// <param name="attributes"></param>
		protected internal void WriteAttributesListToRam(IEnumerable attributes, bool all)
		{
			if (!Simulation)
			{
				_communicationDevice.HasCommunicationError(true);
				if (!IsConnected())
				{
					throw new CommunicationException("Chip disconnected G", eCOMMUNICATION_ERRORS.ERR_CHIP_DISCONNECT);
				}
				try
				{
					_mutex.WaitOne();
					if (all)
					{
						if (((int)Globals.LogFlags & (int)eLOG_FLAGS.COMMUNICATION_WRITE) > 0 && Log.IsInfoEnabled)
						{
							Log.DetailedFlow("Write attribute list to RAM {0}", SideText);
						}
						_communicationDevice.HasCommunicationError(true);
						if (!IsConnected())
						{
							throw new CommunicationException("Chip disconnected H", eCOMMUNICATION_ERRORS.ERR_CHIP_DISCONNECT);
						}
						if (!ChipEmulatorIsActive)
						{
							_target.WriteRAMForce(attributes);
						}
					}
					else
					{
						if (((int)Globals.LogFlags & (int)eLOG_FLAGS.COMMUNICATION_WRITE) > 0 && Log.IsInfoEnabled)
						{
							Log.DetailedFlow("Write attribute list to RAM {0}", SideText);
						}
						_communicationDevice.HasCommunicationError(true);
						if (!IsConnected())
						{
							throw new CommunicationException("Chip disconnected I", eCOMMUNICATION_ERRORS.ERR_CHIP_DISCONNECT);
						}
						if (!ChipEmulatorIsActive)
						{
							_target.WriteRAM(attributes);
						}
					}

					// The emulator is given the whole RamWrite layout, not the attribute list.
					// RamWrite is then invalidated, whatever list was written.
					if(ChipEmulatorIsPresent)
					{
						_communicationDevice.ChipEmulator.WriteRam(this, RamWrite);
					}

					if (((int)Globals.LogFlags & (int)eLOG_FLAGS.GENERAL) > 0 && Log.IsDebugEnabled)
					{
						Log.DebugFlow("Write attribute list to RAM completed{0}", SideText);
					}
					RamWrite.SetInvalid();
				}
				catch (Lego2Exception ex)
                {
                    eCOMMUNICATION_ERRORS error = eCOMMUNICATION_ERRORS.ERR_WRITE_RAM;
                    _communicationDevice.HandleCommunicationErrors(error, ex);
					string str = String.Format("Couldn't write attribute list TO RAM " + SideText + ". Lego2MM2 error type = \"{0}\"", ex.ErrorType.ToString());

					throw new CommunicationException(str, error, ex);
                }
				catch (Exception e)
                {
                    eCOMMUNICATION_ERRORS error = eCOMMUNICATION_ERRORS.ERR_WRITE_RAM;
					_communicationDevice.HandleCommunicationErrors(error, e);
					string str = "Couldn't write attribute list TO RAM";

					throw new CommunicationException(str, error, e);
				}
				finally
				{
					_mutex.ReleaseMutex();
				}
			}
		}

		#region EEPROM
		/// <summary>
		/// Read from EEPROM 
		/// </summary>
		protected internal void ReadFromEeprom()
		{
			if (!Simulation)
			{
				_communicationDevice.HasCommunicationError(true);
				if (!IsConnected())
				{
					throw new CommunicationException("Chip disconnected J", eCOMMUNICATION_ERRORS.ERR_CHIP_DISCONNECT);
				}
				try
				{
					_mutex.WaitOne();
					_communicationDevice.HasCommunicationError(true);
					if (!IsConnected())
					{
						throw new CommunicationException("Chip disconnected K", eCOMMUNICATION_ERRORS.ERR_CHIP_DISCONNECT);
					}
					if (!ChipEmulatorIsActive)
					{
						// Both values and structure are read into Eeprom. The emulator then reads
						// into the same layout when a device is attached.
						_target.ReadEEPROM(Eeprom);
                        _target.ReadStructure(Eeprom);
					}
					if(ChipEmulatorIsPresent)
					{
						_communicationDevice.ChipEmulator.ReadEeprom(this, Eeprom);
					}
					// The working copy is refreshed from what was just read into Eeprom.
					EepromSimul.CopyFrom(Eeprom, false);
				}
				catch (Lego2Exception ex)
                {
                    eCOMMUNICATION_ERRORS error = eCOMMUNICATION_ERRORS.ERR_READ_EEPROM;
                    _communicationDevice.HandleCommunicationErrors(error, ex);
					String str = String.Format("Couldn't from EEPROM. Lego2MM2 error type = \"{0}\"", ex.ErrorType.ToString());

					throw new CommunicationException(str, error, ex);
                }
				catch (Exception e)
				{
					eCOMMUNICATION_ERRORS error = eCOMMUNICATION_ERRORS.ERR_READ_EEPROM;
					_communicationDevice.HandleCommunicationErrors(error, e);
					string str = "Couldn't read from EEPROM";

					throw new CommunicationException(str, error, e);
				}
				finally
				{
					_mutex.ReleaseMutex();
				}
			}
		}

		/// <summary>
		/// Write to EEPROM - two versions (force and not force)
		/// </summary>
		/// <param name="eeprom"></param>
		/// <param name="all"></param>
		protected internal void WriteToEeprom(LogicalEepromLayout eeprom, bool all)
		{
			string str;
			// A low battery blocks the write only when the chip is not simulated, and the check
			// runs before any layout is touched.
			if (ChipStatus.BatteryLow && !Simulation)
			{
				str = String.Format("Couldn't write to Eeprom " + SideText + ". Battery Low, level=" + ChipStatus.BatteryLevel.ToString());
				throw new CommunicationException(str, eCOMMUNICATION_ERRORS.ERR_WRITE_EEPROM_BATTERY_LOW);
			}
			if (!Simulation)
			{
				_communicationDevice.HasCommunicationError(true);
				if (!IsConnected())
				{
					throw new CommunicationException("Chip disconnected L", eCOMMUNICATION_ERRORS.ERR_CHIP_DISCONNECT);
				}
			}
			// The layouts are synced even in simulation. A foreign layout is copied, data and
			// control, into both Eeprom and EepromSimul; EepromSimul is copied into Eeprom;
			// passing Eeprom itself copies nothing. The chip then always receives Eeprom, never
			// the argument directly.
			if ((eeprom != Eeprom) && (eeprom != EepromSimul))
			{
				Eeprom.CopyFrom(eeprom, true);
				Eeprom.CopyControlFrom(eeprom);
				EepromSimul.CopyFrom(eeprom, true);
				EepromSimul.CopyControlFrom(eeprom);
			}
			if (eeprom == EepromSimul)
			{
				Eeprom.CopyFrom(EepromSimul, true);
				Eeprom.CopyControlFrom(EepromSimul);
			}
			if (!Simulation)
			{
				try
				{
					_mutex.WaitOne();

					// The all flag picks WriteEEPROMForce over WriteEEPROM. Both branches also
					// write the structure and feed the emulator when a device is attached.
					if (all)
					{
						if (((int)Globals.LogFlags & (int)eLOG_FLAGS.EEPROM_WRITE) > 0 && Log.IsInfoEnabled)
						{
							Log.DetailedFlow("Write force to EEPROM {0}", SideText);
						}
						_communicationDevice.HasCommunicationError(true);
						if (!IsConnected())
						{
							throw new CommunicationException("Chip disconnected M", eCOMMUNICATION_ERRORS.ERR_CHIP_DISCONNECT);
						}
						if (!ChipEmulatorIsActive)
						{
							_target.WriteEEPROMForce(Eeprom);
							_target.WriteStructure(Eeprom);
						}
						if(ChipEmulatorIsPresent)
						{

							_communicationDevice.ChipEmulator.WriteEeprom(this, Eeprom);
						}
					}
					else
					{
						if (((int)Globals.LogFlags & (int)eLOG_FLAGS.EEPROM_WRITE) > 0 && Log.IsInfoEnabled)
						{
							Log.DetailedFlow("Write to EEPROM {0} (id={1})", SideText, _instnaceID.ToString());
						}
						_communicationDevice.HasCommunicationError(true);
						if (!IsConnected())
						{
							throw new CommunicationException("Chip disconnected N", eCOMMUNICATION_ERRORS.ERR_CHIP_DISCONNECT);
						}
						if (!ChipEmulatorIsActive)
						{
							_target.WriteEEPROM(Eeprom);
							_target.WriteStructure(Eeprom);
						}
						if(ChipEmulatorIsPresent)
						{
							_communicationDevice.ChipEmulator.WriteEeprom(this, Eeprom);
						}
						if (((int)Globals.LogFlags & (int)eLOG_FLAGS.GENERAL) > 0 && Log.IsDebugEnabled)
						{
							Log.DebugFlow("Write to EEPROM completed{0}", SideText);
						}
					}
				}
                catch (Lego2Exception ex)
                {
                    eCOMMUNICATION_ERRORS error = eCOMMUNICATION_ERRORS.ERR_WRITE_EEPROM;
                    _communicationDevice.HandleCommunicationErrors(error, ex);
					str = String.Format("Couldn't write to Eeprom " + SideText + ". Lego2MM2 error type = \"{0}\"", ex.ErrorType.ToString());

					throw new CommunicationException(str, error, ex);
                }
				catch (Exception e)
                {
                    eCOMMUNICATION_ERRORS error = eCOMMUNICATION_ERRORS.ERR_WRITE_EEPROM;
					_communicationDevice.HandleCommunicationErrors(error, e);
					str = "Couldn't write to Eeprom " + SideText;

					throw new CommunicationException(str, error, e);
				}
				finally
				{
					_mutex.ReleaseMutex();
				}
			}
			else
			{
				// In simulation the working settings are applied through the target instead of
				// being written, when a target exists.
				if (_target != null)
				{
					_target.ApplySettings(EepromSimul);
				}
			}
		}

		/// <summary>
		/// Write to EEPROM - two versions (force and not force) in exclusive 
		/// region mode, where only that region is written.
		/// Watch out for effect and depencies across regions though
		/// </summary>
		/// <param name="eeprom"></param>
		/// <param name="force"></param>
		/// <param name="update"></param>
		protected internal void WriteToEepromExclusive(LogicalEepromLayout eeprom, bool force, bool update)
		{
			// Unlike WriteToEeprom, there is no battery check, no structure write and no emulator
			// call, and the given layout is sent as is rather than through Eeprom.
			if (!Simulation)
			{
				_communicationDevice.HasCommunicationError(true);
				if (!IsConnected())
				{
					throw new CommunicationException("Chip disconnected O", eCOMMUNICATION_ERRORS.ERR_CHIP_DISCONNECT);
				}
				try
				{
					_mutex.WaitOne();

					if (force)
					{
						if (((int)Globals.LogFlags & (int)eLOG_FLAGS.EEPROM_WRITE) > 0 && Log.IsInfoEnabled)
						{
							Log.DetailedFlow("Write force to EEPROM {0}", SideText);
						}
						_communicationDevice.HasCommunicationError(true);
						if (!IsConnected())
						{
							throw new CommunicationException("Chip disconnected P", eCOMMUNICATION_ERRORS.ERR_CHIP_DISCONNECT);
						}
						if (!ChipEmulatorIsActive)
						{
							_target.WriteEEPROMForce(eeprom);
						}
						if (((int)Globals.LogFlags & (int)eLOG_FLAGS.GENERAL) > 0 && Log.IsDebugEnabled)
						{
							Log.DebugFlow("Write force to EEPROM completed{0}", SideText);
						}
					}
					else
					{
						if (((int)Globals.LogFlags & (int)eLOG_FLAGS.EEPROM_WRITE) > 0 && Log.IsInfoEnabled)
						{
							Log.DetailedFlow("Write to EEPROM {0} (id={1})", SideText, _instnaceID.ToString());
						}
						_communicationDevice.HasCommunicationError(true);
						if (!IsConnected())
						{
							throw new CommunicationException("Chip disconnected Q", eCOMMUNICATION_ERRORS.ERR_CHIP_DISCONNECT);
						}
						if (!ChipEmulatorIsActive)
						{
							_target.WriteEEPROM(eeprom);
						}
						if (((int)Globals.LogFlags & (int)eLOG_FLAGS.GENERAL) > 0 && Log.IsDebugEnabled)
						{
							Log.DebugFlow("Write force to EEPROM completed{0}", SideText);
						}
					}
					
					// update state flags in global structs
					if (update)
					{
						// Control state is taken from Eeprom into the written layout, then that
						// layout is copied into both Eeprom and EepromSimul. This runs only after
						// a successful write.
						eeprom.CopyControlFrom(Eeprom);
						Eeprom.CopyFrom(eeprom, true);
						EepromSimul.CopyFrom(eeprom, true);
					}
				}
				catch (Lego2Exception ex)
                {
                    eCOMMUNICATION_ERRORS error = eCOMMUNICATION_ERRORS.ERR_WRITE_EEPROM;
                    _communicationDevice.HandleCommunicationErrors(error, ex);
					string str = String.Format("Couldn't write to Eeprom " + SideText + ". Lego2MM2 error type = \"{0}\"", ex.ErrorType.ToString());

					throw new CommunicationException(str, error, ex);
                }
				catch (Exception e)
                {
                    eCOMMUNICATION_ERRORS error = eCOMMUNICATION_ERRORS.ERR_WRITE_EEPROM;
					_communicationDevice.HandleCommunicationErrors(error, e);
					string str = "Couldn't write to Eeprom " + SideText;

					throw new CommunicationException(str, error, e);
				}
				finally
				{
					_mutex.ReleaseMutex();
				}
			}
			else
			{
				// In simulation nothing is written. With update set, the layout is copied into
				// Eeprom and EepromSimul, and both are applied to the target when one exists.
				if (update)
				{
					Eeprom.CopyFrom(eeprom, true);
					EepromSimul.CopyFrom(eeprom, true);
					if (_target != null)
					{
						_target.ApplySettings(EepromSimul);
						_target.ApplySettings(Eeprom);
					}
				}
			}
		}

		/// <summary>
		/// Reads an attribute list from EEPROM
		/// </summary>
		/// <param name="attributes"></param>
		protected internal void ReadAttributesListFromEeprom(IEnumerable attributes)
		{
			if (!Simulation)
			{
				// Uses the same double connection check as ReadFromRam, but makes a single attempt
				// with no retries. Every failure surfaces as ERR_READ_EEPROM after being reported
				// to the device.
				_communicationDevice.HasCommunicationError(true);
				if (!IsConnected())
				{
					throw new CommunicationException("Chip disconnected R", eCOMMUNICATION_ERRORS.ERR_CHIP_DISCONNECT);
				}
				try
				{
					_mutex.WaitOne();
					if (((int)Globals.LogFlags & (int)eLOG_FLAGS.EEPROM_READ) > 0 && Log.IsInfoEnabled)
					{
						Log.DetailedFlow("Read attribute list from EEPROM {0} Chip ID={1} Communication device ID={2}", SideText, _instnaceID.ToString(), _communicationDevice.InstanceNumber.ToString());
					}
					_communicationDevice.HasCommunicationError(true);
					if (!IsConnected())
					{
						throw new CommunicationException("Chip disconnected S", eCOMMUNICATION_ERRORS.ERR_CHIP_DISCONNECT);
					}
					if (!ChipEmulatorIsActive)
					{
						_target.ReadEEPROM(attributes);
					}
					if(ChipEmulatorIsPresent)
					{
						_communicationDevice.ChipEmulator.ReadEeprom(this, attributes);
					}
				}
				catch (Lego2Exception ex)
                {
                    eCOMMUNICATION_ERRORS error = eCOMMUNICATION_ERRORS.ERR_READ_EEPROM;
                    _communicationDevice.HandleCommunicationErrors(error, ex);
					string str = String.Format("Couldn't read attribute list from EEPROM " + SideText + ". Lego2MM2 error type = \"{0}\"", ex.ErrorType.ToString());

					throw new CommunicationException(str, error, ex);
                }
				catch (Exception e)
				{
					eCOMMUNICATION_ERRORS error = eCOMMUNICATION_ERRORS.ERR_READ_EEPROM;
					_communicationDevice.HandleCommunicationErrors(error, e);
					string str = "Couldn't read attribute list from EEPROM " + SideText;

					throw new CommunicationException(str, error, e);
				}
				finally
				{
					_mutex.ReleaseMutex();
				}
			}
		}
        #endregion
        #endregion
        #endregion
        
        #region Private ...
        /// <summary>
        /// Applys settings as the currently used settings in the chip
        /// as we move along in the fitting session
        /// </summary>
		private void ApplyAsCurrentSettings()
		{
			if (Log.IsInfoEnabled)
			{
				Log.DetailedFlow("Apply as current settings {0}", SideText);
			}
			// The working copy becomes both the compare baseline and the chip image.
			EepromCompare.CopyFrom(EepromSimul, true);
			Eeprom.CopyFrom(EepromSimul, true);
			// The target is created on demand. If that fails, it stays null and nothing is
			// applied.
			if (_target == null)
			{
				initialize();
			}
			if (_target != null)
			{
				// Eeprom is applied first, then EepromSimul.
				Target.ApplySettings(Eeprom);
				Target.ApplySettings(EepromSimul);
			}
		}
        #endregion
    }
}
