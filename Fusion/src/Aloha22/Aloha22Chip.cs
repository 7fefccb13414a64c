/*
 * Models one ALOHA22 chip on top of FusionChip. The constructor registers the chip's functionality
 * objects and creates six memory layouts, and the overrides move data between the device, those
 * layouts and snapshots. SmartReadFromEeprom reads the device structure into Eeprom and ends by
 * copying Eeprom into _eeprom_simul, the working copy that control vectors, snapshots and change
 * detection read from. SetFeaturesForFitting runs only when connected: it brings the chip to the
 * normal PST group, checks that the connected-state effects are off chip, stages RAM values and
 * applies audible changes. Clone builds a fresh chip through the constructor and then copies the
 * layouts from the source.
 */
using Belverio.MemoryMaps.ALOHA22;
using Evvonex.Common;
using System;
using System.Collections.Generic;

namespace Fusion.Aloha22
{
    /// <summary>
    /// Each instance owns its layouts, and other chips reach them only through the overridden
    /// properties below.
    /// </summary>
    public class Aloha22Chip : FusionChip
    {
        /// <summary>
        /// RAM image exposed through Ram; CopyFrom fills it from the source chip's Ram.
        /// </summary>
        protected LogicalRamLayout                       _ram          = null;
        /// <summary>
        /// Separate RAM layout for staged writes: SetFeaturesForFitting sets values in it before
        /// ApplyChanges. CopyFrom does not copy it, so a clone keeps the new one its constructor
        /// made.
        /// </summary>
        protected LogicalRamLayout                       _ram_write    = null;
        /// <summary>
        /// Device-side EEPROM layout: SmartReadFromEeprom reads the structure into it, and
        /// ComputeControlChanges uses it as the baseline that _eeprom_simul is compared against.
        /// </summary>
        protected LogicalEepromLayout                    _eeprom       = null;
        /// <summary>
        /// Working EEPROM layout: GetControlVectors, the snapshot methods and ComputeControlChanges
        /// all read it, and its PhysicalPrograms count sizes the environment modes in the
        /// constructor.
        /// </summary>
        protected LogicalEepromLayout                    _eeprom_simul = null;
        protected LogicalEepromLayout                    _eeprom_compare = null; //used to compare changes made in eeprom
        protected LogicalEepromLayout                    _eeprom_original = null; //Used to keep track of original device configuration

        //The chip instance objects used for this chip instance
        internal override Belmerex.Lego2mm2.LogicalRamLayout Ram
        {
            get { return _ram; }
        }

        /// <summary>
        /// The ALOHA22 layouts are handed out as the base Lego2mm2 types, so callers such as
        /// CopyFrom cast them back with as.
        /// </summary>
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
        /// Order matters here: the layouts must exist before EnvironmentModesAloha22 is built,
        /// because its program count comes from _eeprom_simul, and initialize() runs last so it
        /// sees every functionality and layout. programNumberList goes both to the base and to
        /// AllProgramsAloha22.
        /// </summary>
        public Aloha22Chip(HIIdentification indentification, ICollection<int> programNumberList)
            : base(indentification, programNumberList)
        {
            _mmTargetID = eMM_TARGET_ID.ALOHA22;

            _PIFCommnads = new PIFCommandsAloha22(this);

            GeneralPurpose generalPurpose = new GeneralPurposeAloha22(this);
            // The general-purpose functionality is keyed by its own FunctionID, while the ones
            // below use fixed eCHIP_FUNCTIONALITY keys.
            _chipFunctionalityList.Add(generalPurpose.FunctionID, generalPurpose);

            _chipFunctionalityList.Add(eCHIP_FUNCTIONALITY.ALL_PROGRAMS, new AllProgramsAloha22(this, programNumberList));
            _chipFunctionalityList.Add(eCHIP_FUNCTIONALITY.ACCOUSTICS, new Accoustics(this));
            _chipFunctionalityList.Add(eCHIP_FUNCTIONALITY.DATA_RECORDING, new DataRecordingAloha22(this));

            _effectMappingToFusion = new EffectMappingToAloha22(this);

            _chipStatus = new ChipStatusAloha22(this);

            _changeHandler = new ChangeHandlerAloha22(this);
            _chipSettings = new ChipSettingsAloha22(this);
            
            _ram = new LogicalRamLayout();
            _ram_write = new LogicalRamLayout();
            _eeprom = new LogicalEepromLayout();
            _eeprom_simul = new LogicalEepromLayout();
            _eeprom_original = new LogicalEepromLayout();
            _eeprom_compare = new LogicalEepromLayout();
           // The count comes from the new simulation layout's physical programs, not from the size
           // of programNumberList.
           int programs= _eeprom_simul.PhysicalPrograms.Count;
           // The second argument is the number of eENVIRONMENT_TYPE values, taken from
           // Enum.GetValues.
           _environmentModes = new EnvironmentModesAloha22(this, programs, Enum.GetValues(typeof(eENVIRONMENT_TYPE)).GetLength(0), 40);
            
            initialize(); // Get all functions for the chip set
            
            // Logging needs both the CHIPINSTANTIATE bit in Globals.LogFlags and debug level
            // enabled.
            if ((Globals.LogFlags & eLOG_FLAGS.CHIPINSTANTIATE) > 0 && Log.IsDebugEnabled)
            {
                Log.DebugFlow("New chip instantiation done " + SideText + " (id=" + _instnaceID.ToString() + ")");
            }
        }

        ~Aloha22Chip()
        {
        }

        internal override void initialize()
        {
            base.initialize();
        }

        /// <summary>
        /// Builds a new chip through the full constructor, passing the source's ProgramsWithEffects
        /// as its program list, then overwrites its layouts with CopyFrom. IAllPrograms must be an
        /// AllPrograms for the cast to yield that list.
        /// </summary>
        public override object Clone()
        {
            if ((Globals.LogFlags & eLOG_FLAGS.CHIPINSTANTIATE) > 0 && Log.IsDebugEnabled)
            {
                Log.DebugFlow("Clone chip " + SideText + "_" + InstanceID.ToString());
            }
            Aloha22Chip newChip = new Aloha22Chip(HIIdentification, (IAllPrograms as AllPrograms).ProgramsWithEffects);
            newChip.CopyFrom(this);

            return newChip;
        }

        /// <summary>
        /// Copies base state first, then RAM and the five EEPROM layouts, each with the flag false.
        /// The source must be an Aloha22Chip, because EepromOriginal is read through a direct cast.
        /// </summary>
        internal override void CopyFrom(FusionChip fusionChip)
        {
            base.CopyFrom(fusionChip);

            this._ram.CopyFrom(fusionChip.Ram as LogicalRamLayout, false);
            // The choice depends on this chip's _communicationDevice, not on the source chip's.
            if (_communicationDevice == null)
            {
                this._eeprom.CopyFrom(fusionChip.EepromSimul as LogicalEepromLayout, false); //Copy from simulation to get indication of logical programs mapping
            }
            else
            {
                this._eeprom.CopyFrom(fusionChip.Eeprom as LogicalEepromLayout, false); //Copy from real eeprom to avoid problems with non contiguos logical programs
            }
            this._eeprom_simul.CopyFrom(fusionChip.EepromSimul as LogicalEepromLayout, false);
            this._eeprom_original.CopyFrom((fusionChip as Aloha22Chip).EepromOriginal as LogicalEepromLayout, false);
            this._eeprom_compare.CopyFrom(fusionChip.EepromCompare as LogicalEepromLayout, false);
        }

        /// <summary>
        /// Wraps _eeprom_simul in a SnapShootLayoutAloha22; CopySimulationLayoutFromSnapShoot is
        /// the reverse path.
        /// </summary>
        public override SnapShootLayout GetSimulationSnapShoot()
        {
            SnapShootLayout retSnapShoot = new SnapShootLayoutAloha22(_eeprom_simul);

            if ((Globals.LogFlags & eLOG_FLAGS.DETAILSTRACE) > 0 && Log.IsDebugEnabled)
            {
                Log.DebugFlow("Get snap shoot layout (" + retSnapShoot.InstanceNumber.ToString() + ") from chip " + SideText + "_" + InstanceID.ToString());
            }
            return retSnapShoot;
        }

        public override void CopySimulationLayoutFromSnapShoot(SnapShootLayout SnapShoot)
        {
            if ((Globals.LogFlags & eLOG_FLAGS.DETAILSTRACE) > 0 && Log.IsDebugEnabled)
            {
                Log.DebugFlow("Copy from snap shoot (" + SnapShoot.InstanceNumber.ToString() + ") to chip layout " + SideText + "_" + InstanceID.ToString());
            }
            // Only SnapShootLayoutAloha22 snapshots work here, since the cast result is used
            // directly. The stored layout is copied into _eeprom_simul.
            this._eeprom_simul.CopyFrom((SnapShoot as SnapShootLayoutAloha22).SnapShootLayout, false);
        }

        /// <summary>
        /// Returns one list per selected item, each holding that item's control vector values in
        /// order. ENV items use each physical program's ProgramModeVector instead of its
        /// ControlVector. A negative itemNumber selects every item, and any other valid value
        /// selects just that one.
        /// </summary>
        public override List<List<int?>> GetControlVectors(eRegionType regionType, int itemNumber)
        {
            List<int?> pcv;
            List<List<int?>> retCtrl_vectors = new List<List<int?>>();
            Belmerex.Lego2mm2.ControlVector ctrl_vector = null;
            Belmerex.Lego2mm2.ProgramModeControlVector pm_ctrl_vector = null;
            int numItems = 0;
            int itemCount = 0;
            int i;
            int ctrl_vector_length;

            // A region type not listed leaves numItems at 0, which returns an empty list below.
            switch (regionType)
            {
                case eRegionType.FIXED:
                    numItems = 1;
                    break;
                case eRegionType.PROG:
                    numItems = this._eeprom_simul.PhysicalPrograms.Count;
                    break;
                case eRegionType.MODE:
                    numItems = this._eeprom_simul.Modes.Count;
                    break;
                case eRegionType.ENV:
                    numItems = this._eeprom_simul.PhysicalPrograms.Count;
                    break;
            }

            // An itemNumber at or past numItems returns an empty list for PROG, MODE and ENV. With
            // 4 programs, itemNumber 4 is rejected.
            if (itemNumber >= numItems || numItems == 0)
            {
                return retCtrl_vectors;
            }
            // For a negative itemNumber the loop starts at 0 and keeps numItems, so with 4
            // programs itemNumber -1 yields 4 lists. Otherwise the loop runs once: itemNumber 2
            // sets numItems to 3 and returns only item 2. For FIXED only itemNumber 0 or a
            // negative value gets past the check above.
            if (itemNumber < 0)
            {
                itemNumber = 0;
            }
            else
            {
                numItems = itemNumber + 1;
            }

            for (itemCount = itemNumber; itemCount < numItems; itemCount++)
            {
                // Both vectors are reset on each pass so only the vector fetched for this item is
                // copied.
                ctrl_vector = null;
                pm_ctrl_vector = null;

                switch (regionType)
                {
                    case eRegionType.FIXED:
                        ctrl_vector = this._eeprom_simul.Fixed.ControlVector;
                        break;
                    case eRegionType.PROG:
                        ctrl_vector = this._eeprom_simul.PhysicalPrograms[itemCount].ControlVector;
                        break;
                    case eRegionType.MODE:
                        ctrl_vector = this._eeprom_simul.Modes[itemCount].ControlVector;
                        break;
                    case eRegionType.ENV:
                        pm_ctrl_vector = this._eeprom_simul.PhysicalPrograms[itemCount].ProgramModeVector;
                        break;
                }

                // Values are copied one by one into a new list, so callers get their own list
                // rather than the layout's vector.
                pcv = new List<Nullable<int>>();

                if (ctrl_vector != null)
                {
                    for (i = 0; i < ctrl_vector.Length; i++)
                    {
                        pcv.Add(ctrl_vector[i]);
                    }
                }

                if (pm_ctrl_vector != null)
                {
                    for (i = 0; i < pm_ctrl_vector.Length; i++)
                    {
                        pcv.Add(pm_ctrl_vector[i]);
                    }
                }

                retCtrl_vectors.Add(pcv);
            }//for

            return retCtrl_vectors;
        }//GetControlVectors

        /// <summary>
        /// After the base read, fetches the data-recording master ID and, when the device info has
        /// no serial number yet, the resident serial number.
        /// </summary>
        protected internal override void InitialRead()
        {
            base.InitialRead();

            Log.DetailedFlow("Initial read from chip " + SideText + " " + ToString());
            AttributeList addRegister = new AttributeList();
            addRegister.Clear();

            //DataRecordingMasterID

            AttributeList readRegister = new AttributeList();
            readRegister.Clear();
            // The attribute is taken from _eeprom_simul and passed as both lists to
            // ReadEEPROMAttributesList. Its scalar is then mirrored into _eeprom so the two
            // layouts agree on it.
            readRegister.Add(this._eeprom_simul.Fixed.Software_fixed.WindowData_log_fixed.DATARECORDING_MASTER_ID);
            this.ReadEEPROMAttributesList(readRegister, readRegister);

            // Mirroring is skipped when _eeprom has no Software_fixed block.
            if (_eeprom.Fixed.Software_fixed != null)
            {
                this._eeprom.Fixed.Software_fixed.WindowData_log_fixed.DATARECORDING_MASTER_ID.RawValue.Scalar = this._eeprom_simul.Fixed.Software_fixed.WindowData_log_fixed.DATARECORDING_MASTER_ID.RawValue.Scalar;
            }

            //Resident serial number needed for chip lots

            if (_deviceInfo.SerialNumber == 0)
            {
                // A serial number of 0 triggers a read of the Resident_Serial_Number state of the
                // general-purpose ResidentSerialNumber effect, after which _deviceInfo is
                // refreshed by reference.
                addRegister.Clear();
                readRegister.Clear();

                Fusion.Effects.Effect residentSerialNumberEffect = IGeneralPurpose.GetIEffect("ResidentSerialNumber") as Fusion.Effects.Effect;
                Fusion.Effects.EffectState residentSerialNumberEffectState = residentSerialNumberEffect.GetEffectState("Resident_Serial_Number");

                // The same state fills two lists that differ only in the last AddAttributesInList
                // flag, and they become the first and second arguments of
                // ReadEEPROMAttributesList.
                residentSerialNumberEffectState.AddAttributesInList(addRegister, false, false, false);
                residentSerialNumberEffectState.AddAttributesInList(readRegister, false, false, true);

                this.ReadEEPROMAttributesList(addRegister, readRegister);

                (IGeneralPurpose as GeneralPurpose).GetSimulateDeviceInfo(ref _deviceInfo);
            }
        }

        /// <summary>
        /// Does nothing in simulation or when Ram is null. Otherwise it runs in a fixed order:
        /// bring the chip to PST normal, leave exclusive fitting mode, check the connected-state
        /// effects, lock the personalizer, stage RAM values and apply audible-only changes. Any
        /// exception stops the sequence, so later steps, ApplyChanges included, do not run.
        /// </summary>
        protected internal override void SetFeaturesForFitting()
        {
            if (!this.Simulation && this.Ram != null) //connected
            {
                Log.DetailedFlow("Set features for fitting (connected state) " + this.SideText);
                Fusion.Effects.Effect effect;
                Fusion.Effects.EffectState effectState;

                AttributeList addRegister = new AttributeList();
                addRegister.Clear();

                //The chip might still be in 8kHz PST mode before the first fitting

                if (ChipStatus.CurrentPST != ePST_GROUP.NORMAL && ChipStatus.CurrentPST != ePST_GROUP.PHONECLIP_MUSIC && ChipStatus.CurrentPST != ePST_GROUP.PHONECLIP_PHONE && ChipStatus.CurrentPST != ePST_GROUP.PHONECLIP_TV)
                {
                    // This block is entered only when the PST group is none of NORMAL and the
                    // three PHONECLIP groups, so a PHONECLIP group is left as it is. There are at
                    // most two passes, and finding NORMAL sets tryIndex to SWITCH_TRIES to end the
                    // loop early.
                    const int SWITCH_TRIES = 2; //Not critical, we just wait for the first session update.
                    for (int tryIndex = 0; tryIndex < SWITCH_TRIES; tryIndex++)
                    {
                        Log.DetailedFlow("Change to PST normal " + this.SideText + " Retry=" + tryIndex.ToString());

                        // Only the first pass writes the cleared PST areas; the second pass just
                        // resets and rereads the status.
                        if (tryIndex == 0)
                        {
                            // Make sure there is nothing stored in the Volatile memory,
                            // (a memory slot is allocated to the PST selection)

                            LogicalEepromLayout ee = new LogicalEepromLayout();

                            // There might be PST remnants in the volatile memory,
                            // so we clear the areas that might overlay the PST data in nonVol.
                            ee.Fixed.FixedRegions.Mcs_internal.WindowProgctrl_internal.Pst_flags.RawValue.Scalar = 0;

                            // Every column of row 0 of Pst_technical and of Pst_factory is zeroed
                            // in a new layout, and that layout is then written with
                            // WriteEEPROMForce.
                            for (int index = 0; index < ee.Fixed.FixedRegions.Pst_fixed.WindowProgCtrl_fixed.Pst_technical.ColumnCount; index++)
                                ee.Fixed.FixedRegions.Pst_fixed.WindowProgCtrl_fixed.Pst_technical.RawValue[0, index] = 0;

                            for (int index = 0; index < ee.Fixed.FixedRegions.Pst_fixed.WindowProgCtrl_fixed.Pst_factory.ColumnCount; index++)
                                ee.Fixed.FixedRegions.Pst_fixed.WindowProgCtrl_fixed.Pst_factory.RawValue[0, index] = 0;

                            // The forced write must hold the communication mutex; the finally
                            // releases it even when WriteEEPROMForce throws.
                            CommMutex.WaitOne();
                            try
                            {
                                _target.WriteEEPROMForce(ee);
                            }
                            finally
                            {
                                CommMutex.ReleaseMutex();
                            }
                        }

                        // Reset(true) followed by ReadChipStatus refreshes CurrentPST for the
                        // check that follows.
                        PIFCommands.Reset(true);
                        ChipStatus.ReadChipStatus();
                        if (ChipStatus.CurrentPST == ePST_GROUP.NORMAL)
                            tryIndex = SWITCH_TRIES;
                    }

                    // Status is read once more after the loop, and any group other than NORMAL at
                    // this point throws PST_TABLE_CHANGE_ERROR.
                    ChipStatus.ReadChipStatus();

                    if (ChipStatus.CurrentPST != ePST_GROUP.NORMAL)
                    {
                        string scalarExceptionMsg = string.Format("Couldn't change to PST normal. Active PST=\"{0}\"", ChipStatus.CurrentPST.ToString());
                        throw new MiscChipException(scalarExceptionMsg, eMISC_ERRORS.PST_TABLE_CHANGE_ERROR);
                    }
                }

                // In exclusive fitting mode the chip is reset, and exceptions from the following
                // status read are swallowed.
                if (ChipStatus.FittingMode == eFITTING_MODE.EXCLUSIVE)
                {
                    Log.DetailedFlow("Fitting mode " + ChipStatus.FittingMode.ToString() + " detected " + this.SideText);
                    //The chip might still not have recognized IEEE in fitting.
                    //-- Reinitialize the chips internal variables...
                    PIFCommands.Reset(true);

                    try
                    {
                        ChipStatus.ReadChipStatus(); //This also stops the IEEE/fitting mode.
                    }
                    catch //Not critical, we just wait for the first session update.
                    {
                    }
                }

                //Fixed-functionality
                //-- turn off all possible audible
                effect = IGeneralPurpose.GetIEffect("IndicatorsGlobal") as Fusion.Effects.Effect;
                // Each effect check below has the same shape: fetch the named state, require
                // IsOffChip(), and add its audible attributes for EEPROM to addRegister. Otherwise
                // it throws RAM_ONLY_CONNECTED_STATE_ERROR naming the state and effect. The first
                // failing check ends the method before any RAM value is staged.
                effectState = effect.GetEffectState("Global_Beeps_Disabled_Demonstrate_Enabled");

                if (effectState.IsOffChip())
                {
                    effectState.AddAudibleAttributesInList(addRegister, true, eMEMORY_TYPE.EEPROM);
                }
                else
                {
                    string scalarExceptionMsg = string.Format("Effect state \"{0}\" of effect \"{1}\" is not off chip", effectState.StateName, effect.EffectName);
                    throw new MiscChipException(scalarExceptionMsg, eMISC_ERRORS.RAM_ONLY_CONNECTED_STATE_ERROR);
                }

                //-- binaural
                effect = IGeneralPurpose.GetIEffect("BinauralGMR") as Fusion.Effects.Effect;
                effectState = effect.GetEffectState("BinauralGMR_Disabled");

                if (effectState.IsOffChip())
                {
                    effectState.AddAudibleAttributesInList(addRegister, true, eMEMORY_TYPE.EEPROM);
                }
                else
                {
                    string scalarExceptionMsg = string.Format("Effect state \"{0}\" of effect \"{1}\" is not off chip", effectState.StateName, effect.EffectName);
                    throw new MiscChipException(scalarExceptionMsg, eMISC_ERRORS.RAM_ONLY_CONNECTED_STATE_ERROR);
                }

                effect = IGeneralPurpose.GetIEffect("BinauralMute") as Fusion.Effects.Effect;
                effectState = effect.GetEffectState("BinauralMute_Disabled");
                if (effectState.IsOffChip())
                {
                    effectState.AddAudibleAttributesInList(addRegister, true, eMEMORY_TYPE.EEPROM);
                }
                else
                {
                    string scalarExceptionMsg = string.Format("Effect state \"{0}\" of effect \"{1}\" is not off chip", effectState.StateName, effect.EffectName);
                    throw new MiscChipException(scalarExceptionMsg, eMISC_ERRORS.RAM_ONLY_CONNECTED_STATE_ERROR);
                }

                effect = IGeneralPurpose.GetIEffect("BinauralProgram") as Fusion.Effects.Effect;
                effectState = effect.GetEffectState("BinauralProg_Disabled");

                if (effectState.IsOffChip())
                {
                    effectState.AddAudibleAttributesInList(addRegister, true, eMEMORY_TYPE.EEPROM);
                }
                else
                {
                    string scalarExceptionMsg = string.Format("Effect state \"{0}\" of effect \"{1}\" is not off chip", effectState.StateName, effect.EffectName);
                    throw new MiscChipException(scalarExceptionMsg, eMISC_ERRORS.RAM_ONLY_CONNECTED_STATE_ERROR);
                }

                effect = IGeneralPurpose.GetIEffect("BinauralVC") as Fusion.Effects.Effect;
                effectState = effect.GetEffectState("BinauralVC_Disabled");
                if (effectState.IsOffChip())
                {
                    effectState.AddAudibleAttributesInList(addRegister, true, eMEMORY_TYPE.EEPROM);
                }
                else
                {
                    string scalarExceptionMsg = string.Format("Effect state \"{0}\" of effect \"{1}\" is not off chip", effectState.StateName, effect.EffectName);
                    throw new MiscChipException(scalarExceptionMsg, eMISC_ERRORS.RAM_ONLY_CONNECTED_STATE_ERROR);
                }

                //---Remote control
                effect = IGeneralPurpose.GetIEffect("LocalControlGlobal") as Fusion.Effects.Effect;
                effectState = effect.GetEffectState("Connected_LocalControl");

                if (effectState.IsOffChip())
                {
                    effectState.AddAudibleAttributesInList(addRegister, true, eMEMORY_TYPE.EEPROM);
                }
                else
                {
                    string scalarExceptionMsg = string.Format("Effect state \"{0}\" of effect \"{1}\" is not off chip", effectState.StateName, effect.EffectName);
                    throw new MiscChipException(scalarExceptionMsg, eMISC_ERRORS.RAM_ONLY_CONNECTED_STATE_ERROR);
                }

                effect = IGeneralPurpose.GetIEffect("VCConnectedstate") as Fusion.Effects.Effect;
                effectState = effect.GetEffectState("Connected_VC");

                if (effectState.IsOffChip())
                {
                    effectState.AddAudibleAttributesInList(addRegister, true, eMEMORY_TYPE.EEPROM);
                }
                else
                {
                    string scalarExceptionMsg = string.Format("Effect state \"{0}\" of effect \"{1}\" is not off chip", effectState.StateName, effect.EffectName);
                    throw new MiscChipException(scalarExceptionMsg, eMISC_ERRORS.RAM_ONLY_CONNECTED_STATE_ERROR);
                }

                effect = IGeneralPurpose.GetIEffect("GMRConnectedstate") as Fusion.Effects.Effect;
                effectState = effect.GetEffectState("Connected_GMR");

                if (effectState.IsOffChip())
                {
                    effectState.AddAudibleAttributesInList(addRegister, true, eMEMORY_TYPE.EEPROM);
                }
                else
                {
                    string scalarExceptionMsg = string.Format("Effect state \"{0}\" of effect \"{1}\" is not off chip", effectState.StateName, effect.EffectName);
                    throw new MiscChipException(scalarExceptionMsg, eMISC_ERRORS.RAM_ONLY_CONNECTED_STATE_ERROR);
                }

                // Unlike the checks above, this effect is looked up through IDataRecording rather
                // than IGeneralPurpose.
                effect = IDataRecording.GetIEffect("DatarecordingConnectedstate") as Fusion.Effects.Effect;
                effectState = effect.GetEffectState("Connected_Datarecording");

                if (effectState.IsOffChip())
                {
                    effectState.AddAudibleAttributesInList(addRegister, true, eMEMORY_TYPE.EEPROM);
                }
                else
                {
                    string scalarExceptionMsg = string.Format("Effect state \"{0}\" of effect \"{1}\" is not off chip", effectState.StateName, effect.EffectName);
                    throw new MiscChipException(scalarExceptionMsg, eMISC_ERRORS.RAM_ONLY_CONNECTED_STATE_ERROR);
                }
                
                (this.IGeneralPurpose as GeneralPurpose).PersonalizerLock(true);

                // These three RAM values are only staged in _ram_write and reach the chip through
                // ApplyChanges below.
                this._ram_write.Fixed.Software_dfc_fixed.WindowFast_ofbm_prog.Fast_ofbm_bands_enable.RawValue.Scalar = 0;
                this._ram_write.Fixed.Style_fixed.WindowTd_dfx.Tone_howl_freq_delta.RawValue.Scalar = 128;
                this._ram_write.Fixed.Frontend_general.WindowFe_bat_surveillance_configuration.ModeOverload_detect_en.RawValue.Scalar = 0;
                
                // A zero SessionID gets a random value from Random.Next(0xFF), which is 0 to 254,
                // stored in HI_Rebooted_flag. A nonzero SessionID leaves the flag untouched.
                if (ChipStatus.SessionID == 0)
                {
                    System.Random random = new System.Random();
                    int session = random.Next(0xFF);
                    this._ram_write.Fixed.Software_fixed.WindowSoftware_flag.HI_Rebooted_flag.RawValue.Scalar = (uint)session;
                }

                // Runs last so it picks up every staged RAM value and the personalizer lock.
                ApplyChanges(eAPPLY_CHANGES_STRATEGY.AUDIBLE_ONLY);
            }
        }

        /// <summary>
        /// In simulation it returns true without reading. Otherwise, under CommMutex, it reads the
        /// EEPROM structure, then reads each off-chip effect region once, and finishes by copying
        /// Eeprom into EepromSimul with the flag true. It returns false only when one of the listed
        /// recorded-data regions hit a CRC error, since every other failure is thrown as a
        /// CommunicationException.
        /// </summary>
        protected internal override bool SmartReadFromEeprom()
        {
            System.Diagnostics.Stopwatch stopwatch = new System.Diagnostics.Stopwatch();
            bool success = true;
            if (!Simulation)
            {
                List<int> regionNumbers = new List<int>();
                Fusion.Effects.RegionDescription regionDescription = null;

                try
                {
                    // WaitOne sits inside the try, so the ReleaseMutex in finally pairs with it,
                    // including on the exception path.
                    CommMutex.WaitOne();
                    if ((Globals.LogFlags & eLOG_FLAGS.COMMUNICATIONTRACE) > 0 && Log.IsInfoEnabled)
                    {
                        Log.DetailedFlow("Smart read from EEPROM " + SideText);
                    }
                    if ((Globals.LogFlags & eLOG_FLAGS.COMMUNICATIONTRACE) > 0 && Log.IsInfoEnabled)
                    {
                        Log.DetailedFlow("Smart read structure " + SideText);
                    }
                    stopwatch.Start();

                    // The real target is read unless the emulator is active, and the emulator is
                    // read whenever it is present, so an emulator that is present but inactive
                    // means both are read.
                    if (!this.ChipEmulatorIsActive) //Real chip
                    {
                        this._target.ReadStructure(Eeprom);
                    }

                    if (this.ChipEmulatorIsPresent) //Simulated chip
                    {
                        this._communicationDevice.ChipEmulator.ReadStructure(this, Eeprom);
                    }

                    // regionNumbers records each region number already read, so effects that share
                    // a region trigger only one read; on-chip regions are skipped.
                    foreach (KeyValuePair<string, Fusion.Effects.RegionDescription> nextRegion in EffectRegionDictionary)
                    {
                        regionDescription = nextRegion.Value;
                        if (!regionDescription.IsOnChip &&
                            !regionNumbers.Contains(regionDescription.EepromRegion.L2PRegion.RegionNo)
                           )
                        {
                            try
                            {
                                // After 45000 ms of holding the mutex, the method releases it for
                                // a 5 ms sleep so other threads can use the communication device,
                                // then takes it back and restarts the stopwatch. The check runs
                                // only between region reads.
                                if (stopwatch.ElapsedMilliseconds > 45000)
                                {
                                    Log.DebugFlow("Smart read from EEPROM release temporally communication device " + SideText);
                                    CommMutex.ReleaseMutex();
                                    System.Threading.Thread.Sleep(5);
                                    CommMutex.WaitOne();
                                    Log.DebugFlow("Smart read from EEPROM get communication device after release " + SideText);
                                    stopwatch.Stop(); stopwatch.Reset();
                                    stopwatch.Start();
                                }

                                if ((Globals.LogFlags & eLOG_FLAGS.COMMUNICATIONTRACE) > 0 && Log.IsInfoEnabled)
                                {
                                    Log.DetailedFlow("Smart read read Eeprom " + SideText + " Region:" + regionDescription.EepromRegion.L2PRegion.Name);
                                }

                                if (!this.ChipEmulatorIsActive) //Real chip
                                {
                                    this._target.ReadEEPROM(regionDescription.EepromRegion.Attributes);
                                }

                                if (this.ChipEmulatorIsPresent) //Simulated chip
                                {
                                    this._communicationDevice.ChipEmulator.ReadEeprom(this,regionDescription.EepromRegion.Attributes);
                                }

                                // A region number is added only after a successful read, so a
                                // region skipped for a CRC error is read again if a later effect
                                // maps to the same region number.
                                regionNumbers.Add(regionDescription.EepromRegion.L2PRegion.RegionNo);
                            }
                            catch (Belmerex.Lego2mm2.Lego2Exception e)
                            {
                                    // Only a WRONG_CRC on one of the five RecordedData effects is
                                    // logged and skipped. Any other Lego2Exception is rethrown as
                                    // a CommunicationException, which the outer catch wraps once
                                    // more.
                                    success = false;
                                    //ignore during smart read but not for any of the areas listed below
                                    if ((regionDescription.EffectName == "RecordedDataLvc" ||
                                         regionDescription.EffectName == "RecordedDataUsg" ||
                                         regionDescription.EffectName == "RecordedDataVol" ||
                                         regionDescription.EffectName == "RecordedDataDfc" ||
                                         regionDescription.EffectName == "RecordedDataEnv"
                                        ) &&
                                        e.ErrorType == Belmerex.Lego2mm2.ErrorTypeCode.WRONG_CRC
                                       )
                                    {
                                        Log.DetailedFlow(string.Format("{0}: CRC error while reading", regionDescription.EffectName));
                                    }
                                    else
                                    {
                                        throw new CommunicationException("Couldn't smartly read from EEPROM " + SideText + ". Reason " + e.Message, eCOMMUNICATION_ERRORS.ERR_READ_EEPROM, e);
                                    }
                            }
                        }
                    }
                    // Reached only when every region was read or skipped, and refreshes the
                    // working layout from the device layout.
                    EepromSimul.CopyFrom(Eeprom, true);
                }
                catch (Exception e)
                {
                    success = false;
                    throw new CommunicationException("Couldn't smartly read from EEPROM " + SideText + ". Reason " + e.Message, eCOMMUNICATION_ERRORS.ERR_READ_EEPROM, e);
                }
                finally
                {
                    CommMutex.ReleaseMutex();
                }
            }
            return success;
        }

        /// <summary>
        /// Returns a new ALOHA22 EEPROM layout whatever memoryType is passed.
        /// </summary>
        internal override Belmerex.Lego2mm2.LogicalEepromLayout GetLayout(eMEMORY_TYPE memoryType)
        {
            return new LogicalEepromLayout();
        }
        /// <summary>
        /// Compares the control vectors of _eeprom_simul with those of _eeprom for the FIXED, PROG
        /// and MODE regions and ORs one flag per kind of difference into the result. NO_CHANGE
        /// means every compared vector was equal. Other region types, ENV included, leave numItems
        /// at 0 and are not compared.
        /// </summary>
        private eCHANGES_DETECTED ComputeControlChanges()
        {
            eCHANGES_DETECTED changesDetected = eCHANGES_DETECTED.NO_CHANGE;

            // The active program is treated as 1-based: with active program 2, a change in
            // PhysicalPrograms[1] sets AUDIBLE_PROG_CONTROL, and a change in any other program
            // sets PROG_CONTROL.
            int activeProgram = IAllPrograms.GetActiveProgram();

            int itemCount;
            int numItems;

            foreach (eRegionType r in Enum.GetValues(typeof(eRegionType)))
            {
                numItems = 0;
                switch (r)
                {
                    case eRegionType.FIXED:
                        numItems = 1;
                        break;
                    case eRegionType.PROG:
                        numItems = this._eeprom_simul.PhysicalPrograms.Count;
                        break;
                    case eRegionType.MODE:
                        numItems = this._eeprom_simul.Modes.Count;
                        break;
                }

                for (itemCount = 0; itemCount < numItems; itemCount++)
                {
                    switch (r)
                    {
                        case eRegionType.FIXED:
                            // continue inside this switch moves the for loop to its next item;
                            // FIXED has numItems 1, so this case runs once.
                            if (_eeprom_simul.Fixed.ControlVector.Equals(_eeprom.Fixed.ControlVector))
                            {
                                continue; //Control vector unchanged
                            }
                            else
                            {
                                changesDetected |= eCHANGES_DETECTED.FIXED_CONTROL;
                            }
                            continue;
                        case eRegionType.PROG:
                            if (_eeprom_simul.PhysicalPrograms[itemCount].ControlVector.Equals(_eeprom.PhysicalPrograms[itemCount].ControlVector))
                            {
                                continue; //Control vector unchanged
                            }
                            else
                            {
                                if ((activeProgram - 1) == itemCount) //Active program == itemCount
                                {
                                    changesDetected |= eCHANGES_DETECTED.AUDIBLE_PROG_CONTROL;
                                }
                                else
                                {
                                    changesDetected |= eCHANGES_DETECTED.PROG_CONTROL;
                                }
                            }
                            continue;
                        case eRegionType.MODE:
                            if (_eeprom_simul.Modes[itemCount].ControlVector.Equals(_eeprom.Modes[itemCount].ControlVector))
                            {
                                continue; //Control vector unchanged
                            }
                            else
                            {
                                changesDetected |= eCHANGES_DETECTED.MODE_CONTROL;
                            }
                            continue;
                    }
                }
            }

            return changesDetected;
        }
    }
}
