/*
 * Aloha04Chip adapts FusionChip to the ALOHA04 memory map. Its constructor registers the chip's
 * functionality objects, status, change handler, settings and effect mapping, then creates the six
 * layouts the rest of the class reads and writes. The simulation EEPROM layout is the working
 * copy: GetControlVectors and ComputeControlChanges read it, snapshots wrap it, and
 * SmartReadFromEeprom refills it from the device-read EEPROM layout. Calls that reach the target
 * hold CommMutex: the forced PST write and the whole smart read. Clone builds a new chip through
 * the constructor and only then calls CopyFrom, so the copy always goes into layouts that already
 * exist.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;
using Belverio.MemoryMaps.ALOHA04;
using Belmerex.Lego2mm2;
using Fusion.Effects;
using Evvonex.Common;
using System.Linq;
using System.Threading;

namespace Fusion.Aloha04
{
    /// <summary>
    /// Derived fusion chip class. It implements also all abstract features which are IMPLEMENTATION DEPENDENT!
    /// </summary>
    public class Aloha04Chip : FusionChip
    {
        #region Defines
        #endregion

        #region Class Members
        /// <summary>
        /// Working RAM layout exposed through Ram. CopyFrom fills it from the source chip's Ram,
        /// and SetFeaturesForFitting does nothing when Ram is null.
        /// </summary>
        protected Belverio.MemoryMaps.ALOHA04.LogicalRamLayout _ram;
        /// <summary>
        /// RAM layout that SetFeaturesForFitting writes raw values into before calling ApplyChanges
        /// with the AUDIBLE_ONLY strategy. It is a separate instance from _ram.
        /// </summary>
        protected Belverio.MemoryMaps.ALOHA04.LogicalRamLayout _ram_write;
        /// <summary>
        /// EEPROM layout filled from the target or the chip emulator by SmartReadFromEeprom.
        /// ComputeControlChanges treats it as the state already on the device.
        /// </summary>
        protected Belverio.MemoryMaps.ALOHA04.LogicalEepromLayout _eeprom;
        /// <summary>
        /// Simulation EEPROM layout. It gets a full copy of _eeprom at the end of a smart read,
        /// supplies control vectors and snapshots, and is compared with _eeprom to detect control
        /// changes.
        /// </summary>
        protected Belverio.MemoryMaps.ALOHA04.LogicalEepromLayout _eeprom_simul;
        /// <summary>
        /// Exposed as EepromCompare. Within this class it is only allocated and filled in CopyFrom.
        /// </summary>
        protected Belverio.MemoryMaps.ALOHA04.LogicalEepromLayout _eeprom_compare;
        /// <summary>
        /// Exposed as EepromOriginal. CopyFrom reads the source chip's copy through an Aloha04Chip
        /// cast.
        /// </summary>
        protected Belverio.MemoryMaps.ALOHA04.LogicalEepromLayout _eeprom_original;

        #endregion

        #region properties
        /// <summary>
        /// Each of the six properties returns the matching ALOHA04 field typed as the shared
        /// Lego2mm2 base layout. Base-class code can then work with the layouts of any chip, while
        /// this class keeps the concrete ALOHA04 types for direct field access.
        /// </summary>
        internal override Belmerex.Lego2mm2.LogicalRamLayout Ram
        {
            get { return this._ram; }
        }

        internal override Belmerex.Lego2mm2.LogicalRamLayout RamWrite
        {
            get { return this._ram_write; }
        }

        internal override Belmerex.Lego2mm2.LogicalEepromLayout Eeprom
        {
            get { return this._eeprom; }
        }

        internal override Belmerex.Lego2mm2.LogicalEepromLayout EepromSimul
        {
            get { return this._eeprom_simul; }
        }

        internal override Belmerex.Lego2mm2.LogicalEepromLayout EepromCompare
        {
            get { return this._eeprom_compare; }
        }

        internal override Belmerex.Lego2mm2.LogicalEepromLayout EepromOriginal
        {
            get { return this._eeprom_original; }
        }

        #endregion

        /// <summary>
        /// Constructor for chip. When inherited from derived classes e.g. Aloha21Chip the derived class constructor
        /// must be called to ensure proper memory and program setup.
        /// </summary>
        /// <param name="programNumberList">Contains physical program numbers (e.g. 1 - 4) to expose to fitting SW</param>
        public Aloha04Chip(HIIdentification indentification, ICollection<int> programNumberList)
            : base(indentification, programNumberList)
        {

            // Marks this chip as ALOHA04 before any of the helper objects below receive this chip
            // in their constructors.
            _mmTargetID = eMM_TARGET_ID.ALOHA04;

            _PIFCommnads = new PIFCommandsAloha04(this);

            GeneralPurpose generalPurpose = new GeneralPurposeAloha04(this);
            // General purpose is keyed by its own FunctionID; the other functionalities use fixed
            // eCHIP_FUNCTIONALITY keys.
            this._chipFunctionalityList.Add(generalPurpose.FunctionID, generalPurpose);

            // AllProgramsAloha04 gets the same program number list as the base constructor. Clone
            // feeds ProgramsWithEffects from the cloned chip back in here.
            this._chipFunctionalityList.Add(eCHIP_FUNCTIONALITY.ALL_PROGRAMS, new AllProgramsAloha04(this, programNumberList));

            this._chipFunctionalityList.Add(eCHIP_FUNCTIONALITY.ACCOUSTICS, new Accoustics(this));
            this._chipFunctionalityList.Add(eCHIP_FUNCTIONALITY.DATA_RECORDING, new DataRecordingAloha04(this));

            this._effectMappingToFusion = new EffectMappingToAloha04(this);

            this._chipStatus = new ChipStatusAloha04(this);
            this._changeHandler = new ChangeHandlerAloha04(this);
            _chipSettings = new ChipSettingsAloha04(this);

            // The layouts are created after the functionality objects but before the environment
            // modes, because the program count below is read from _eeprom_simul.
            this._ram = new Belverio.MemoryMaps.ALOHA04.LogicalRamLayout();
            this._ram_write = new Belverio.MemoryMaps.ALOHA04.LogicalRamLayout();
            this._eeprom = new Belverio.MemoryMaps.ALOHA04.LogicalEepromLayout();
            this._eeprom_simul = new Belverio.MemoryMaps.ALOHA04.LogicalEepromLayout();
            this._eeprom_original = new Belverio.MemoryMaps.ALOHA04.LogicalEepromLayout();
            this._eeprom_compare = new Belverio.MemoryMaps.ALOHA04.LogicalEepromLayout();

            // The environment mode table is sized from three values: the program count from the
            // simulation layout, the number of values in eENVIRONMENT_TYPE as the environment
            // count, and a mode count fixed at 40 per program.
            int numberOfPrograms = (int)this._eeprom_simul.PhysicalPrograms.Count;
            int numberOfEnvironments = Enum.GetValues(typeof(eENVIRONMENT_TYPE)).GetLength(0);
            int numOfModesPerProgram = 40;
            this._environmentModes = new EnvironmentModesAloha04(this, numberOfPrograms, numberOfEnvironments, numOfModesPerProgram);

            // initialize only forwards to the base class. It runs last, so every field above is
            // already set when base initialization runs.
            this.initialize();

            // Bit 128 of the global log flags gates the chip lifecycle debug traces. The same test
            // guards the Clone and snapshot messages.
            if (((int)Globals.LogFlags & 128) > 0)
            {
                if (Evvonex.Common.Log.IsDebugEnabled) Evvonex.Common.Log.DebugFlow("New chip instantiation done {0} (id={1})", this.SideText, this._instnaceID.ToString());
            }
        }
        
        ~Aloha04Chip()
        {
        }

        /// <summary>
        /// Init work  
        /// </summary>
        internal override void initialize()
        {
            // No ALOHA04-specific initialization is added; overriding keeps the call chain open
            // for derived chips.
            base.initialize();
        }

        /// <summary>
        /// Clone
        /// </summary>
        public override object Clone()
        {

            if (((int)Globals.LogFlags & 128) > 0)
            {
                if (Evvonex.Common.Log.IsDebugEnabled) Evvonex.Common.Log.DebugFlow("Clone chip {0}_{1}", this.SideText, this.InstanceID.ToString());
            }
            // The new chip goes through the full constructor, which allocates fresh layouts and
            // helpers. IAllPrograms must be an AllPrograms; otherwise the cast gives null and
            // reading ProgramsWithEffects throws.
            Aloha04Chip newChip = new Aloha04Chip(this.HIIdentification, (this.IAllPrograms as AllPrograms).ProgramsWithEffects);
            // CopyFrom then overwrites the new chip's base state and layout contents with those of
            // this chip.
            newChip.CopyFrom(this);

            return newChip;
        }

        internal override void CopyFrom(FusionChip fusionChip)
        {
            // Base state is copied first. Every layout copy below passes false as the second
            // CopyFrom argument.
            base.CopyFrom(fusionChip);

            this._ram.CopyFrom(fusionChip.Ram as Belverio.MemoryMaps.ALOHA04.LogicalRamLayout, false);
            // With no communication device on this chip, _eeprom is seeded from the source's
            // simulation layout. Otherwise it is copied from the source's device EEPROM layout.
            if (this._communicationDevice == null)
            {
                this._eeprom.CopyFrom((Belmerex.Lego2mm2.LogicalEepromLayout)(fusionChip.EepromSimul as Belverio.MemoryMaps.ALOHA04.LogicalEepromLayout), false);
            }
            else
            {
                this._eeprom.CopyFrom((Belmerex.Lego2mm2.LogicalEepromLayout)(fusionChip.Eeprom as Belverio.MemoryMaps.ALOHA04.LogicalEepromLayout), false);
            }
            this._eeprom_simul.CopyFrom((Belmerex.Lego2mm2.LogicalEepromLayout)(fusionChip.EepromSimul as Belverio.MemoryMaps.ALOHA04.LogicalEepromLayout), false);
            // fusionChip must be an Aloha04Chip or a subclass. Otherwise the as cast gives null
            // and reading EepromOriginal throws a NullReferenceException.
            this._eeprom_original.CopyFrom((Belmerex.Lego2mm2.LogicalEepromLayout)((fusionChip as Aloha04Chip).EepromOriginal as Belverio.MemoryMaps.ALOHA04.LogicalEepromLayout), false);
            this._eeprom_compare.CopyFrom((Belmerex.Lego2mm2.LogicalEepromLayout)(fusionChip.EepromCompare as Belverio.MemoryMaps.ALOHA04.LogicalEepromLayout), false);
        }

        public override SnapShootLayout GetSimulationSnapShoot()
        {
            // The snapshot is built from the current simulation layout. The trace reports its
            // InstanceNumber.
            SnapShootLayout snapShoot = new SnapShootLayoutAloha04(this._eeprom_simul);

            if (((int)Globals.LogFlags & 128) > 0)
            {
                if (Evvonex.Common.Log.IsDebugEnabled) Evvonex.Common.Log.DebugFlow("Get snap shoot layout ({0}) from chip {1}_{2}", snapShoot.InstanceNumber.ToString(), this.SideText, this.InstanceID.ToString());
            }
            return snapShoot;
        }

        public override void CopySimulationLayoutFromSnapShoot(SnapShootLayout SnapShoot)
        {
            if (((int)Globals.LogFlags & 128) > 0)
            {
                if (Evvonex.Common.Log.IsDebugEnabled) Evvonex.Common.Log.DebugFlow("Copy from snap shoot ({0}) to chip layout {1}_{2}", SnapShoot.InstanceNumber.ToString(), this.SideText, this.InstanceID.ToString());
            }
            // The snapshot must be a SnapShootLayoutAloha04; any other type makes the cast null
            // and the call throws. Only the simulation layout is overwritten; _eeprom is left
            // unchanged.
            this._eeprom_simul.CopyFrom((SnapShoot as SnapShootLayoutAloha04).SnapShootLayout, false);
        }

        /// <summary>
        /// This method collects all control vectors from the chip for the given programs or environments.
        /// </summary>
        /// <param name="regionType">Region to collect: one of PROG, ENV, MODE or FIXED</param>
        /// <param name="itemNumber">If negative then collect for all programs, envs or modes, otherwise collect only this number</param>
        /// <returns>If itemNumber is negative one control vector per item of the region. Otherwise 1 control vector</returns>
        public override List<List<int?>> GetControlVectors(eRegionType regionType, int itemNumber)
        {
            List<int?> itemControlVector;
            List<List<int?>> controlVectors = new List<List<int?>>();
            ControlVector cVector = null;
            ProgramModeControlVector programEnvModeControlVector = null;

            // itemCount sets the range for each region. FIXED has one item; PROG and ENV use the
            // physical program count; MODE uses the mode count; any other region gets 0.
            int itemCount = 0;
            switch (regionType)
            {
                case eRegionType.FIXED:
                    {
                        itemCount = 1;
                    }
                    break;
                case eRegionType.PROG:
                    {
                        itemCount = (int)this._eeprom_simul.PhysicalPrograms.Count;
                    }
                    break;
                case eRegionType.MODE:
                    {
                        itemCount = (int)this._eeprom_simul.Modes.Count;
                    }
                    break;
                case eRegionType.ENV:
                    {
                        itemCount = (int)this._eeprom_simul.PhysicalPrograms.Count;
                    }
                    break;
                default:
                    break;
            }

            // If desired item number is not below max item count, return empty list
            if (itemNumber >= itemCount || itemCount == 0)
            {
                // An out-of-range number and an unhandled region both return the empty list. For
                // example, with 4 physical programs, PROG with itemNumber 4 returns no vectors.
                return controlVectors;
            }

            // Set start and end item according to itemNumber
            int startItem, endItem;
            // Any negative itemNumber selects all items. With 4 programs, -1 gives start 0 and end
            // 4, so four lists are returned. itemNumber 2 gives start 2 and end 3, so one list is
            // returned.
            if (itemNumber < 0)
            {
                // Collect for all items
                startItem = 0;
                endItem = itemCount;
            }
            else
            {
                // Collect only for this item number
                startItem = itemNumber;
                endItem = itemNumber + 1;
            }

            // Collect control vector for each fixed, program, mode or environment item
            for (int i = startItem; i < endItem; i++)
            {
                // Init for each item
                cVector = null;
                // Both sources are reset on each pass, so a vector from the previous item is never
                // appended to the current one.
                programEnvModeControlVector = null;

                switch (regionType)
                {
                    case eRegionType.FIXED:
                        cVector = this._eeprom_simul.Fixed.ControlVector;
                        break;
                    case eRegionType.PROG:
                        cVector = this._eeprom_simul.PhysicalPrograms[i].ControlVector;
                        break;
                    case eRegionType.MODE:
                        cVector = this._eeprom_simul.Modes[i].ControlVector;
                        break;
                    case eRegionType.ENV:
                        // ENV reads the program's ProgramModeVector rather than a ControlVector,
                        // so each ENV entry has that vector's length.
                        programEnvModeControlVector = this._eeprom_simul.PhysicalPrograms[i].ProgramModeVector;
                        break;
                    default:
                        break;
                }

                // Init item's control vector
                itemControlVector = new List<int?>();
                // Values are added one by one into a new list per item, so each returned list is a
                // separate List instance from the layout vectors.
                if (cVector != null)
                {
                    for (int idx = 0; idx < cVector.Length; idx++)
                    {
                        itemControlVector.Add(cVector[idx]);
                    }
                }

                if (programEnvModeControlVector != null)
                {
                    for (int idx = 0; idx < programEnvModeControlVector.Length; idx++)
                    {
                        itemControlVector.Add(programEnvModeControlVector[idx]);
                    }
                }

                // Add item control vector to list output
                controlVectors.Add(itemControlVector);
            }
            return controlVectors;
        }

        /// <summary>
        /// Will read persistent data into all region which are necessary for the chip corresponding to the chip mode (fitting, userable or operational)
        /// </summary>
        protected internal override void InitialRead()
        {
            // Base reading runs first; the steps below add the ALOHA04-specific attributes on top.
            base.InitialRead();

            // Read additional attributes necessary for the chip operation
            // First attribute (DATARECORDING_MASTER_ID) must be on position 0 in attribute list!
            Log.DetailedFlow("Initial read from chip " + this.SideText + " " + this.ToString());
            Effect datarecordingMasterIdEffect;
            EffectState datarecordingMasterIdStateOn;
            AttributeList attributesToRead = new AttributeList();
            attributesToRead.Clear();
            AttributeList attributesToCompare = new AttributeList();
            attributesToCompare.Clear();
            // The master id attribute is taken from the simulation layout. The same list is passed
            // as both parameters of ReadEEPROMAttributesList.
            attributesToCompare.Add(_eeprom_simul.Fixed.Software_fixed.WindowData_log_fixed.DATARECORDING_MASTER_ID);
            ReadEEPROMAttributesList(attributesToCompare, attributesToCompare);
            // The raw value now held in the simulation layout's attribute is mirrored into
            // _eeprom, but only when _eeprom's Software_fixed is not null.
            if (this._eeprom.Fixed.Software_fixed != null)
            {
                this._eeprom.Fixed.Software_fixed.WindowData_log_fixed.DATARECORDING_MASTER_ID.RawValue.Scalar = _eeprom_simul.Fixed.Software_fixed.WindowData_log_fixed.DATARECORDING_MASTER_ID.RawValue.Scalar;
            }

            // In some cases the chip serial number might be in Iic->Failure Mode Location Registry (0x89), where the id bits are not emulated 
            // by the id generator. So we have to automatically correct this via simulation
            if (this._deviceInfo.SerialNumber == 0)
            {
                // A serial number of 0 triggers a second read, of the ResidentSerialNumber
                // effect's attributes. Both lists are cleared first because attributesToCompare
                // still holds the master id attribute.
                attributesToRead.Clear();
                attributesToCompare.Clear();
                // RESIDENT_SERIAL_NUMBER
                datarecordingMasterIdEffect = this.IGeneralPurpose.GetIEffect("ResidentSerialNumber") as Effect;
                datarecordingMasterIdStateOn = datarecordingMasterIdEffect.GetEffectState("Resident_Serial_Number");
                // The two AddAttributesInList calls differ only in the last flag: false for the
                // read list, true for the compare list.
                datarecordingMasterIdStateOn.AddAttributesInList(attributesToRead, false, false, false);
                datarecordingMasterIdStateOn.AddAttributesInList(attributesToCompare, false, false, true);
                ReadEEPROMAttributesList(attributesToRead, attributesToCompare);

                // Be sure, that the EEPROM layout is up-to-date
                (this.IGeneralPurpose as GeneralPurpose).GetSimulateDeviceInfo(ref this._deviceInfo);            // To be sure that the EEPROM layout is up to date!
            }
        }

        /// <summary>
        /// This method sets all features of the chip (excl. memory region changes since not present) nessasary when 
        /// switching from suspend into connected states. E.g. set a Program into audibility and resume datarecording.
        /// </summary>
        protected internal override void SetFeaturesForFitting()
        {
            // Runs only on a real device that has a RAM layout. In simulation, or when Ram is
            // null, nothing is changed.
            if (!Simulation && Ram != null)
            {
                Log.DetailedFlow("Set features for fitting (connected state) {0}", this.SideText);
                Effect effect;
                EffectState stateOn;
                AttributeList EEPromAttributesToChange = new AttributeList();
                EEPromAttributesToChange.Clear();

                // second: Switch personailzationtable to standard...
                if (ChipStatus.CurrentPST != ePST_GROUP.NORMAL && ChipStatus.CurrentPST != ePST_GROUP.PHONECLIP_MUSIC && ChipStatus.CurrentPST != ePST_GROUP.PHONECLIP_PHONE && ChipStatus.CurrentPST != ePST_GROUP.PHONECLIP_TV)
                {
                    // This block is reached only when the active PST is neither NORMAL nor one of
                    // the three phone clip groups. There are two attempts; once PST reads NORMAL,
                    // retries is set to numberOfRetries, which ends the loop early.
                    int numberOfRetries = 2;

                    for (int retries = 0; retries < numberOfRetries; retries++)
                    {
                        Log.DetailedFlow("Change to PST normal " + this.SideText + " Retry=" + retries.ToString());

                        // Force to PST normal
                        if (retries == 0)
                        {
                            // Only the first attempt force-writes a fresh layout. That layout has
                            // zero in the PST flags and in row 0 of both the technical and the
                            // factory PST tables.
                            var eeprom = new Belverio.MemoryMaps.ALOHA04.LogicalEepromLayout();
                            eeprom.Fixed.FixedRegions.Mcs_internal.WindowProgctrl_internal.Pst_flags.RawValue.Scalar = 0x0;

                            for (int c = 0; c < eeprom.Fixed.FixedRegions.Pst_fixed.WindowProgCtrl_fixed.Pst_technical.ColumnCount; ++c)
                            {
                                eeprom.Fixed.FixedRegions.Pst_fixed.WindowProgCtrl_fixed.Pst_technical.RawValue[0, c] = (uint)0;
                            }

                            for (int c = 0; c < eeprom.Fixed.FixedRegions.Pst_fixed.WindowProgCtrl_fixed.Pst_factory.ColumnCount; ++c)
                            {
                                eeprom.Fixed.FixedRegions.Pst_fixed.WindowProgCtrl_fixed.Pst_factory.RawValue[0, c] = (uint)0;
                            }

                            // The communication mutex serializes access to the target. It is
                            // released even if the write throws.
                            CommMutex.WaitOne();
                            try
                            {
                                this._target.WriteEEPROMForce(eeprom);
                            }
                            finally
                            {
                                CommMutex.ReleaseMutex();
                            }
                        }
                        // Reset and status read run on every attempt, so the second attempt resets
                        // the chip again without rewriting EEPROM.
                        this.PIFCommands.Reset(true);
                        this.ChipStatus.ReadChipStatus();

                        if (ChipStatus.CurrentPST == ePST_GROUP.NORMAL)
                        {
                            retries = numberOfRetries;
                        }
                    }
                    // Status is read once more after the loop. Any group other than NORMAL,
                    // including a phone clip group, raises PST_TABLE_CHANGE_ERROR.
                    this.ChipStatus.ReadChipStatus();
                    if (ChipStatus.CurrentPST != ePST_GROUP.NORMAL)
                    {
                        string err = string.Format("Couldn't change to PST normal. Active PST=\"{0}\"", ChipStatus.CurrentPST.ToString());
                        // The message carries the PST group found at this final read.
                        throw new MiscChipException(err, eMISC_ERRORS.PST_TABLE_CHANGE_ERROR);
                    }
                }

                // Check for fitting mode
                if (ChipStatus.FittingMode == eFITTING_MODE.EXCLUSIVE)
                {
                    // In EXCLUSIVE fitting mode the chip is reset and its status reread. Any
                    // exception from that read is swallowed and setup continues.
                    Log.DetailedFlow("Fitting mode {0} detected {1}", ChipStatus.FittingMode.ToString(), this.SideText);
                    this.PIFCommands.Reset(true);
                    try
                    {
                        ChipStatus.ReadChipStatus();
                    }
                    catch { }
                }

                // Turn on Audible Indicators EEprom
                effect = this.IGeneralPurpose.GetIEffect("IndicatorsGlobal") as Effect;
                // The nine effect blocks below share one pattern: look up the named state, require
                // it to be off chip, and add its audible attributes for EEPROM to
                // EEPromAttributesToChange. A state that is on chip aborts with
                // RAM_ONLY_CONNECTED_STATE_ERROR, and attributes added by earlier blocks stay in
                // the list. A missing effect name makes the as cast null and the next call throws.
                stateOn = effect.GetEffectState("Global_Beeps_Disabled_Demonstrate_Enabled");
                if (stateOn.IsOffChip())
                {
                    stateOn.AddAudibleAttributesInList(EEPromAttributesToChange, true, eMEMORY_TYPE.EEPROM);
                }
                else
                {
                    string err = string.Format("Effect state \"{0}\" of effect \"{1}\" is not off chip", stateOn.StateName, effect.EffectName);
                    throw new MiscChipException(err, eMISC_ERRORS.RAM_ONLY_CONNECTED_STATE_ERROR);
                }

                // Turn off Binaural GMR
                effect = this.IGeneralPurpose.GetIEffect("BinauralGMR") as Effect;
                stateOn = effect.GetEffectState("BinauralGMR_Disabled");
                if (stateOn.IsOffChip())
                {
                    stateOn.AddAudibleAttributesInList(EEPromAttributesToChange, true, eMEMORY_TYPE.EEPROM);
                }
                else
                {
                    string err = string.Format("Effect state \"{0}\" of effect \"{1}\" is not off chip", stateOn.StateName, effect.EffectName);
                    throw new MiscChipException(err, eMISC_ERRORS.RAM_ONLY_CONNECTED_STATE_ERROR);
                }

                // Turn off Binaural Mute
                effect = this.IGeneralPurpose.GetIEffect("BinauralMute") as Effect;
                stateOn = effect.GetEffectState("BinauralMute_Disabled");
                if (stateOn.IsOffChip())
                {
                    stateOn.AddAudibleAttributesInList(EEPromAttributesToChange, true, eMEMORY_TYPE.EEPROM);
                }
                else
                {
                    string err = string.Format("Effect state \"{0}\" of effect \"{1}\" is not off chip", stateOn.StateName, effect.EffectName);
                    throw new MiscChipException(err, eMISC_ERRORS.RAM_ONLY_CONNECTED_STATE_ERROR);
                }

                // Turn off Binaural Program
                effect = this.IGeneralPurpose.GetIEffect("BinauralProgram") as Effect;
                stateOn = effect.GetEffectState("BinauralProg_Disabled");
                if (stateOn.IsOffChip())
                {
                    stateOn.AddAudibleAttributesInList(EEPromAttributesToChange, true, eMEMORY_TYPE.EEPROM);
                }
                else
                {
                    string err = string.Format("Effect state \"{0}\" of effect \"{1}\" is not off chip", stateOn.StateName, effect.EffectName);
                    throw new MiscChipException(err, eMISC_ERRORS.RAM_ONLY_CONNECTED_STATE_ERROR);
                }

                // Turn off Binaural VC
                effect = this.IGeneralPurpose.GetIEffect("BinauralVC") as Effect;
                stateOn = effect.GetEffectState("BinauralVC_Disabled");
                if (stateOn.IsOffChip())
                {
                    stateOn.AddAudibleAttributesInList(EEPromAttributesToChange, true, eMEMORY_TYPE.EEPROM);
                }
                else
                {
                    string err = string.Format("Effect state \"{0}\" of effect \"{1}\" is not off chip", stateOn.StateName, effect.EffectName);
                    throw new MiscChipException(err, eMISC_ERRORS.RAM_ONLY_CONNECTED_STATE_ERROR);
                }

                // Turn on Local control buttons
                effect = this.IGeneralPurpose.GetIEffect("LocalControlGlobal") as Effect;
                stateOn = effect.GetEffectState("Connected_LocalControl");
                if (stateOn.IsOffChip())
                {
                    stateOn.AddAudibleAttributesInList(EEPromAttributesToChange, true, eMEMORY_TYPE.EEPROM);
                }
                else
                {
                    string err = string.Format("Effect state \"{0}\" of effect \"{1}\" is not off chip", stateOn.StateName, effect.EffectName);
                    throw new MiscChipException(err, eMISC_ERRORS.RAM_ONLY_CONNECTED_STATE_ERROR);
                }

                // Turn off Volume control
                effect = this.IGeneralPurpose.GetIEffect("VCConnectedstate") as Effect;
                stateOn = effect.GetEffectState("Connected_VC");
                if (stateOn.IsOffChip())
                {
                    stateOn.AddAudibleAttributesInList(EEPromAttributesToChange, true, eMEMORY_TYPE.EEPROM);
                }
                else
                {
                    string err = string.Format("Effect state \"{0}\" of effect \"{1}\" is not off chip", stateOn.StateName, effect.EffectName);
                    throw new MiscChipException(err, eMISC_ERRORS.RAM_ONLY_CONNECTED_STATE_ERROR);
                }

                // Turn off GMR
                effect = this.IGeneralPurpose.GetIEffect("GMRConnectedstate") as Effect;
                stateOn = effect.GetEffectState("Connected_GMR");
                if (stateOn.IsOffChip())
                {
                    stateOn.AddAudibleAttributesInList(EEPromAttributesToChange, true, eMEMORY_TYPE.EEPROM);
                }
                else
                {
                    string err = string.Format("Effect state \"{0}\" of effect \"{1}\" is not off chip", stateOn.StateName, effect.EffectName);
                    throw new MiscChipException(err, eMISC_ERRORS.RAM_ONLY_CONNECTED_STATE_ERROR);
                }

                // Resume Datarecording
                effect = this.IDataRecording.GetIEffect("DatarecordingConnectedstate") as Effect;
                // This effect comes from the data recording functionality rather than from general
                // purpose, but passes the same off-chip check.
                stateOn = effect.GetEffectState("Connected_Datarecording");
                if (stateOn.IsOffChip())
                {
                    stateOn.AddAudibleAttributesInList(EEPromAttributesToChange, true, eMEMORY_TYPE.EEPROM);
                }
                else
                {
                    string err = string.Format("Effect state \"{0}\" of effect \"{1}\" is not off chip", stateOn.StateName, effect.EffectName);
                    throw new MiscChipException(err, eMISC_ERRORS.RAM_ONLY_CONNECTED_STATE_ERROR);
                }

                //---------------------------------------------------------------------------------------------------
                // Turn off Top up
                (this.IGeneralPurpose as GeneralPurpose).PersonalizerLock(true);

                // Write to ram
                // Turn off FastOFBM (Analysis bit16 (set) and 17(cleared) is audible parameter fast_OFBM_bands_enable RAW)
                _ram_write.Fixed.Software_dfc_fixed.WindowFast_ofbm_prog.Fast_ofbm_bands_enable.RawValue.Scalar = 0;
                // Turn off howl detection in Chip settings
                _ram_write.Fixed.Style_fixed.WindowTd_dfx.Tone_howl_freq_delta.RawValue.Scalar = 128;          // the value of 0dB corresponds to raw value 128

                // Turn off overload detect mode in Chip settings
                _ram_write.Fixed.Frontend_general.WindowFe_bat_surveillance_configuration.ModeOverload_detect_en.RawValue.Scalar = 0;  //change to 0== diasable

                //--------------------------------------------Aloha04---------------------------------------------
                if (ChipStatus.SessionID == 0)
                {
                    // With session id 0, a value from 0 to 254 is written to HI_Rebooted_flag in
                    // the RAM write layout; Next(255) never returns 255. ApplyChanges then runs
                    // whether or not this branch was taken.
                    Random rnd = new Random();
                    int randomInt = rnd.Next(255);
                    _ram_write.Fixed.Software_fixed.WindowSoftware_flag.HI_Rebooted_flag.RawValue.Scalar = (uint)randomInt;
                }
                //---------------------------------------------Aloha04--------------------------------------------

                ApplyChanges(eAPPLY_CHANGES_STRATEGY.AUDIBLE_ONLY);

            }
        }

        /// <summary>
        /// Smart read from chip EEPROM.
        /// </summary>
        protected internal override bool SmartReadFromEeprom()
        {
            // The stopwatch measures how long CommMutex has been held without a break, not the
            // duration of the whole read.
            Stopwatch stopWatch = new Stopwatch();
            bool retVal = true;

            // In simulation nothing is read and the method returns true.
            if (!this.Simulation)
            {
                // Holds the numbers of regions already read. Several effects can map to one EEPROM
                // region, and each region is read only once.
                List<int> regionsProcessed = new List<int>();
                RegionDescription effectRegion = null;

                try
                {
                    // The mutex is held for the whole read and released in the finally block.
                    this.CommMutex.WaitOne();

                    if (((int)Globals.LogFlags & 16) > 0)
                    {
                        if (Log.IsInfoEnabled) Log.DetailedFlow("Smart read from EEPROM {0}", this.SideText);
                    }

                    // Read content of Registers
                    if (((int)Globals.LogFlags & 16) > 0)
                    {
                        if (Log.IsInfoEnabled) Log.DetailedFlow("Smart read structure {0}", this.SideText);
                    }

                    stopWatch.Start();

                    // The structure read goes to the target unless the emulator is active. It also
                    // goes to the emulator whenever one is present, so a present but inactive
                    // emulator is read alongside the target.
                    if (!ChipEmulatorIsActive)
                    {
                        this._target.ReadStructure(this.Eeprom);
                    }

                    if (this.ChipEmulatorIsPresent)
                    {
                        this._communicationDevice.ChipEmulator.ReadStructure(this, this.Eeprom);
                    }

                    // Read Attributes
                    // The algorithm responsible for selecting attributes to be read.
                    //in aloha04 there is no awake and sleep registars as in aloha02
                    foreach (KeyValuePair<string, RegionDescription> effect in EffectRegionDictionary)
                    {
                        effectRegion = effect.Value;
                        // Only regions not marked on-chip and not yet processed are read. A region
                        // number is recorded only after a successful read, so a region skipped
                        // after a tolerated CRC error is tried again by any later effect that
                        // shares it.
                        if (!effectRegion.IsOnChip && !regionsProcessed.Contains(effectRegion.EepromRegion.L2PRegion.RegionNo))
                        {
                            try
                            {
                                // After more than 45000 ms of holding the mutex, it is released
                                // for 5 ms and taken again, and the stopwatch restarts. This lets
                                // other devices use the communication device during long reads.
                                if (stopWatch.ElapsedMilliseconds > 45000)
                                {
                                    // Release communication device, so that other devices can use it
                                    Log.DebugFlow("Smart read from EEPROM release temporally communication device {0}", this.SideText);
                                    this.CommMutex.ReleaseMutex();
                                    Thread.Sleep(5);
                                    this.CommMutex.WaitOne();
                                    Log.DebugFlow("Smart read from EEPROM get communication device after release {0}", this.SideText);
                                    stopWatch.Stop();
                                    stopWatch.Reset();
                                    stopWatch.Start();
                                }

                                if (((int)Globals.LogFlags & 16) > 0)
                                {
                                    if (Log.IsInfoEnabled) Log.DetailedFlow("Smart read read Eeprom {0} Region:{1}", this.SideText, effectRegion.EepromRegion.L2PRegion.Name);
                                }

                                if (!ChipEmulatorIsActive)
                                {
                                    // Each region is read by passing its attribute collection. The
                                    // same target-or-emulator rule as the structure read applies.
                                    this._target.ReadEEPROM(effectRegion.EepromRegion.Attributes);
                                }

                                if (this.ChipEmulatorIsPresent)
                                {
                                    this._communicationDevice.ChipEmulator.ReadEeprom(this, effectRegion.EepromRegion.Attributes);
                                }

                                regionsProcessed.Add(effectRegion.EepromRegion.L2PRegion.RegionNo);
                            }
                            catch (Lego2Exception ex)
                            {
                                // Any Lego2Exception sets the result to false. Only a CRC error on
                                // one of the five recorded-data effects is logged and skipped;
                                // every other error is rethrown as a CommunicationException.
                                retVal = false;

                                if (effectRegion.EffectName == "RecordedDataLvc" || effectRegion.EffectName == "RecordedDataUsg"
                                    || effectRegion.EffectName == "RecordedDataVol" || effectRegion.EffectName == "RecordedDataDfc"
                                    || effectRegion.EffectName == "RecordedDataEnv")
                                {
                                    if (ex.ErrorType == Belmerex.Lego2mm2.ErrorTypeCode.CrcError)
                                    {
                                        Log.DetailedFlow("{0}: CRC error while reading", effectRegion.EffectName);
                                    }
                                    else
                                    {
                                        throw new CommunicationException("Couldn't smartly read from EEPROM " + this.SideText + ". Reason " + ex.Message, eCOMMUNICATION_ERRORS.ERR_READ_EEPROM, ex);
                                    }
                                }
                                else
                                {
                                    throw new CommunicationException("Couldn't smartly read from EEPROM " + this.SideText + ". Reason " + ex.Message, eCOMMUNICATION_ERRORS.ERR_READ_EEPROM, ex);
                                }
                            }
                        }
                    }
                    //copy whole eeprom layout to simuleation layout
                    this.EepromSimul.CopyFrom(this.Eeprom, true);
                }
                catch (Exception ex)
                {
                    // Any failure, including a CommunicationException thrown by the inner handler,
                    // is wrapped again in a new CommunicationException with ERR_READ_EEPROM.
                    retVal = false;
                    throw new CommunicationException("Couldn't smartly read from EEPROM " + this.SideText + ". Reason " + ex.Message, eCOMMUNICATION_ERRORS.ERR_READ_EEPROM, ex);
                }
                finally
                {
                    // The mutex is released on every path out of the try block.
                    this.CommMutex.ReleaseMutex();
                }
            }
            // Returns true in simulation or after a clean read. It returns false after a tolerated
            // CRC error; in that case the remaining regions were still read and _eeprom was still
            // copied into the simulation layout.
            return retVal;
        }

        internal override Belmerex.Lego2mm2.LogicalEepromLayout GetLayout(eMEMORY_TYPE memoryType)
        {
            // Every call returns a new, empty ALOHA04 EEPROM layout, whatever memoryType is
            // passed.
            return new Belverio.MemoryMaps.ALOHA04.LogicalEepromLayout();
        }

        /// <summary>
        /// Compares _eeprom_simul vs. _eeprom. This method is useful for standard Aloha01 chip update algorithm since there all parameter sets are always
        /// simulated. Hence the current control vectors are activ and not yet written to Eeprom.
        /// </summary>
        /// <returns>Region description of changes: FIXED_CONTROL + PROG_CONTROL_SELECTED (+..+PROG_CONTROL_SELECTED + n*MODE_CONTROL)</returns>
        private eCHANGES_DETECTED ComputeControlChanges()
        {
            // Flags are OR-ed together, so one result can report several kinds of change.
            // NO_CHANGE remains only if every compared vector is equal.
            eCHANGES_DETECTED retVal = eCHANGES_DETECTED.NO_CHANGE;
            // The active program number is treated as 1-based. With active program 2, a difference
            // at program index 1 sets AUDIBLE_PROG_CONTROL; a difference at any other program
            // index sets PROG_CONTROL.
            int currentActiveProgramNumber = this.IAllPrograms.GetActiveProgram();
            foreach (eRegionType reg in Enum.GetValues(typeof(eRegionType)))
            {
                int itemCount = 0;
                // Unlike GetControlVectors, there is no ENV case here. ENV and any other region
                // get itemCount 0 and are not compared.
                switch (reg)
                {
                    case eRegionType.FIXED:
                        {
                            itemCount = 1;
                        }
                        break;
                    case eRegionType.PROG:
                        {
                            itemCount = (int)this._eeprom_simul.PhysicalPrograms.Count;
                        }
                        break;
                    case eRegionType.MODE:
                        {
                            itemCount = (int)this._eeprom_simul.Modes.Count;
                        }
                        break;
                    default:
                        break;
                }

                for (int itemNumber = 0; itemNumber < itemCount; itemNumber++)
                {
                    switch (reg)
                    {
                        case eRegionType.FIXED:
                            {
                                // Change detection relies on ControlVector.Equals between the
                                // simulation layout and the device layout.
                                if (!this._eeprom_simul.Fixed.ControlVector.Equals(this._eeprom.Fixed.ControlVector))
                                {
                                    retVal |= eCHANGES_DETECTED.FIXED_CONTROL;
                                }
                                break;
                            }

                        case eRegionType.PROG:
                            {
                                if (!this._eeprom_simul.PhysicalPrograms[itemNumber].ControlVector.Equals(this._eeprom.PhysicalPrograms[itemNumber].ControlVector))
                                {
                                    if ((currentActiveProgramNumber - 1) == itemNumber)
                                    {
                                        retVal |= eCHANGES_DETECTED.AUDIBLE_PROG_CONTROL;
                                    }
                                    else
                                    {
                                        retVal |= eCHANGES_DETECTED.PROG_CONTROL;
                                    }
                                }
                                break;
                            }

                        case eRegionType.MODE:
                            {
                                if (!this._eeprom_simul.Modes[itemNumber].ControlVector.Equals(this._eeprom.Modes[itemNumber].ControlVector))
                                {
                                    retVal |= eCHANGES_DETECTED.MODE_CONTROL;
                                }
                                break;
                            }

                        default:
                            break;
                    }
                }
            }
            return retVal;
        }
    }
}
