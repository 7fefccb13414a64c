/*
 * Specializes the shared chip model for the ALOHA21 memory map: it holds that map's RAM and EEPROM
 * layouts and plugs ALOHA21 helper objects into the base class. The constructor builds the
 * helpers, allocates the layouts and then calls initialize. Clone does the same and then copies
 * every layout except the RAM write layout through CopyFrom. Data read from the device goes from
 * SmartReadFromEeprom into the EEPROM layout and then into the simulated layout, which
 * control-vector queries, snapshots and change detection read. The direct reads and writes through
 * _target in this class all run while CommMutex is held.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Diagnostics;
using Evvonex.Common;
using Belmerex.Lego2mm2;
using Fusion.Effects;
using Belverio.MemoryMaps.ALOHA21;
using Fusion.ChipLibrary;
using Chip;
using LogicalRamLayout = Belverio.MemoryMaps.ALOHA21.LogicalRamLayout;
using LogicalEepromLayout = Belverio.MemoryMaps.ALOHA21.LogicalEepromLayout;

namespace Fusion.Aloha21
{
    /// <summary>
    /// The base class sees the ALOHA21 layouts only through the overridden properties, which return
    /// them typed as the Lego2mm2 base layouts.
    /// </summary>
    public class Aloha21Chip : FusionChip
    {
        /// <summary>
        /// RAM image for this chip; CopyFrom fills it from the source chip's Ram.
        /// </summary>
        protected LogicalRamLayout _ram;
        /// <summary>
        /// RAM values that SetFeaturesForFitting sets before calling ApplyChanges; CopyFrom does
        /// not copy it.
        /// </summary>
        protected LogicalRamLayout _ram_write;
        /// <summary>
        /// EEPROM image filled by SmartReadFromEeprom from the device or the emulator;
        /// ComputeControlChanges compares the simulated layout against it.
        /// </summary>
        protected LogicalEepromLayout _eeprom;
        /// <summary>
        /// Working EEPROM image that control vectors and snapshots read. SmartReadFromEeprom
        /// overwrites it from _eeprom once all regions have been read.
        /// </summary>
        protected LogicalEepromLayout _eeprom_simul;
        /// <summary>
        /// Allocated in the constructor and copied in CopyFrom; the shown code uses it nowhere
        /// else.
        /// </summary>
        protected LogicalEepromLayout _eeprom_compare;
        /// <summary>
        /// Allocated in the constructor and copied in CopyFrom, where the source must be an
        /// Aloha21Chip.
        /// </summary>
        protected LogicalEepromLayout _eeprom_original;

        /// <summary>
        /// The property returns the ALOHA21 layout under the base type, so any caller that needs
        /// ALOHA21 fields has to cast it back, as CopyFrom does.
        /// </summary>
        internal override Belmerex.Lego2mm2.LogicalRamLayout Ram
        {
            get { return _ram; }
        }

        internal override Belmerex.Lego2mm2.LogicalRamLayout RamWrite
        {
            get { return _ram_write; }
        }
                 
        internal override Belmerex.Lego2mm2.LogicalEepromLayout Eeprom
        {
            get { return _eeprom; }
        }

        internal override Belmerex.Lego2mm2.LogicalEepromLayout EepromSimul
        {
            get { return _eeprom_simul; }
        }

        internal override Belmerex.Lego2mm2.LogicalEepromLayout EepromCompare
        {
            get { return _eeprom_compare; }
        }

        internal override Belmerex.Lego2mm2.LogicalEepromLayout EepromOriginal
        {
            get { return _eeprom_original; }
        }

        /// <summary>
        /// The helpers get this instance before the layouts exist, so none of their constructors
        /// can rely on the layouts being allocated.
        /// </summary>
        public Aloha21Chip(HIIdentification indentification, ICollection<int> programNumberList) : base(indentification, programNumberList)
        {
            _mmTargetID = eMM_TARGET_ID.ALOHA21;
            _PIFCommnads = new PIFCommandsAloha21(this);
            GeneralPurpose generalPurpose = new GeneralPurposeAloha21(this);
            // The general-purpose helper is registered under its own FunctionID, while the other
            // functionalities use fixed enum keys.
            _chipFunctionalityList.Add(generalPurpose.FunctionID, generalPurpose);
            _chipFunctionalityList.Add(eCHIP_FUNCTIONALITY.ALL_PROGRAMS, new AllProgramsAloha21(this, programNumberList));
            _chipFunctionalityList.Add(eCHIP_FUNCTIONALITY.ACCOUSTICS, new Accoustics(this));
            _chipFunctionalityList.Add(eCHIP_FUNCTIONALITY.DATA_RECORDING, new DataRecordingAloha21(this));
            _effectMappingToFusion = new EffectMappingToAloha21(this);
            _chipStatus = new ChipStatusAloha21(this);
            _changeHandler = new ChangeHandlerAloha21(this);
            _chipSettings = new ChipSettingsAloha21(this);
            _ram = new LogicalRamLayout();
            _ram_write = new LogicalRamLayout();
            _eeprom = new LogicalEepromLayout();
            _eeprom_simul = new LogicalEepromLayout();
            _eeprom_original = new LogicalEepromLayout();
            _eeprom_compare = new LogicalEepromLayout();
            // The program count comes from a newly built layout, so it is fixed by the memory map
            // and does not depend on device data.
            int numberOfPrograms = _eeprom_simul.PhysicalPrograms.Count;
            // GetLength(0) on Enum.GetValues gives how many values eENVIRONMENT_TYPE declares,
            // which sets the environment-type dimension.
            _environmentModes = new EnvironmentModesAloha21(this, numberOfPrograms, Enum.GetValues(typeof(eENVIRONMENT_TYPE)).GetLength(0), 40);
            // Runs after every helper and layout is assigned, so base initialization sees a fully
            // built chip.
            initialize();
            // The log message is only formatted when chip-instantiation logging is enabled and
            // debug logging is on.
            if ((Globals.LogFlags & eLOG_FLAGS.CHIP_INSTANTIATION) > 0 && Log.IsDebugEnabled)
            {
                Log.DebugFlow("New chip instantiation done {0} (id={1})", SideText, _instnaceID.ToString());
            }
        }

        ~Aloha21Chip()
        {
        }

        internal override void initialize()
        {
            base.initialize();
        }


        /// <summary>
        /// The copy goes through the full constructor, so it gets its own helper objects, and only
        /// then takes the source chip's state.
        /// </summary>
        public override object Clone()
        {
            if ((Globals.LogFlags & eLOG_FLAGS.CHIP_INSTANTIATION) > 0 && Log.IsDebugEnabled)
            {
                Log.DebugFlow("Clone chip {0}_{1}", SideText, InstanceID.ToString());
            }
            // IAllPrograms must be an AllPrograms here, because its ProgramsWithEffects becomes
            // the new chip's program list.
            Aloha21Chip newChip = new Aloha21Chip(this.HIIdentification, (IAllPrograms as AllPrograms).ProgramsWithEffects);
            newChip.CopyFrom(this);
            return newChip;
        }

        /// <summary>
        /// The base state is copied before the layouts, and the branch below depends on
        /// _communicationDevice.
        /// </summary>
        internal override void CopyFrom(FusionChip fusionChip)
        {
            base.CopyFrom(fusionChip);
            _ram.CopyFrom(fusionChip.Ram as LogicalRamLayout, false);
            // If this chip has no communication device, its EEPROM image takes the source's
            // simulated values. Otherwise it takes the source's device-read EEPROM image.
            if (_communicationDevice == null)
            {
                _eeprom.CopyFrom(fusionChip.EepromSimul as LogicalEepromLayout, false);
            }
            else
            {
                _eeprom.CopyFrom(fusionChip.Eeprom as LogicalEepromLayout, false);
            }

            _eeprom_simul.CopyFrom(fusionChip.EepromSimul as LogicalEepromLayout, false);
            // The source is cast straight to Aloha21Chip, so CopyFrom only works when the source
            // is an ALOHA21 chip.
            _eeprom_original.CopyFrom(((fusionChip as Aloha21Chip).EepromOriginal) as LogicalEepromLayout, false);
            _eeprom_compare.CopyFrom(fusionChip.EepromCompare as LogicalEepromLayout, false);
        }

        /// <summary>
        /// Copy the snap shoot values to the simulation 
        /// </summary>
        public override SnapShootLayout GetSimulationSnapShoot()
        {
            // The snapshot is built from the simulated EEPROM layout only; RAM and the other
            // EEPROM images are not part of it.
            SnapShootLayout returnValue = new SnapShootLayoutAloha21(_eeprom_simul);
            if ((Globals.LogFlags & eLOG_FLAGS.CHIP_INSTANTIATION) > 0 && Log.IsDebugEnabled)
            {
                Log.DebugFlow("Get snap shoot layout ({0}) from chip {1}_{2}", returnValue.InstanceNumber.ToString(), SideText, InstanceID.ToString());
            }
            return returnValue;

        }
        public override void CopySimulationLayoutFromSnapShoot(SnapShootLayout SnapShoot)
        {
            if ((Globals.LogFlags & eLOG_FLAGS.CHIP_INSTANTIATION) > 0 && Log.IsDebugEnabled)
            {
                Log.DebugFlow("Copy from snap shoot ({0}) to chip layout {1}_{2}", SnapShoot.InstanceNumber.ToString(), SideText, InstanceID.ToString());
            }
            // The snapshot must be a SnapShootLayoutAloha21, because only its SnapShootLayout is
            // copied into the simulated EEPROM.
            _eeprom_simul.CopyFrom((SnapShoot as SnapShootLayoutAloha21).SnapShootLayout, false);
        }

        /// <summary>
        /// Returns one inner list per item, holding that item's vector entries. A negative
        /// itemNumber asks for every item and any other number asks for one. For example, PROG with
        /// 4 programs gives 4 lists for itemNumber -1 and one list for itemNumber 2.
        /// </summary>
        public override List<List<int?>> GetControlVectors(eRegionType regionType, int itemNumber)
        {
            List<int?> controlVectorList;
            List<List<int?>> returnValue = new List<List<int?>>();
            ControlVector controlVector = null;
            ProgramModeControlVector modeVector = null;
            int end = 0;

            // Sets how many items the region has: one fixed block, one per physical program for
            // PROG and ENV, and one per mode for MODE.
            switch (regionType)
            {
                case eRegionType.FIXED:
                    end = 1;
                    break;
                case eRegionType.PROG:
                    end = _eeprom_simul.PhysicalPrograms.Count;
                    break;
                case eRegionType.MODE:
                    end = _eeprom_simul.Modes.Count;
                    break;
                case eRegionType.ENV:
                    end = _eeprom_simul.PhysicalPrograms.Count;
                    break;
                default:
                    break;
            }
            // An item index at or past end returns an empty list, so for PROG with 4 programs
            // itemNumber 4 is rejected. Region types that are not handled leave end at 0 and return
            // an empty list.
            if (itemNumber >= end || end == 0)
            {
                return returnValue;
            }
            // A negative index means all items, so the loop starts at 0 and end stays at the item
            // count.
            if (itemNumber < 0)
            {
                itemNumber = 0;
            }
            else
            {
                // For one item the loop covers just itemNumber: itemNumber 2 sets end to 3, so the
                // loop runs only for i = 2.
                end = itemNumber + 1;
            }

            for (int i = itemNumber; i < end; i++)
            {
                // Both vectors are cleared on each pass so an item never reuses the vector of the
                // item before it.
                controlVector = null;
                modeVector = null;
                switch (regionType)
                {
                    case eRegionType.FIXED:
                        controlVector = _eeprom_simul.Fixed.ControlVector;
                        break;
                    case eRegionType.PROG:
                        controlVector = _eeprom_simul.PhysicalPrograms[i].ControlVector;
                        break;
                    case eRegionType.MODE:
                        controlVector = _eeprom_simul.Modes[i].ControlVector;
                        break;
                    case eRegionType.ENV:
                        // ENV items read each physical program's mode vector, not a control
                        // vector.
                        modeVector = _eeprom_simul.PhysicalPrograms[i].ProgramModeVector;
                        break;
                    default:
                        break;
                }
                // The inner list is added even when neither vector is set, so the outer list
                // always has one entry per visited item.
                controlVectorList = new List<int?>();
                if (controlVector != null)
                {
                    for (int countEntries = 0; countEntries < controlVector.Length; countEntries++)
                    {
                        controlVectorList.Add(controlVector[countEntries]);
                    }
                }
                if (modeVector != null)
                {
                    for (int countEntries = 0; countEntries < modeVector.Length; countEntries++)
                    {
                        controlVectorList.Add(modeVector[countEntries]);
                    }
                }
                returnValue.Add(controlVectorList);
            }
            return returnValue;
        }

        /// <summary>
        /// Initial read from chip to have initial values, e.g. serial number or sessionID 
        /// </summary>
        protected internal override void InitialRead()
        {
            // The base read runs first, and then the data-recording master ID is read.
            base.InitialRead();
            Log.DetailedFlow("Initial read from chip {0} {1}", SideText, ToString());
            Effect effect;
            EffectState effectState;
            AttributeList controlList = new AttributeList();
            controlList.Clear();
            AttributeList attributeList = new AttributeList();
            attributeList.Clear();
            // The attribute comes from the simulated layout and is passed as both the control list
            // and the attribute list, so the value lands in _eeprom_simul.
            attributeList.Add(_eeprom_simul.Fixed.Software_fixed.WindowData_log_fixed.DATARECORDING_MASTER_ID);
            ReadEEPROMAttributesList(attributeList, attributeList);
            // Copies the value just read into the EEPROM image so both layouts agree. Only the
            // _eeprom side is checked for a null software block.
            if (_eeprom.Fixed.Software_fixed != null)
            {
                _eeprom.Fixed.Software_fixed.WindowData_log_fixed.DATARECORDING_MASTER_ID.RawValue.Scalar = _eeprom_simul.Fixed.Software_fixed.WindowData_log_fixed.DATARECORDING_MASTER_ID.RawValue.Scalar;
            }
            // Only when the serial number is still 0 are the resident serial number's attributes
            // read, and then GetSimulateDeviceInfo updates _deviceInfo in place.
            if (_deviceInfo.SerialNumber == 0)
            {
                controlList.Clear();
                attributeList.Clear();
                effect = IGeneralPurpose.GetIEffect("ResidentSerialNumber") as Effect;
                effectState = effect.GetEffectState("Resident_Serial_Number");
                // The two calls differ only in their last flag, so the control list and the
                // attribute list are built from the same effect state.
                effectState.AddAttributesInList(controlList, false, false, false);
                effectState.AddAttributesInList(attributeList, false, false, true);
                ReadEEPROMAttributesList(controlList, attributeList);
                (IGeneralPurpose as GeneralPurpose).GetSimulateDeviceInfo(ref _deviceInfo);
            }
         }
        
        /// <summary>
        /// Activate chip features for fitting
        /// </summary>
        protected internal override void SetFeaturesForFitting()
        {
            #region access some RAM features so both fitting types (connected or incorrect) can handle the chip
            // Only runs for a real device whose RAM layout exists; in simulation nothing is
            // changed.
            if ((!Simulation) && (this.Ram != null))
            {
                Log.DetailedFlow("Set features for fitting (connected state) {0}", SideText);
                Effect effect;
                EffectState effectState;
                AttributeList controlList = new AttributeList();
                controlList.Clear();

                // check chip status: in PST normal
                if ((this.ChipStatus.CurrentPST != ePST_GROUP.NORMAL)
                    && (this.ChipStatus.CurrentPST != ePST_GROUP.PHONECLIP_MUSIC)
                    && (this.ChipStatus.CurrentPST != ePST_GROUP.PHONECLIP_PHONE)
                    && (this.ChipStatus.CurrentPST != ePST_GROUP.PHONECLIP_TV))
                {
                    // Makes at most two attempts. The first forces zeroed PST data into the EEPROM
                    // before it resets; both attempts reset and reread the chip status.
                    for (int i = 0; i < 2; i++)
                    {
                        Log.DetailedFlow("Change to PST normal {0} Retry={1}", SideText, i.ToString());
                        // reset PST tables
                        if (i == 0)
                        {
                            // Only the PST flags and row 0 of the technical and factory PST tables
                            // are set to 0 in this temporary layout before the forced write.
                            LogicalEepromLayout tmpEeprom = new LogicalEepromLayout();
                            tmpEeprom.Fixed.FixedRegions.Mcs_internal.WindowProgctrl_internal.Pst_flags.RawValue.Scalar = 0;
                            for (int countEntries = 0; countEntries < tmpEeprom.Fixed.FixedRegions.Pst_fixed.WindowProgCtrl_fixed.Pst_technical.ColumnCount; countEntries++)
                            {
                                tmpEeprom.Fixed.FixedRegions.Pst_fixed.WindowProgCtrl_fixed.Pst_technical.RawValue[0, countEntries] = 0;
                            }
                            for (int countEntries = 0; countEntries < tmpEeprom.Fixed.FixedRegions.Pst_fixed.WindowProgCtrl_fixed.Pst_factory.ColumnCount; countEntries++)
                            {
                                tmpEeprom.Fixed.FixedRegions.Pst_fixed.WindowProgCtrl_fixed.Pst_factory.RawValue[0, countEntries] = 0;
                            }
                            // The forced write runs under the communication mutex. If the write
                            // throws, the mutex is still released.
                            CommMutex.WaitOne();
                            try
                            {
                                _target.WriteEEPROMForce(tmpEeprom);
                            }
                            finally
                            {
                                CommMutex.ReleaseMutex();
                            }
                        }
                        // The reset and the reread run on both attempts, so the second attempt
                        // only resets, without writing again.
                        this.PIFCommands.Reset(true);
                        this.ChipStatus.ReadChipStatus();
                        if (this.ChipStatus.CurrentPST == ePST_GROUP.NORMAL)
                        {
                            // Setting i to 2 ends the loop as soon as the status reads NORMAL.
                            i = 2;
                        }
                    }
                    // After the retries only NORMAL is accepted. A phone-clip group that was
                    // allowed on entry now makes this throw.
                    this.ChipStatus.ReadChipStatus();
                    if (this.ChipStatus.CurrentPST != ePST_GROUP.NORMAL)
                    {
                        string message = string.Format("Couldn't change to PST normal. Active PST=\"{0}\"", this.ChipStatus.CurrentPST.ToString());
                        throw new MiscChipException(message, eMISC_ERRORS.PST_TABLE_CHANGE_ERROR);
                    }
                }

                // In exclusive fitting mode the chip is reset once more, and a failed status
                // reread afterwards is ignored.
                if (this.ChipStatus.FittingMode == eFITTING_MODE.EXCLUSIVE)
                {
                    Log.DetailedFlow("Fitting mode {0} detected {1}", this.ChipStatus.FittingMode.ToString(), SideText);
                    this.PIFCommands.Reset(true);
                    try
                    {
                        this.ChipStatus.ReadChipStatus();
                    }
                    catch
                    {

                    }
                }

                // For each connected-state effect below, the named state must be off chip. Its
                // audible EEPROM attributes are then added to controlList; otherwise the method
                // throws before anything is written to RAM.
                effect = IGeneralPurpose.GetIEffect("IndicatorsGlobal") as Effect;
                effectState = effect.GetEffectState("Global_Beeps_Disabled_Demonstrate_Enabled");
                if (effectState.IsOffChip())
                {
                    effectState.AddAudibleAttributesInList(controlList, true, eMEMORY_TYPE.EEPROM);
                }
                else
                {
                    string message = string.Format("Effect state \"{0}\" of effect \"{1}\" is not off chip", effectState.StateName, effect.EffectName);
                    throw new MiscChipException(message, eMISC_ERRORS.RAM_ONLY_CONNECTED_STATE_ERROR);
                }

                effect = IGeneralPurpose.GetIEffect("BinauralGMR") as Effect;
                effectState = effect.GetEffectState("BinauralGMR_Disabled");
                if (effectState.IsOffChip())
                {
                    effectState.AddAudibleAttributesInList(controlList, true, eMEMORY_TYPE.EEPROM);
                }
                else
                {
                    string message = string.Format("Effect state \"{0}\" of effect \"{1}\" is not off chip", effectState.StateName, effect.EffectName);
                    throw new MiscChipException(message, eMISC_ERRORS.RAM_ONLY_CONNECTED_STATE_ERROR);
                }
                effect = IGeneralPurpose.GetIEffect("BinauralMute") as Effect;
                effectState = effect.GetEffectState("BinauralMute_Disabled");
                if (effectState.IsOffChip())
                {
                    effectState.AddAudibleAttributesInList(controlList, true, eMEMORY_TYPE.EEPROM);
                }
                else
                {
                    string message = string.Format("Effect state \"{0}\" of effect \"{1}\" is not off chip", effectState.StateName, effect.EffectName);
                    throw new MiscChipException(message, eMISC_ERRORS.RAM_ONLY_CONNECTED_STATE_ERROR);
                }
                effect = IGeneralPurpose.GetIEffect("BinauralProgram") as Effect;
                effectState = effect.GetEffectState("BinauralProg_Disabled");
                if (effectState.IsOffChip())
                {
                    effectState.AddAudibleAttributesInList(controlList, true, eMEMORY_TYPE.EEPROM);
                }
                else
                {
                    string message = string.Format("Effect state \"{0}\" of effect \"{1}\" is not off chip", effectState.StateName, effect.EffectName);
                    throw new MiscChipException(message, eMISC_ERRORS.RAM_ONLY_CONNECTED_STATE_ERROR);
                }
                effect = IGeneralPurpose.GetIEffect("BinauralVC") as Effect;
                effectState = effect.GetEffectState("BinauralVC_Disabled");
                if (effectState.IsOffChip())
                {
                    effectState.AddAudibleAttributesInList(controlList, true, eMEMORY_TYPE.EEPROM);
                }
                else
                {
                    string message = string.Format("Effect state \"{0}\" of effect \"{1}\" is not off chip", effectState.StateName, effect.EffectName);
                    throw new MiscChipException(message, eMISC_ERRORS.RAM_ONLY_CONNECTED_STATE_ERROR);
                }

                effect = IGeneralPurpose.GetIEffect("LocalControlGlobal") as Effect;
                effectState = effect.GetEffectState("Connected_LocalControl");
                if (effectState.IsOffChip())
                {
                    effectState.AddAudibleAttributesInList(controlList, true, eMEMORY_TYPE.EEPROM);
                }
                else
                {
                    string message = string.Format("Effect state \"{0}\" of effect \"{1}\" is not off chip", effectState.StateName, effect.EffectName);
                    throw new MiscChipException(message, eMISC_ERRORS.RAM_ONLY_CONNECTED_STATE_ERROR);
                }
                effect = IGeneralPurpose.GetIEffect("VCConnectedstate") as Effect;
                effectState = effect.GetEffectState("Connected_VC");
                if (effectState.IsOffChip())
                {
                    effectState.AddAudibleAttributesInList(controlList, true, eMEMORY_TYPE.EEPROM);
                }
                else
                {
                    string message = string.Format("Effect state \"{0}\" of effect \"{1}\" is not off chip", effectState.StateName, effect.EffectName);
                    throw new MiscChipException(message, eMISC_ERRORS.RAM_ONLY_CONNECTED_STATE_ERROR);
                }
                effect = IGeneralPurpose.GetIEffect("GMRConnectedstate") as Effect;
                effectState = effect.GetEffectState("Connected_GMR");
                if (effectState.IsOffChip())
                {
                    effectState.AddAudibleAttributesInList(controlList, true, eMEMORY_TYPE.EEPROM);
                }
                else
                {
                    string message = string.Format("Effect state \"{0}\" of effect \"{1}\" is not off chip", effectState.StateName, effect.EffectName);
                    throw new MiscChipException(message, eMISC_ERRORS.RAM_ONLY_CONNECTED_STATE_ERROR);
                }
                // This effect is looked up through the data-recording functionality rather than
                // the general-purpose one.
                effect = IDataRecording.GetIEffect("DatarecordingConnectedstate") as Effect;
                effectState = effect.GetEffectState("Connected_Datarecording");
                if (effectState.IsOffChip())
                {
                    effectState.AddAudibleAttributesInList(controlList, true, eMEMORY_TYPE.EEPROM);
                }
                else
                {
                    string message = string.Format("Effect state \"{0}\" of effect \"{1}\" is not off chip", effectState.StateName, effect.EffectName);
                    throw new MiscChipException(message, eMISC_ERRORS.RAM_ONLY_CONNECTED_STATE_ERROR);
                }
                (IGeneralPurpose as GeneralPurpose).PersonalizerLock(true);
                
                // These three RAM values are set in the write layout and sent by the ApplyChanges
                // call at the end.
                _ram_write.Fixed.Software_dfc_fixed.WindowFast_ofbm_prog.Fast_ofbm_bands_enable.RawValue.Scalar = 0;
                _ram_write.Fixed.Style_fixed.WindowTd_dfx.Tone_howl_freq_delta.RawValue.Scalar = 128;
                _ram_write.Fixed.Frontend_general.WindowFe_bat_surveillance_configuration.ModeOverload_detect_en.RawValue.Scalar = 0;
                // Reboot
                if (this.ChipStatus.SessionID == 0)
                {
                    // Random.Next(255) gives 0 to 254, and that value is stored as the reboot flag
                    // when the session ID is 0.
                    Random random = new Random();
                    int randomValue = random.Next(255);
                    _ram_write.Fixed.Software_fixed.WindowSoftware_flag.HI_Rebooted_flag.RawValue.Scalar = (uint)randomValue;
                }

                // Sends only audible changes, which include the RAM values set above.
                ApplyChanges(eAPPLY_CHANGES_STRATEGY.AUDIBLE_ONLY);
            }
            #endregion

        }

        /// <summary>
        /// Read EEPROM parts which are necessary for a HI applcation to work
        /// </summary>
        /// <returns></returns>
        protected internal override bool SmartReadFromEeprom()
        {
            // Times how long CommMutex has been held so the loop below can let go of it during a
            // long read.
            Stopwatch sw = new Stopwatch();
            bool returnValue = true;
            // In simulation nothing is read and the method returns true.
            if (!Simulation)
            {
                List<int> regionList = new List<int>();
                RegionDescription regionDescription = null;
                try
                {
                    CommMutex.WaitOne();
                    if ((Globals.LogFlags & eLOG_FLAGS.FITTING) > 0 && Log.IsInfoEnabled)
                    {
                        Log.DetailedFlow("Smart read from EEPROM {0}", SideText);
                    }
                    // First of all read the the whole structure so we have the 
                    // base allign to all data, which are readed afterwards
                    if ((Globals.LogFlags & eLOG_FLAGS.FITTING) > 0 && Log.IsInfoEnabled)
                    {
                        Log.DetailedFlow("Smart read structure {0}" ,SideText);
                    }
                    sw.Start();
                    // When the emulator is present but not active, the structure is read from both
                    // the target and the emulator. When it is active, only the emulator is read.
                    if(!ChipEmulatorIsActive)
                    {
                        _target.ReadStructure(Eeprom);
                    }
                    if (ChipEmulatorIsPresent)
                    {
                        _communicationDevice.ChipEmulator.ReadStructure(this, Eeprom);
                    }


                    // Read regions especially that chip is connected to the hearing aid 
                    // with an incorrect firmware which doesn't have a complete access 
                    // implemented e.g. Aloha21 with ASM firmware
                    foreach (KeyValuePair<String, RegionDescription> region in this.EffectRegionDictionary)
                    {
                        regionDescription = region.Value;
                        // Reads only regions whose effect is not on chip. Each region number is
                        // read once, even if several effects share it.
                        if ((!regionDescription.IsOnChip) && (!regionList.Contains(regionDescription.EepromRegion.L2PRegion.RegionNo)))
                        {
                            try
                            {
                                // After more than 45000 ms of holding the mutex, it is released
                                // for 5 ms and taken again so other waiting threads can use the
                                // device, and the timer restarts.
                                if (sw.ElapsedMilliseconds > 45000)
                                {
                                    Log.DebugFlow("Smart read from EEPROM release temporally communication device {0}", SideText);
                                    CommMutex.ReleaseMutex();
                                    Thread.Sleep(5);
                                    CommMutex.WaitOne();
                                    Log.DebugFlow("Smart read from EEPROM get communication device after release {0}", SideText);

                                    sw.Stop();
                                    sw.Reset();
                                    sw.Start();
                                }
                                if ((Globals.LogFlags & eLOG_FLAGS.FITTING) > 0 && Log.IsInfoEnabled)
                                {
                                    Log.DetailedFlow("Smart read read Eeprom {0} Region:{1}", SideText, regionDescription.EepromRegion.L2PRegion.Name);
                                }
                                if(!ChipEmulatorIsActive)
                                {
                                    _target.ReadEEPROM(regionDescription.EepromRegion.Attributes);
                                }
                                if (ChipEmulatorIsPresent)
                                {
                                    _communicationDevice.ChipEmulator.ReadEeprom(this, regionDescription.EepromRegion.Attributes);
                                }
                                // The region is recorded only after a successful read. A region
                                // skipped by the CRC case below is not recorded and can be tried
                                // again for another effect that shares it.
                                regionList.Add(regionDescription.EepromRegion.L2PRegion.RegionNo);
                            }
                            catch (Lego2Exception e)
                            {
                                // For the recorded-data effects a CRC error only sets the result
                                // to false and moves on. This is the only way the method returns
                                // false without throwing.
                                returnValue = false;
                                // Special case for RecordedData: effect region contains eeprom memory which needed but not used by Aloha21
                                if ((regionDescription.EffectName == "RecordedDataLvc") || (regionDescription.EffectName == "RecordedDataUsg")
                                        || (regionDescription.EffectName == "RecordedDataVol") || (regionDescription.EffectName == "RecordedDataDfc")
                                        || (regionDescription.EffectName == "RecordedDataEnv"))
                                {
                                    if (e.ErrorType == ErrorTypeCode.CRC_ERROR)
                                    {
                                        Log.DetailedFlow("{0}: CRC error while reading", regionDescription.EffectName);
                                        continue;
                                    }
                                }
                                // Any other Lego2Exception stops the whole read and is wrapped as
                                // an EEPROM read error.
                                throw new CommunicationException("Couldn't smartly read from EEPROM " + SideText + ". Reason " + e.Message,
                                                        eCOMMUNICATION_ERRORS.ERR_READ_EEPROM, e);
                            }
                        }
                    }
                    // The simulated layout is refreshed from the device image only after every
                    // region has been read.
                    EepromSimul.CopyFrom(Eeprom, true);
                }
                catch (Exception e)
                {
                    // This also catches the CommunicationException thrown inside the loop and
                    // wraps it again, so its message appears inside the outer one.
                    returnValue = false;
                    throw new CommunicationException("Couldn't smartly read from EEPROM " + SideText + ". Reason " + e.Message,
                                                        eCOMMUNICATION_ERRORS.ERR_READ_EEPROM, e);
                }
                finally
                {
                    // The mutex is released on every path, including after the temporary release
                    // and reacquire inside the loop.
                    CommMutex.ReleaseMutex();
                }
            }
            return returnValue;
        }


        /// <summary>
        /// memoryType is ignored; every call returns a new, empty ALOHA21 EEPROM layout.
        /// </summary>
        internal override Belmerex.Lego2mm2.LogicalEepromLayout GetLayout(eMEMORY_TYPE memoryType)
        {
            return new LogicalEepromLayout();
        }



        /// <summary>
        /// Compute the changes between the chips in the simulation and in the EEPROM 
        /// </summary>
        /// <returns>Mask of changes detected</returns>
        private eCHANGES_DETECTED ComputeControlChanges()
        {
            // Builds a flag mask with one bit set for each kind of difference found between the
            // simulated and device-read control vectors.
            eCHANGES_DETECTED returnValue = eCHANGES_DETECTED.NO_CHANGE;

            // Active programs count from 1, so item 0 is active program 1. With active program 2,
            // a change in item 1 sets AUDIBLE_PROG_CONTROL and a change in item 0 sets
            // PROG_CONTROL.
            int activeProgram = this.IAllPrograms.GetActiveProgram();
            foreach (eRegionType regionType in Enum.GetValues(typeof(eRegionType)))
            {
                int maximum = 0;
                switch (regionType)
                {
                    case eRegionType.FIXED:
                        maximum = 1;
                        break;
                    case eRegionType.PROG:
                        maximum = _eeprom_simul.PhysicalPrograms.Count;
                        break;
                    case eRegionType.MODE:
                        maximum = _eeprom_simul.Modes.Count;
                        break;
                    // ENV and any other region type leave maximum at 0, so their loop does not run
                    // and they add no flags.
                    default:
                        break;
                }

                for (int itemNumber = 0; itemNumber < maximum; itemNumber++)
                {
                    switch (regionType)
                    {
                        case eRegionType.FIXED:
                            // The fixed block is a single item, so this check runs once per call.
                            if (!_eeprom_simul.Fixed.ControlVector.Equals(_eeprom.Fixed.ControlVector))
                            {
                                returnValue |= eCHANGES_DETECTED.FIXED_CONTROL;
                            }
                            break;
                        case eRegionType.PROG:
                            if (!_eeprom_simul.PhysicalPrograms[itemNumber].ControlVector.Equals(_eeprom.PhysicalPrograms[itemNumber].ControlVector))
                            {
                                if (activeProgram == itemNumber + 1)
                                {
                                    returnValue |= eCHANGES_DETECTED.AUDIBLE_PROG_CONTROL;
                                }
                                else
                                {
                                    returnValue |= eCHANGES_DETECTED.PROG_CONTROL;
                                }
                            }
                            break;
                        case eRegionType.MODE:
                            if (!_eeprom_simul.Modes[itemNumber].ControlVector.Equals(_eeprom.Modes[itemNumber].ControlVector))
                            {
                                returnValue |= eCHANGES_DETECTED.MODE_CONTROL;
                            }
                            break;
                        default:
                            break;
                    }
                }
            }
            return returnValue;
        }

    }
}
