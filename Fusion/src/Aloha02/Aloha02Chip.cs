/*
 * Models an ALOHA02 chip on top of the shared FusionChip base. The constructor registers
 * chip-specific helpers and creates the RAM and EEPROM layouts, which the base class reaches
 * through the overridden properties. SmartReadFromEeprom fills the device EEPROM copy region by
 * region while holding CommMutex, then mirrors it into the simulation layout. GetControlVectors,
 * the snapshot methods and ComputeControlChanges all work from that simulation layout, and
 * ComputeControlChanges compares it against the device copy. SetFeaturesForFitting drives a
 * connected chip into the normal PST group, checks a fixed set of effect states and stages RAM
 * values before applying audible changes, while Clone builds a fresh chip and fills it through
 * CopyFrom.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belmerex.Lego2mm2;
using Fusion.Effects;

namespace Fusion.Aloha02
{
    public class Aloha02Chip : FusionChip
    {
        #region Private_and_Protected

        /// <summary>
        /// Chip RAM image exposed as Ram. CopyFrom refreshes it from the source chip's Ram, and
        /// SetFeaturesForFitting uses Ram only as a non-null precondition.
        /// </summary>
        protected Belverio.MemoryMaps.ALOHA02.LogicalRamLayout _ram;
        /// <summary>
        /// RAM values staged for writing, exposed as RamWrite. SetFeaturesForFitting sets fields
        /// here before calling ApplyChanges.
        /// </summary>
        protected Belverio.MemoryMaps.ALOHA02.LogicalRamLayout _ram_write;

        /// <summary>
        /// Copy of the device EEPROM. SmartReadFromEeprom reads into it through Eeprom, and
        /// ComputeControlChanges uses it as the reference that the simulation layout is compared
        /// with.
        /// </summary>
        protected Belverio.MemoryMaps.ALOHA02.LogicalEepromLayout _eeprom;
        /// <summary>
        /// Working EEPROM layout. SmartReadFromEeprom overwrites it from the device copy after a
        /// read, the snapshot methods build from it and restore into it, and GetControlVectors and
        /// ComputeControlChanges read from it.
        /// </summary>
        protected Belverio.MemoryMaps.ALOHA02.LogicalEepromLayout _eeprom_simul;
        /// <summary>
        /// These two layouts are only created, exposed and filled in CopyFrom within this class.
        /// </summary>
        protected Belverio.MemoryMaps.ALOHA02.LogicalEepromLayout _eeprom_compare;
        protected Belverio.MemoryMaps.ALOHA02.LogicalEepromLayout _eeprom_original;

        #endregion

        #region Public
        
        /// <summary>
        /// Each override returns the ALOHA02 field through the base layout type, so code working
        /// with FusionChip reaches these layouts without knowing the subclass.
        /// </summary>
        internal override LogicalRamLayout Ram
        {
            get { return _ram; }
        }
        internal override LogicalRamLayout RamWrite
        {
            get { return _ram_write; }
        }
        internal override LogicalEepromLayout Eeprom
        {
            get { return _eeprom; }
        }
        internal override LogicalEepromLayout EepromSimul
        {
            get { return _eeprom_simul; }
        }
        internal override LogicalEepromLayout EepromCompare
        {
            get { return _eeprom_compare; }
        }
        internal override LogicalEepromLayout EepromOriginal
        {
            get { return _eeprom_original; }
        }

        //- Constructor
        public Aloha02Chip(HIIdentification indentification, ICollection<int> programNumberList)
            : base(indentification, programNumberList)
        {
            // Helpers are created first, each receiving this chip; the program number list goes
            // only to AllProgramsAloha02.
            _mmTargetID = eMM_TARGET_ID.ALOHA02;
            _PIFCommnads = new PIFCommandsAloha02(this);
            GeneralPurpose generalPurpose = new GeneralPurposeAloha02(this);
            _chipFunctionalityList.Add(generalPurpose.FunctionID, generalPurpose);
            _chipFunctionalityList.Add(eCHIP_FUNCTIONALITY.ALL_PROGRAMS, new AllProgramsAloha02(this, programNumberList));
            _chipFunctionalityList.Add(eCHIP_FUNCTIONALITY.ACCOUSTICS, new Accoustics(this));
            _chipFunctionalityList.Add(eCHIP_FUNCTIONALITY.DATA_RECORDING, new DataRecordingAloha02(this));
            _effectMappingToFusion = new EffectMappingToAloha02(this);
            _chipStatus = new ChipStatusAloha02(this);
            _changeHandler = new ChangeHandlerAloha02(this);
            _chipSettings = new ChipSettingsAloha02(this);

            // The layouts are built before EnvironmentModesAloha02, because its program count is
            // read from _eeprom_simul just below.
            _ram = new Belverio.MemoryMaps.ALOHA02.LogicalRamLayout();
            _ram_write = new Belverio.MemoryMaps.ALOHA02.LogicalRamLayout();
            _eeprom = new Belverio.MemoryMaps.ALOHA02.LogicalEepromLayout();
            _eeprom_simul = new Belverio.MemoryMaps.ALOHA02.LogicalEepromLayout();
            _eeprom_original = new Belverio.MemoryMaps.ALOHA02.LogicalEepromLayout();
            _eeprom_compare = new Belverio.MemoryMaps.ALOHA02.LogicalEepromLayout();

            // A fresh ALOHA02 layout supplies the physical program count. GetLength(0) on the
            // Enum.GetValues array gives the number of defined eENVIRONMENT_TYPE values, and both
            // counts size the environment modes.
            int physicalPrograms = _eeprom_simul.PhysicalPrograms.Count;

            _environmentModes = new EnvironmentModesAloha02(this, physicalPrograms, Enum.GetValues(typeof(eENVIRONMENT_TYPE)).GetLength(0), 40);

            // initialize runs only after every helper and layout above has been assigned.
            initialize();

            // Logging needs both the constructor/destructor bit in Globals.LogFlags and debug
            // logging to be enabled.
            if ((Globals.LogFlags & eLOG_FLAGS.CONSTRUCTORS_DESTRUCTORS) > 0 && Evvonex.Common.Log.IsDebugEnabled)
            {
                Evvonex.Common.Log.DebugFlow("New chip instantiation done {0} (id={1})", SideText, _instnaceID.ToString()); 
            }            
        }

        //- Destructor
        ~Aloha02Chip()
        {
            //Do not implement destruction code
        }
        #endregion

        #region Protected

        internal override void initialize()
        {
            base.initialize();
        }

        #endregion

        #region Public

        /// <summary>
        /// The clone is built with the same identification and with this chip's ProgramsWithEffects
        /// as its program list, so its constructor creates its own helpers and layouts. CopyFrom
        /// then overwrites those layouts with this chip's contents.
        /// </summary>
        public override object Clone()
        {
            if ((Globals.LogFlags & eLOG_FLAGS.CONSTRUCTORS_DESTRUCTORS) > 0 && Evvonex.Common.Log.IsDebugEnabled)
            {
                Evvonex.Common.Log.DebugFlow("Clone chip {0}_{1}", this.SideText, this.InstanceID.ToString());
            }
            Aloha02Chip chip = new Aloha02Chip(HIIdentification, (this.IAllPrograms as AllPrograms).ProgramsWithEffects);
            
            chip.CopyFrom(this);
            return chip;
        }

        /// <summary>
        /// Copies content into the layout objects this chip already owns instead of replacing them,
        /// so layout references taken earlier through the properties keep pointing at this chip's
        /// layouts.
        /// </summary>
        internal override void CopyFrom(FusionChip fusionChip)
        {
            base.CopyFrom(fusionChip);

            _ram.CopyFrom(fusionChip.Ram as Belverio.MemoryMaps.ALOHA02.LogicalRamLayout, false);
            // With no communication device, _eeprom is filled from the source's simulation layout;
            // with a device, it is filled from the source's device copy.
            if (_communicationDevice == null)
            { 
                _eeprom.CopyFrom(fusionChip.EepromSimul as LogicalEepromLayout, false);
            }
            else
            {
                _eeprom.CopyFrom(fusionChip.Eeprom as LogicalEepromLayout, false);
            }
             
            _eeprom_simul.CopyFrom(fusionChip.EepromSimul as LogicalEepromLayout, false);
            // The source is read as an Aloha02Chip here, so this call expects the other chip to be
            // an Aloha02Chip too.
            _eeprom_original.CopyFrom((fusionChip as Aloha02Chip).EepromOriginal as LogicalEepromLayout, false);
            _eeprom_compare.CopyFrom(fusionChip.EepromCompare as LogicalEepromLayout, false);
        }

       
        /// <summary>
        /// Get snap shoot layout
        /// </summary>
        /// <returns>Snap shoot layout</returns>
        public override SnapShootLayout GetSimulationSnapShoot()
        {
            SnapShootLayout targetSnapShootLayout;
            // The snapshot is built from the simulation layout, and
            // CopySimulationLayoutFromSnapShoot copies such a snapshot back into it.
            targetSnapShootLayout = new SnapShootLayoutAloha02(_eeprom_simul);

            if ((Globals.LogFlags & eLOG_FLAGS.CONSTRUCTORS_DESTRUCTORS) > 0 && Evvonex.Common.Log.IsDebugEnabled)
            {
                Evvonex.Common.Log.DebugFlow("Get snap shoot layout ({0}) from chip {1}_{2}", targetSnapShootLayout.InstanceNumber.ToString(), this.SideText, this.InstanceID.ToString()); 
            }
            return targetSnapShootLayout;
        }

        /// <summary>
        /// Copy form snap shoot to simul layout
        /// </summary>
        /// <param name="SnapShoot">Snap shoot layout</param>
        public override void CopySimulationLayoutFromSnapShoot(SnapShootLayout SnapShoot)
        {
            if ((Globals.LogFlags & eLOG_FLAGS.CONSTRUCTORS_DESTRUCTORS) > 0 && Evvonex.Common.Log.IsDebugEnabled)
            {
                Evvonex.Common.Log.DebugFlow("Copy from snap shoot ({0}) to chip layout {1}_{2}", SnapShoot.InstanceNumber.ToString(), this.SideText, this.InstanceID.ToString()); 
            }
            // Expects a SnapShootLayoutAloha02, as GetSimulationSnapShoot creates. Its layout
            // content is copied into the existing simulation layout object.
            _eeprom_simul.CopyFrom((SnapShoot as SnapShootLayoutAloha02).SnapShootLayout, false);
        }

        /// <summary>
        /// Returns one list per item of the region, each holding that item's vector values from the
        /// simulation layout in index order. A negative itemNumber selects every item, and an
        /// in-range itemNumber selects only that item. For example, PROG with 4 programs gives four
        /// lists for -1, but one list, for program index 2, for itemNumber 2.
        /// </summary>
        public override List<List<int?>> GetControlVectors(eRegionType regionType, int itemNumber)
        {
            List<int?> tmpVector;
            List<List<int?>> vectors = new List<List<int?>>();
            ControlVector controlVector = null;
            ProgramModeControlVector modeControlVector = null;
            int totalItems = 0;
            int i,j,k;

            // ENV is sized by physical programs because its vectors are the per-program mode
            // vectors. A region type outside these four cases keeps totalItems at 0 and yields an
            // empty list.
            switch (regionType)
            {
                case eRegionType.FIXED:
                    totalItems = 1;
                    break;
                case eRegionType.PROG:
                    totalItems = _eeprom_simul.PhysicalPrograms.Count;
                    break;
                case eRegionType.MODE:
                    totalItems = _eeprom_simul.Modes.Count;
                    break;
                case eRegionType.ENV:
                    totalItems = _eeprom_simul.PhysicalPrograms.Count;
                    break;
            }

            // itemNumber equal to or above totalItems is rejected by this check, so no index past
            // the end reaches the indexer below; for example, with 4 programs, item 4 returns an
            // empty list.
            if ((itemNumber >= totalItems) || (totalItems == 0))
            {
                return vectors;
            }
            // A negative item keeps the range 0 to totalItems - 1. A valid item narrows the range
            // to that single index, so item 1 runs the loop once with i = 1.
            if (itemNumber < 0)
            {
                itemNumber = 0;
            }
            else
            {
                totalItems = itemNumber + 1;
            }

            for (i = itemNumber; i < totalItems; i++)
            {
                controlVector = null;
                modeControlVector = null;

                // Only one vector kind is set per region, so each list holds either ControlVector
                // values or ProgramModeVector values, never both.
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
                        modeControlVector = _eeprom_simul.PhysicalPrograms[i].ProgramModeVector;
                        break;
                }

                // The values are added to a new list, so changing a returned list does not change
                // the layout.
                tmpVector = new List<int?>();
                if (controlVector!=null)
                {
                    for (j = 0; j < controlVector.Length; j++)
                    {
                        tmpVector.Add(controlVector[j]);
                    }
                }
                if (modeControlVector != null)
                {
                    for (k=0;k< modeControlVector.Length;k++)
                    {
                        tmpVector.Add(modeControlVector[k]);
                    }
                }
                vectors.Add(tmpVector);
            }
            return vectors;
        }

        /// <summary>
        /// Do initial read of limited structures
        /// </summary>
        protected internal override void InitialRead()
        {
            // The serial-number fallback below runs only when _deviceInfo.SerialNumber is still 0
            // after the base read.
            base.InitialRead();
            if (_deviceInfo.SerialNumber == 0)
            {
                // The attributes of the Resident_Serial_Number state are gathered twice: into
                // temp, and with the last flag set into tempRam. Both lists are then read through
                // ReadEEPROMAttributesList, and GetSimulateDeviceInfo refills _deviceInfo by
                // reference.
                Effects.Effect resSerSnEffect = IGeneralPurpose.GetIEffect("ResidentSerialNumber") as Effects.Effect;
                EffectState resSerSnState = resSerSnEffect.GetEffectState("Resident_Serial_Number");

                AttributeList temp = new AttributeList();
                temp.Clear();
                AttributeList attributeListWrite = new AttributeList();
                attributeListWrite.Clear();
                AttributeList tempRam = new AttributeList();
                tempRam.Clear();
                Evvonex.Common.Log.DetailedFlow("Initial read from chip {0} {1}", SideText, this.ToString());

                resSerSnState.AddAttributesInList(temp, false, false, false);
                resSerSnState.AddAttributesInList(tempRam, false, false, true);

                ReadEEPROMAttributesList(temp, tempRam);

                (IGeneralPurpose as GeneralPurpose).GetSimulateDeviceInfo(ref _deviceInfo);
            }
        }

        /// <summary>
        /// Set the features to normal operation
        /// </summary>
        protected internal override void SetFeaturesForFitting()
        {
            // Does nothing in simulation or when there is no RAM layout. Otherwise the steps run
            // in order: force the normal PST group, recheck exclusive fitting mode, collect the
            // connected-state effect attributes, lock the personalizer, stage RAM values and apply
            // audible changes.
            if (!Simulation && Ram != null)
            {
                Evvonex.Common.Log.DetailedFlow("Set features for fitting (connected state) {0}", SideText);

                Effects.Effect effect;
                EffectState state;
                AttributeList eepromPersonalizer = new AttributeList();
                eepromPersonalizer.Clear();

                // NORMAL and the three PHONECLIP groups are left unchanged. Any other group
                // triggers up to two attempts to switch to NORMAL.
                if (this.ChipStatus.CurrentPST != ePST_GROUP.NORMAL && this.ChipStatus.CurrentPST != ePST_GROUP.PHONECLIP_MUSIC && this.ChipStatus.CurrentPST != ePST_GROUP.PHONECLIP_PHONE && this.ChipStatus.CurrentPST != ePST_GROUP.PHONECLIP_TV)
                {
                    // At most two attempts are made. Only the first writes the forced layout, both
                    // reset the chip and reread its status, and setting i to j ends the loop once
                    // NORMAL is reached. For example, if the first reset already gives NORMAL, the
                    // second attempt never runs.
                    for (int i = 0, j = 2; i < j; i++)
                    {
                        Evvonex.Common.Log.DetailedFlow("Change to PST normal {0} Retry={1}", SideText, i.ToString());
                        if (i == 0)
                        {
                            // A fresh layout has its PST flags and every column of row 0 of the
                            // technical and factory PST tables set to 0. It is written with
                            // WriteEEPROMForce while CommMutex is held, and the finally block
                            // releases the mutex even if the write throws.
                            Belverio.MemoryMaps.ALOHA02.LogicalEepromLayout force = new Belverio.MemoryMaps.ALOHA02.LogicalEepromLayout();
                            force.Fixed.FixedRegions.Mcs_internal.WindowProgctrl_internal.Pst_flags.RawValue.Scalar = 0;
                            for (int k = 0; k < force.Fixed.FixedRegions.Pst_fixed.WindowProgCtrl_fixed.Pst_technical.ColumnCount; k++)
                            {
                                force.Fixed.FixedRegions.Pst_fixed.WindowProgCtrl_fixed.Pst_technical.RawValue[0, k] = 0;
                            }
                            for (int k = 0; k < force.Fixed.FixedRegions.Pst_fixed.WindowProgCtrl_fixed.Pst_factory.ColumnCount; k++)
                            {
                                force.Fixed.FixedRegions.Pst_fixed.WindowProgCtrl_fixed.Pst_factory.RawValue[0, k] = 0;
                            }
                            CommMutex.WaitOne();
                            try
                            {
                                _target.WriteEEPROMForce(force);
                            }
                            finally
                            {
                                CommMutex.ReleaseMutex();
                            }
                        }
                        this.PIFCommands.Reset(true);
                        this.ChipStatus.ReadChipStatus();
                        if (this.ChipStatus.CurrentPST == ePST_GROUP.NORMAL)
                        {
                            i = j;
                        }
                    }
                    {
                        // Status is read once more after the loop. Anything other than NORMAL ends
                        // the method with PST_TABLE_CHANGE_ERROR before any effect or RAM work is
                        // done.
                        this.ChipStatus.ReadChipStatus();

                        if (this.ChipStatus.CurrentPST != ePST_GROUP.NORMAL)
                        {
                            string _logDescription = string.Format("Couldn't change to PST normal. Active PST=\"{0}\"", this.ChipStatus.CurrentPST.ToString());
                            throw new MiscChipException(_logDescription, eMISC_ERRORS.PST_TABLE_CHANGE_ERROR);
                        }
                    }
                }

                // In exclusive fitting mode the chip is reset and its status is reread. Any
                // exception from that reread is swallowed, so the method continues.
                if (this.ChipStatus.FittingMode == eFITTING_MODE.EXCLUSIVE)
                {
                    Evvonex.Common.Log.DetailedFlow("Fitting mode {0} detected {1}", this.ChipStatus.FittingMode.ToString(), SideText);
                    this.PIFCommands.Reset(true);
                    try
                    {
                        this.ChipStatus.ReadChipStatus();
                    }
                    catch
                    {
                    }
                }
             
                // Each of the nine effect states below must be off chip, and its audible
                // attributes are added to eepromPersonalizer. The first state found on chip stops
                // the method with RAM_ONLY_CONNECTED_STATE_ERROR, leaving the later states
                // unchecked.
                effect = IGeneralPurpose.GetIEffect("IndicatorsGlobal") as Effects.Effect;
                state = effect.GetEffectState("Global_Beeps_Disabled_Demonstrate_Enabled");
                if (state.IsOffChip())
                {
                    state.AddAudibleAttributesInList(eepromPersonalizer, true, eMEMORY_TYPE.EEPROM);
                }
                else
                {
                    string _logDescription = string.Format("Effect state \"{0}\" of effect \"{1}\" is not off chip", state.StateName, effect.EffectName);
                    throw new MiscChipException(_logDescription, eMISC_ERRORS.RAM_ONLY_CONNECTED_STATE_ERROR);
                }

                effect = IGeneralPurpose.GetIEffect("BinauralGMR") as Effects.Effect;
                state = effect.GetEffectState("BinauralGMR_Disabled");
                if (state.IsOffChip())
                {
                    state.AddAudibleAttributesInList(eepromPersonalizer, true, eMEMORY_TYPE.EEPROM);
                }
                else
                {
                    string _logDescription = string.Format("Effect state \"{0}\" of effect \"{1}\" is not off chip", state.StateName, effect.EffectName);
                    throw new MiscChipException(_logDescription, eMISC_ERRORS.RAM_ONLY_CONNECTED_STATE_ERROR);
                }

                effect = IGeneralPurpose.GetIEffect("BinauralMute") as Effects.Effect;
                state = effect.GetEffectState("BinauralMute_Disabled");
                if (state.IsOffChip())
                {
                    state.AddAudibleAttributesInList(eepromPersonalizer, true, eMEMORY_TYPE.EEPROM);
                }
                else
                {
                    string _logDescription = string.Format("Effect state \"{0}\" of effect \"{1}\" is not off chip", state.StateName, effect.EffectName);
                    throw new MiscChipException(_logDescription, eMISC_ERRORS.RAM_ONLY_CONNECTED_STATE_ERROR);
                }

                effect = IGeneralPurpose.GetIEffect("BinauralProgram") as Effects.Effect;
                state = effect.GetEffectState("BinauralProg_Disabled");
                if (state.IsOffChip())
                {
                    state.AddAudibleAttributesInList(eepromPersonalizer, true, eMEMORY_TYPE.EEPROM);
                }
                else
                {
                    string _logDescription = string.Format("Effect state \"{0}\" of effect \"{1}\" is not off chip", state.StateName, effect.EffectName);
                    throw new MiscChipException(_logDescription, eMISC_ERRORS.RAM_ONLY_CONNECTED_STATE_ERROR);
                }

                effect = IGeneralPurpose.GetIEffect("BinauralVC") as Effects.Effect;
                state = effect.GetEffectState("BinauralVC_Disabled");
                if (state.IsOffChip())
                {
                    state.AddAudibleAttributesInList(eepromPersonalizer, true, eMEMORY_TYPE.EEPROM);
                }
                else
                {
                    string _logDescription = string.Format("Effect state \"{0}\" of effect \"{1}\" is not off chip", state.StateName, effect.EffectName);
                    throw new MiscChipException(_logDescription, eMISC_ERRORS.RAM_ONLY_CONNECTED_STATE_ERROR);
                }

                effect = IGeneralPurpose.GetIEffect("LocalControlGlobal") as Effects.Effect;
                state = effect.GetEffectState("Connected_LocalControl");
                if (state.IsOffChip())
                {
                    state.AddAudibleAttributesInList(eepromPersonalizer, true, eMEMORY_TYPE.EEPROM);
                }
                else
                {
                    string _logDescription = string.Format("Effect state \"{0}\" of effect \"{1}\" is not off chip", state.StateName, effect.EffectName);
                    throw new MiscChipException(_logDescription, eMISC_ERRORS.RAM_ONLY_CONNECTED_STATE_ERROR);
                }

                effect = IGeneralPurpose.GetIEffect("VCConnectedstate") as Effects.Effect;
                state = effect.GetEffectState("Connected_VC");
                if (state.IsOffChip())
                {
                    state.AddAudibleAttributesInList(eepromPersonalizer, true, eMEMORY_TYPE.EEPROM);
                }
                else
                {
                    string _logDescription = string.Format("Effect state \"{0}\" of effect \"{1}\" is not off chip", state.StateName, effect.EffectName);
                    throw new MiscChipException(_logDescription, eMISC_ERRORS.RAM_ONLY_CONNECTED_STATE_ERROR);
                }

                effect = IGeneralPurpose.GetIEffect("GMRConnectedstate") as Effects.Effect;
                state = effect.GetEffectState("Connected_GMR");
                if (state.IsOffChip())
                {
                    state.AddAudibleAttributesInList(eepromPersonalizer, true, eMEMORY_TYPE.EEPROM);
                }
                else
                {
                    string _logDescription = string.Format("Effect state \"{0}\" of effect \"{1}\" is not off chip", state.StateName, effect.EffectName);
                    throw new MiscChipException(_logDescription, eMISC_ERRORS.RAM_ONLY_CONNECTED_STATE_ERROR);
                }

                // This state comes from the data recording functionality instead of the general
                // purpose one.
                effect = IDataRecording.GetIEffect("DatarecordingConnectedstate") as Effects.Effect;
                state = effect.GetEffectState("Connected_Datarecording");
                if (state.IsOffChip())
                {
                    state.AddAudibleAttributesInList(eepromPersonalizer, true, eMEMORY_TYPE.EEPROM);
                }
                else
                {
                    string _logDescription = string.Format("Effect state \"{0}\" of effect \"{1}\" is not off chip", state.StateName, effect.EffectName);
                    throw new MiscChipException(_logDescription, eMISC_ERRORS.RAM_ONLY_CONNECTED_STATE_ERROR);
                }

                (IGeneralPurpose as GeneralPurpose).PersonalizerLock(true);

                // These three RAM fields are only staged in _ram_write here. They reach the chip
                // through ApplyChanges at the end of the method.
                _ram_write.Fixed.Software_dfc_fixed.WindowFast_ofbm_prog.Fast_ofbm_bands_enable.RawValue.Scalar = 0;
                _ram_write.Fixed.Style_fixed.WindowTd_dfx.Tone_howl_freq_delta.RawValue.Scalar = 0x80;
                _ram_write.Fixed.Frontend_general.WindowFe_bat_surveillance_configuration.ModeOverload_detect_en.RawValue.Scalar = 0;

                // Set random HI_Reboot_flag
                if (this.ChipStatus.SessionID == 0)
                {
                    // Runs only while SessionID is 0. Random.Next(255) returns a value from 0 to
                    // 254.
                    Random rand = new Random();
                    int randomValue = rand.Next(255);
                    _ram_write.Fixed.Software_fixed.WindowSoftware_flag.HI_Rebooted_flag.RawValue.Scalar = (uint)randomValue;
                }

                // Runs last, so the personalizer lock and the staged RAM values are in place when
                // the changes are applied.
                this.ApplyChanges(eAPPLY_CHANGES_STRATEGY.AUDIBLE_ONLY);
            }
        }

        /// <summary>
        /// In simulation nothing is read and the method returns true. Otherwise CommMutex is held
        /// for the whole read: the structure is read first, then each off-chip region in
        /// EffectRegionDictionary once, and finally the simulation layout is overwritten from the
        /// device copy. A false result comes only from a skipped recorded-data region, because
        /// every other failure throws.
        /// </summary>
        protected internal override bool SmartReadFromEeprom()
        {
            // Measures how long CommMutex has been held without a break, for the 45000 ms check
            // below.
            System.Diagnostics.Stopwatch d = new System.Diagnostics.Stopwatch();
            bool success = true;
            if (!Simulation)
            {
                List<int> regionsAlreadyProcessed = new List<int>();
                RegionDescription region = null;
                #region Smart read
                
                try
                {
                    CommMutex.WaitOne();
                        
                    if ((Globals.LogFlags & eLOG_FLAGS.SMART_READ) > 0 && Evvonex.Common.Log.IsInfoEnabled)
                    {
                        Evvonex.Common.Log.DetailedFlow("Smart read from EEPROM {0}", SideText); 
                    }
                    if ((Globals.LogFlags & eLOG_FLAGS.SMART_READ) > 0 && Evvonex.Common.Log.IsInfoEnabled)
                    {
                        Evvonex.Common.Log.DetailedFlow("Smart read structure {0}", SideText);
                    }

                    d.Start();
                    // The target is read unless the chip emulator is active, and the emulator is
                    // read whenever it is present. With an emulator present but inactive, both are
                    // read.
                    if (!ChipEmulatorIsActive)
                    {
                        _target.ReadStructure(Eeprom);
                    }
                    if (ChipEmulatorIsPresent)
                    {
                        _communicationDevice.ChipEmulator.ReadStructure(this, Eeprom);
                    }
                    
                    foreach (KeyValuePair<string, RegionDescription> pair in EffectRegionDictionary)
                    {
                        region = pair.Value;
                        // Several effects can point at the same region, so regions are tracked by
                        // RegionNo and each is read once. On-chip regions are skipped.
                        if (region.IsOnChip == false && !regionsAlreadyProcessed.Contains(region.EepromRegion.L2PRegion.RegionNo))
                        {
                            try
                            {
                                // After 45000 ms of holding CommMutex, the mutex is released for 5
                                // ms and taken again so other waiting threads can use the
                                // communication device, and the timer then restarts from zero.
                                if (d.ElapsedMilliseconds > 45000)
                                    {
                                        Evvonex.Common.Log.DebugFlow("Smart read from EEPROM release temporally communication device {0}", SideText);
                                        CommMutex.ReleaseMutex();
                                        System.Threading.Thread.Sleep(5);
                                        CommMutex.WaitOne();
                                        Evvonex.Common.Log.DebugFlow("Smart read from EEPROM get communication device after release {0}", SideText);
                                        d.Stop();
                                        d.Reset();
                                        d.Start();
                                    }
                                if ((Globals.LogFlags & eLOG_FLAGS.SMART_READ) > 0 && Evvonex.Common.Log.IsInfoEnabled)
                                {
                                    Evvonex.Common.Log.DetailedFlow("Smart read read Eeprom {0} Region:{1}", SideText, region.EepromRegion.L2PRegion.Name);
                                }

                                if (!ChipEmulatorIsActive)
                                {
                                    _target.ReadEEPROM(region.EepromRegion.Attributes);    
                                }
                                if (ChipEmulatorIsPresent)
                                {
                                    _communicationDevice.ChipEmulator.ReadEeprom(this, region.EepromRegion.Attributes);    
                                }
                                
                                
                                regionsAlreadyProcessed.Add(region.EepromRegion.L2PRegion.RegionNo);
                            }
                            catch (Lego2Exception ex)
                            {
                                success = false;
                                // Only checksum errors on the five recorded-data effects are
                                // tolerated: the region is skipped, success stays false and
                                // reading continues. Its RegionNo is not added to the processed
                                // list, so a later entry for the same region tries again.
                                if ((region.EffectName == "RecordedDataLvc") ||
                                    (region.EffectName == "RecordedDataUsg") ||
                                    (region.EffectName == "RecordedDataVol") ||
                                    (region.EffectName == "RecordedDataDfc") ||
                                    (region.EffectName == "RecordedDataEnv"))
                                {
                                    if (ex.ErrorType == Belmerex.Lego2mm2.ErrorTypeCode.CheckSumError)
                                    {
                                        Evvonex.Common.Log.DetailedFlow("{0}: CRC error while reading", region.EffectName);
                                        continue; // skip this region and go on with the next one
                                    }
                                }
                                // This exception is caught by the outer handler, which wraps it in
                                // a further CommunicationException.
                                throw new CommunicationException("Couldn't smartly read from EEPROM " + SideText + ". Reason " + ex.Message, eCOMMUNICATION_ERRORS.ERR_READ_EEPROM, ex);                            
                            }
                        }
                    }

                    // Reached only after every region has been read or skipped, so the simulation
                    // layout matches the device copy at the end of the read.
                    EepromSimul.CopyFrom(Eeprom, true);
                }
                catch (Exception ex)
                {
                    success = false;
                    throw new CommunicationException("Couldn't smartly read from EEPROM " + SideText + ". Reason " + ex.Message, eCOMMUNICATION_ERRORS.ERR_READ_EEPROM, ex);
                }
                finally
                {
                    // Releases CommMutex whether the read finishes or throws.
                    CommMutex.ReleaseMutex();
                }

                #endregion
            }

            return success;

        }

        /// <summary>
        /// From the layout id returns a class defining a permanent (flash) memory (EEPROM)
        /// </summary>
        /// <param name="memoryType">Layout (memory) id</param>
        /// <returns>Layout instance</returns>
        internal override LogicalEepromLayout GetLayout(eMEMORY_TYPE memoryType)
        {
            // memoryType is not used; every call returns a new ALOHA02 EEPROM layout.
            return new Belverio.MemoryMaps.ALOHA02.LogicalEepromLayout();
        }

        /// <summary>
        /// Find out if there are any writable changes in the given chip (current vs. recalled program)
        /// </summary>
        /// <returns>Yes/No</returns>
        private eCHANGES_DETECTED ComputeControlChanges()
        {
            // Compares the simulation layout's control vectors with the device copy for the fixed
            // region, each physical program and each mode, ORing in one flag per kind of
            // difference. ENV and any other region type get no items and add nothing.
            eCHANGES_DETECTED changes = eCHANGES_DETECTED.NO_CHANGE;

            //- Get active program (1 to x)
            int activeProgram = IAllPrograms.GetActiveProgram();

            int totalItems;
            foreach (eRegionType region in Enum.GetValues(typeof(eRegionType)))
            {
                totalItems = 0;
                switch (region)
                {
                    case eRegionType.FIXED:
                        totalItems = 1;
                        break;
                    case eRegionType.PROG:
                        totalItems = _eeprom_simul.PhysicalPrograms.Count;
                        break;
                    case eRegionType.MODE:
                        totalItems = _eeprom_simul.Modes.Count;
                        break;
                }
                for (int i = 0; i < totalItems; i++)
                {
                    switch (region)
                    {
                        case eRegionType.FIXED:
                            // The fixed region has a single item, so this comparison runs once per
                            // call.
                            if (!_eeprom_simul.Fixed.ControlVector.Equals(_eeprom.Fixed.ControlVector))
                            {
                                changes |= eCHANGES_DETECTED.FIXED_CONTROL;
                            }
                            break;
                        case eRegionType.PROG:
                            if (!_eeprom_simul.PhysicalPrograms[i].ControlVector.Equals(_eeprom.PhysicalPrograms[i].ControlVector))
                            {
                                // activeProgram is 1-based, so with program 2 active, a difference
                                // at index 1 sets AUDIBLE_PROG_CONTROL and a difference at index 3
                                // sets PROG_CONTROL.
                                if (activeProgram - 1 == i)
                                {
                                    changes |= eCHANGES_DETECTED.AUDIBLE_PROG_CONTROL;
                                }
                                else
                                {
                                    changes |= eCHANGES_DETECTED.PROG_CONTROL;
                                }
                            }
                            break;
                        case eRegionType.MODE:
                            if (!_eeprom_simul.Modes[i].ControlVector.Equals(_eeprom.Modes[i].ControlVector))
                            {
                                changes |= eCHANGES_DETECTED.MODE_CONTROL;
                            }
                            break;
                    }

                }
            }
            return changes;
        }

        #endregion
    }
}
