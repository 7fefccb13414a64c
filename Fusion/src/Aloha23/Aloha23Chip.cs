/*
 * Models one ALOHA23 hearing-instrument chip on top of the generic FusionChip. It keeps several
 * RAM and EEPROM images of the ALOHA23 memory map, hands them to the base class through overridden
 * properties, and wires in the ALOHA23-specific helpers (effects, status, change handling,
 * settings, environment modes) when it is built. In connected sessions it drives the device. It
 * reads the serial number and data-recording ID on first read, pushes the chip into fitting-ready
 * state, and reads off-chip EEPROM regions while holding CommMutex. Bidirectional lookups
 * translate raw PST numbers from the memory map into ePST_GROUP values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Belmerex.Lego2mm2;
using Belverio.MemoryMaps.ALOHA23;
using Fusion.Effects;
using Evvonex.Common;
using System.Diagnostics;
using LogicalRamLayout = Belverio.MemoryMaps.ALOHA23.LogicalRamLayout;
using LogicalEepromLayout = Belverio.MemoryMaps.ALOHA23.LogicalEepromLayout;

namespace Fusion.Aloha23
{

    // HEARING INSTRUMENT
    // ##################


    #region Aloha23Chip

    /// <summary>
    /// This class implements the generic members of the chip instances related to the ALOHA23 memory layout.
    /// </summary>
    public class Aloha23Chip : FusionChip
    {
        #region [- HI internals -]

        /// <summary>
        /// RAM image that RAM reads land in; the flextrial check in SetFeaturesForFitting reads
        /// Dummy3 into this layout and then decodes it from here.
        /// </summary>
        protected LogicalRamLayout _ram;
        /// <summary>
        /// Staging RAM image: SetFeaturesForFitting sets scalar values here and then calls
        /// ApplyChanges to send them to the device.
        /// </summary>
        protected LogicalRamLayout _ram_write;

        /// <summary>
        /// EEPROM image as read from the device; SmartReadFromEeprom fills it region by region, and
        /// ComputeControlChanges uses it as the baseline that the simulateable layout is diffed
        /// against.
        /// </summary>
        protected LogicalEepromLayout _eeprom;
        /// <summary>
        /// Simulateable EEPROM image that edits, snapshots and control-vector queries work on;
        /// after a smart read it is overwritten from _eeprom.
        /// </summary>
        protected LogicalEepromLayout _eeprom_simul;
        /// <summary>
        /// Extra EEPROM image that CopyFrom takes over from the source chip's EepromCompare.
        /// </summary>
        protected LogicalEepromLayout _eeprom_compare;
        /// <summary>
        /// Extra EEPROM image that CopyFrom takes over from the source chip's EepromOriginal.
        /// </summary>
        protected LogicalEepromLayout _eeprom_original;

        /// <summary>
        /// Raw PST number to PST group, shared by all instances. Keys are not contiguous: 2, 4, 8,
        /// 13 and 15 are absent, so those raw values count as unknown. Each group appears once, so
        /// the reverse lookup by value is unambiguous.
        /// </summary>
        private static readonly Dictionary<int, ePST_GROUP> pstNumberMap =
          new Dictionary<int, ePST_GROUP>()
          {
            {0,ePST_GROUP.NORMAL},
            {1,ePST_GROUP.FACTORY},
            {3,ePST_GROUP.ANALOG_SHOE},
            {5,ePST_GROUP.PHONECLIP_TELECOIL},
            {6,ePST_GROUP.PHONECLIP_MUSIC_BLUETOOTH},
            {7,ePST_GROUP.PHONECLIP_MUSIC},
            {9,ePST_GROUP.PHONECLIP_CONNECTLINE},
            {10,ePST_GROUP.PHONECLIP_TV},
            {11,ePST_GROUP.PHONECLIP_FM},
            {12,ePST_GROUP.PHONECLIP_PHONE},
            {14,ePST_GROUP.AUTOPHONE_LOCAL},
            {16,ePST_GROUP.TECHNICAL},
            {17,ePST_GROUP.AUTOPHONE_REMOTE}
          };

        #endregion [- HI internals -]

        #region [- internal properties -]

        /// <summary>
        /// These overrides expose the ALOHA23-typed layouts under the base Lego2mm2 layout types,
        /// so base-class code works on them generically; CopyFrom casts them back with 'as' to the
        /// ALOHA23 types.
        /// </summary>
        internal override Belmerex.Lego2mm2.LogicalRamLayout Ram { get { return _ram; } }

        internal override Belmerex.Lego2mm2.LogicalRamLayout RamWrite { get { return _ram_write; } }

        internal override Belmerex.Lego2mm2.LogicalEepromLayout Eeprom { get { return _eeprom; } }

        internal override Belmerex.Lego2mm2.LogicalEepromLayout EepromSimul { get { return _eeprom_simul; } }

        internal override Belmerex.Lego2mm2.LogicalEepromLayout EepromCompare { get { return _eeprom_compare; } }

        internal override Belmerex.Lego2mm2.LogicalEepromLayout EepromOriginal { get { return _eeprom_original; } }

        #endregion [- internal properties -]


        /// <summary>
        /// The base constructor runs first; then this body fills in the ALOHA23 helpers and memory
        /// images, and only after that calls initialize().
        /// </summary>
        public Aloha23Chip(HIIdentification indentification, ICollection<int> programNumberList)
            : base(indentification, programNumberList)
        {
            // Marks the memory-map target as ALOHA23 before the helpers below are created with a
            // reference to this chip.
            _mmTargetID = eMM_TARGET_ID.ALOHA23;
            _PIFCommnads = new PIFCommandsAloha23(this);

            GeneralPurpose generalPurposeEffect = new GeneralPurposeAloha23(this);
            _chipFunctionalityList.Add(generalPurposeEffect.FunctionID, (ChipFunctionality)generalPurposeEffect);

            // Each functionality is registered under its own eCHIP_FUNCTIONALITY key in the
            // dictionary; adding a second entry under an existing key would throw, so each key can
            // be added only once.
            _chipFunctionalityList.Add(eCHIP_FUNCTIONALITY.ALL_PROGRAMS, (ChipFunctionality)(new AllProgramsAloha23(this, programNumberList)));
            _chipFunctionalityList.Add(eCHIP_FUNCTIONALITY.ACCOUSTICS, (ChipFunctionality)(new Accoustics(this)));
            _chipFunctionalityList.Add(eCHIP_FUNCTIONALITY.DATA_RECORDING, (ChipFunctionality)(new DataRecordingAloha23(this)));

            _effectMappingToFusion = new EffectMappingToAloha23(this);
            _chipStatus = new ChipStatusAloha23(this);
            _changeHandler = new ChangeHandlerAloha23(this);
            _chipSettings = new ChipSettingsAloha23(this);

            // Six fresh layouts are created: RAM read and write images, plus four EEPROM images.
            // They must exist before the program count below is read from _eeprom_simul.
            _ram = new LogicalRamLayout();
            _ram_write = new LogicalRamLayout();

            _eeprom = new LogicalEepromLayout();
            _eeprom_simul = new LogicalEepromLayout();
            _eeprom_original = new LogicalEepromLayout();
            _eeprom_compare = new LogicalEepromLayout();

            // The number of physical programs comes from the memory-map layout itself, not from
            // programNumberList.
            int numberOfPrograms = _eeprom_simul.PhysicalPrograms.Count;


            // Environment modes are sized per physical program and per value of eENVIRONMENT_TYPE.
            // GetLength(0) on the array from Enum.GetValues gives the count of enum members.
            _environmentModes = new EnvironmentModesAloha23(this, numberOfPrograms, Enum.GetValues(typeof(eENVIRONMENT_TYPE)).GetLength(0), 40);
            // initialize() runs last, when every field of this subclass is already set.
            initialize();
            // Constructor and clone messages are written only when the
            // CONSTRUCTOR_DESTRUCTOR_MESSAGES bit is set in Globals.LogFlags and debug logging is
            // on.
            if ((Globals.LogFlags & eLOG_FLAGS.CONSTRUCTOR_DESTRUCTOR_MESSAGES) > 0 && Log.IsDebugEnabled)
                Log.DebugFlow("New chip instantiation done " + SideText + " (id=" + _instnaceID + ")");
        }

        ~Aloha23Chip()
        {
        }

        internal override void initialize()
        {
            // Only defers to the base initialization; nothing ALOHA23-specific is added here.
            base.initialize();
        }

        #region [- public methods -]

        /// <summary>
        /// Clone chip.
        /// </summary>
        /// <returns>The cloned chip.</returns>
        public override object Clone()
        {
            if ((Globals.LogFlags & eLOG_FLAGS.CONSTRUCTOR_DESTRUCTOR_MESSAGES) > 0 && Log.IsDebugEnabled)
                Log.DebugFlow("Clone chip " + SideText + "_" + InstanceID);
            // The clone is built with the same identification and the programs that carry effects.
            // The constructor therefore gives it fresh helpers and empty layouts, which CopyFrom
            // then fills from this chip.
            Aloha23Chip clonedChip = new Aloha23Chip(
                HIIdentification,((AllPrograms)IAllPrograms).ProgramsWithEffects
            );
            clonedChip.CopyFrom(this);
            return clonedChip;
        }

        /// <summary>
        /// Copies state from another chip, which must be an Aloha23Chip because its EepromOriginal
        /// is reached through a cast to that type.
        /// </summary>
        internal override void CopyFrom(FusionChip fusionChip)
        {
            base.CopyFrom(fusionChip);
            // The base copy goes first, then the RAM image. The source for _eeprom depends on
            // whether this chip has a communication device. Without one, the source's simulated
            // EEPROM becomes this chip's device image, so a simulated clone starts from the edited
            // values.
            _ram.CopyFrom((fusionChip.Ram as LogicalRamLayout), false);
            // Device communication target
            if (_communicationDevice == null)
            {
                // simulation device
                _eeprom.CopyFrom((fusionChip.EepromSimul as LogicalEepromLayout), false);
            }
            else
            {
                // With a communication device, the source's last device-read image is copied,
                // keeping the device baseline intact.
                _eeprom.CopyFrom((fusionChip.Eeprom as LogicalEepromLayout), false);
            }
            _eeprom_simul.CopyFrom((fusionChip.EepromSimul as LogicalEepromLayout), false);
            // All four EEPROM images are copied regardless of device presence, so the clone
            // carries the same simulated, original and compare states.
            _eeprom_original.CopyFrom(((fusionChip as Aloha23Chip).EepromOriginal as LogicalEepromLayout), false);
            _eeprom_compare.CopyFrom((fusionChip.EepromCompare as LogicalEepromLayout), false);

        }

        /// <summary>
        /// Gets a snapshootlayout for the chip's simulateable EepromSimul.
        /// </summary>
        /// <returns></returns>
        public override SnapShootLayout GetSimulationSnapShoot()
        {
            // The snapshot is built from the simulateable EEPROM only; RAM and the device image
            // are not part of it.
            SnapShootLayout ssl = new SnapShootLayoutAloha23(_eeprom_simul);
            if ((Globals.LogFlags & eLOG_FLAGS.CONSTRUCTOR_DESTRUCTOR_MESSAGES) > 0 && Log.IsDebugEnabled)
                Log.DebugFlow("Get snap shoot layout (" + ssl.InstanceNumber + ") from chip " + SideText + "_" + this.InstanceID);
            return ssl;
        }

        /// <summary>
        /// Copies a simulation snap shoot to the chip's simulateable EepromSimul layout
        /// </summary>
        /// <param name="SnapShoot">
        /// A reference to a SnapShootLayout of same generation (e.g. Aloha01 is only compatible with Aloha01).
        /// </param>
        public override void CopySimulationLayoutFromSnapShoot(SnapShootLayout SnapShoot)
        {
            if ((Globals.LogFlags & eLOG_FLAGS.CONSTRUCTOR_DESTRUCTOR_MESSAGES) > 0 && Log.IsDebugEnabled)
                Log.DebugFlow("Copy from snap shoot (" + SnapShoot.InstanceNumber + ") to chip layout " + SideText + "_" + this.InstanceID);
            // The snapshot must be a SnapShootLayoutAloha23, since its layout is reached through
            // that cast; its layout is copied into _eeprom_simul.
            _eeprom_simul.CopyFrom((SnapShoot as SnapShootLayoutAloha23).SnapShootLayout, false);
        }

        /// <summary>
        /// itemNumber below zero returns every vector of the region, an in-range value returns only
        /// that one, and a value at or above the count (or a region with none) returns an empty list.
        /// </summary>
        public override List<List<int?>> GetControlVectors(eRegionType regionType, int itemNumber)
        {
            List<int?> controlVector;
            List<List<int?>> controlVectors = new List<List<int?>>();
            ControlVector cv = null;
            ProgramModeControlVector pm = null;

            // The count of vectors depends on the region. FIXED has one. PROG and ENV have one per
            // physical program, and MODE one per mode. Any other region leaves the count at 0,
            // which returns an empty list.
            int numberOfControls = 0;
            switch (regionType)
            {
                case eRegionType.FIXED:
                    numberOfControls = 1;
                    break;
                case eRegionType.PROG:
                    numberOfControls = _eeprom_simul.PhysicalPrograms.Count;
                    break;
                case eRegionType.MODE:
                    numberOfControls = _eeprom_simul.Modes.Count;
                    break;
                case eRegionType.ENV:
                    numberOfControls = _eeprom_simul.PhysicalPrograms.Count;
                    break;
                default:
                    break;
            }

            // Example with 4 programs and PROG: itemNumber -1 loops 0..3, itemNumber 2 sets the
            // bound to 3 and loops only index 2, and itemNumber 4 returns empty at once.
            if (itemNumber >= numberOfControls || numberOfControls == 0)
                return controlVectors;
            else if (itemNumber < 0)
                itemNumber = 0; // get all
            else
                numberOfControls = itemNumber + 1; // get one control vector

            // On each pass, only one of cv and pm is set, depending on the region, so each inner
            // list holds either a control vector or a program-mode vector.
            for (int number = itemNumber; number < numberOfControls; number++)
            {
                cv = null;
                pm = null;
                switch (regionType)
                {
                    case eRegionType.FIXED:
                        cv = _eeprom_simul.Fixed.ControlVector;
                        break;
                    case eRegionType.PROG:
                        cv = _eeprom_simul.PhysicalPrograms[number].ControlVector;
                        break;
                    case eRegionType.MODE:
                        cv = _eeprom_simul.Modes[number].ControlVector;
                        break;
                    case eRegionType.ENV:
                        // ENV does not read a ControlVector; it reads the program's
                        // ProgramModeVector, so ENV entries have that vector's length.
                        pm = _eeprom_simul.PhysicalPrograms[number].ProgramModeVector;
                        break;
                    default:
                        break;
                }
                // A new list is made per item, so an unmatched region still adds an empty inner
                // list rather than skipping the slot.
                controlVector = new List<int?>();
                if (cv != null)
                {
                    for (int cvnumber = 0; cvnumber < cv.Length; cvnumber++)
                    {
                        controlVector.Add(cv[cvnumber]);
                    }
                }
                if (pm != null)
                {
                    for (int cvnumber = 0; cvnumber < pm.Length; cvnumber++)
                    {
                        controlVector.Add(pm[cvnumber]);
                    }
                }
                controlVectors.Add(controlVector);
            }
            return controlVectors;
        }

        public ePST_GROUP RemapMemoryMapSpecificPSTNumber(int rawPstNumber)
        {
            // NORMAL is the fallback. An unknown raw number makes the dictionary indexer throw
            // KeyNotFoundException, which is caught and logged, so the caller gets NORMAL and no
            // exception.
            ePST_GROUP result = ePST_GROUP.NORMAL;
            try
            {
                result = pstNumberMap[rawPstNumber];
            }
            catch
            {
                Log.Error("unknown raw PST number " + rawPstNumber);
            }
            return result;
        }

        public int RemapMemoryMapSpecificPSTNumber(ePST_GROUP enumPstNumber)
        {
            int pstNumber = 0;
            try
            {
                // Reverse lookup by a linear scan of the 13 entries. If the group is not in the
                // map, FirstOrDefault returns a default pair whose Key is 0, the raw number mapped
                // to NORMAL, and no exception is raised.
                pstNumber = pstNumberMap.FirstOrDefault(x => x.Value == enumPstNumber).Key;
            }
            catch
            {
                Log.Error("unknown raw PST number " + enumPstNumber);
            }
            return pstNumber;
        }

        public bool MemMapContainsPSTNumber(ePST_GROUP pstNumber)
        {
            // Checks the group side of the map; use it before the reverse remap to tell a real 0
            // from the not-found default.
            return pstNumberMap.ContainsValue(pstNumber);
        }

        public bool MemMapContainsPSTNumber(int rawPstNumber)
        {
            // Checks the raw-number side, so callers can test a value before remapping instead of
            // relying on the NORMAL fallback.
            return pstNumberMap.ContainsKey(rawPstNumber);
        }

        #endregion [- public methods -]

        #region [- internal methods -]

        protected internal override void InitialRead()
        {
            // Base reading runs before the ALOHA23-specific reads below.
            base.InitialRead();

            Log.DetailedFlow("Initial read from chip " + SideText + " " + this.ToString());

            AttributeList attributeList = new AttributeList();
            attributeList.Clear();
            // read data recording master ID in order to test data recording data in EEPROM connected states
            AttributeList readAttributeList = new AttributeList();
            readAttributeList.Clear();
            // The master ID attribute is taken from _eeprom_simul, so the read value lands in the
            // simulateable image. The same list is passed as both arguments.
            readAttributeList.Add(_eeprom_simul.Fixed.Software_fixed.WindowData_log_fixed.DATARECORDING_MASTER_ID);
            ReadEEPROMAttributesList(readAttributeList, readAttributeList);
            if (_eeprom.Fixed.Software_fixed != null)
            {
                // The value is then mirrored into the device image, so it matches the simulated
                // layout; this is skipped when the device image has no Software_fixed block.
                _eeprom.Fixed.Software_fixed.WindowData_log_fixed.DATARECORDING_MASTER_ID.RawValue.Scalar = _eeprom_simul.Fixed.Software_fixed.WindowData_log_fixed.DATARECORDING_MASTER_ID.RawValue.Scalar;
            }

            // get serial number
            if (_deviceInfo.SerialNumber == 0u)
            {
                attributeList.Clear();
                readAttributeList.Clear();
                Effect toggleLed = (IGeneralPurpose.GetIEffect("ResidentSerialNumber") as Effect);
                EffectState offState = toggleLed.GetEffectState("Resident_Serial_Number");
                // The same effect state's attributes go into two lists that differ only in the
                // last flag; the two lists are then passed as the two arguments of the EEPROM
                // read.
                offState.AddAttributesInList(attributeList, false, false, false);
                offState.AddAttributesInList(readAttributeList, false, false, true);
                ReadEEPROMAttributesList(attributeList,readAttributeList);
                // let get the details.
                (IGeneralPurpose as GeneralPurpose).GetSimulateDeviceInfo(ref _deviceInfo);
            }
        }

        protected internal override void SetFeaturesForFitting()
        {
            // Does nothing in simulation or when no RAM image is set; everything below talks to
            // the device.
            if (!Simulation && (Ram != null))
            {
                Log.DetailedFlow("Set features for fitting (connected state) " + SideText);
                Effect thisEffect = null;
                EffectState disableState = null;
                AttributeList attributeList = new AttributeList();
                attributeList.Clear();
                // PST switching is no longer neccessary after changing the communication interface from C2 to C4/C5.
                if (!((ChipStatus.CurrentPST == ePST_GROUP.NORMAL)
                    || (ChipStatus.CurrentPST == ePST_GROUP.PHONECLIP_MUSIC)
                    || (ChipStatus.CurrentPST == ePST_GROUP.PHONECLIP_PHONE)
                    || (ChipStatus.CurrentPST == ePST_GROUP.PHONECLIP_TV)
                    || (ChipStatus.CurrentPST == ePST_GROUP.PHONECLIP_TELECOIL)
                    || (ChipStatus.CurrentPST == ePST_GROUP.PHONECLIP_MUSIC_BLUETOOTH)
                    || (ChipStatus.CurrentPST == ePST_GROUP.PHONECLIP_CONNECTLINE)
                    || (ChipStatus.CurrentPST == ePST_GROUP.PHONECLIP_FM)))
                {
                    // Up to two attempts. Setting bt to 2 ends the loop once the status read
                    // reports NORMAL.
                    for (int bt = 0; bt < 2; bt++) // try to switch to PST normal two times
                    {
                        Log.DetailedFlow("Change to PST normal " + SideText + " Retry=" + bt);
                        if (bt == 0) // do it only in the first attempt
                        {
                            // A fresh layout holds the zeroed PST flags and the first row of the
                            // technical and factory PST tables. Only these attributes are changed,
                            // and the layout is force-written on the first attempt only; the
                            // second attempt just resets and rereads.
                            LogicalEepromLayout tempEepromLayout = new LogicalEepromLayout();
                            // delete the Pst data structure with zeros
                            tempEepromLayout.Fixed.FixedRegions.Pst_fixed.WindowProgCtrl_fixed.Pst_flags.RawValue.Scalar = 0;
                            for (int x = 0; x < tempEepromLayout.Fixed.FixedRegions.Pst_fixed.WindowProgCtrl_fixed.Pst_technical.ColumnCount; x++)
                                tempEepromLayout.Fixed.FixedRegions.Pst_fixed.WindowProgCtrl_fixed.Pst_technical.RawValue[0, x] = 0;
                            for (int x = 0; x < tempEepromLayout.Fixed.FixedRegions.Pst_fixed.WindowProgCtrl_fixed.Pst_factory.ColumnCount; x++)
                                tempEepromLayout.Fixed.FixedRegions.Pst_fixed.WindowProgCtrl_fixed.Pst_factory.RawValue[0, x] = 0;
                            // have to use CommMutex because this method is called from ApplyChanges.
                            CommMutex.WaitOne();
                            try
                            {
                                // The forced write runs under CommMutex, and the finally block
                                // releases the mutex even if the write throws.
                                _target.WriteEEPROMForce(tempEepromLayout);
                            }
                            finally
                            {
                                CommMutex.ReleaseMutex();
                            }
                        }
                        // A reset is needed so the device takes the changed PST data before its
                        // status is read again.
                        PIFCommands.Reset(true);   // reset the HI
                        ChipStatus.ReadChipStatus(); // read the correct PST from HI
                        if (ChipStatus.CurrentPST == ePST_GROUP.NORMAL)
                            bt = 2; // break the loop
                    }
                    // The status is read once more after the loop. If the PST is still not NORMAL,
                    // a PST_TABLE_CHANGE_ERROR is thrown and nothing below runs.
                    ChipStatus.ReadChipStatus(); // read the correct PST from HI
                    if (ChipStatus.CurrentPST != ePST_GROUP.NORMAL)
                    {
                        string errMsg = string.Format(@"Couldn't change to PST normal. Active PST=""{0}""", ChipStatus.CurrentPST.ToString());
                        throw new MiscChipException(errMsg, eMISC_ERRORS.PST_TABLE_CHANGE_ERROR);
                    }
                }
                // if exclusive fitting mode reset the HI.
                if (ChipStatus.FittingMode == eFITTING_MODE.EXCLUSIVE)
                {
                    Log.DetailedFlow("Fitting mode " + ChipStatus.FittingMode + " detected " + SideText);
                    // In exclusive fitting mode the device is reset regardless of PST.
                    PIFCommands.Reset(true); // reset the HI
                    try
                    {
                        // Any failure of this status read is swallowed, so the reset path never
                        // ends fitting setup by itself.
                        ChipStatus.ReadChipStatus(); // read the correct PST from HI               
                    }
                    catch
                    {
                        // catch an exception in case there will be no HI reading after the reset
                    }
                }
                #region [- are there an Beeps_Disabled_Demonstrate_Enabled Effect in memory? -]
                // Each of the following connected-state effect states must be off chip. When it
                // is, its audible EEPROM attributes are added to attributeList. When it is not, a
                // RAM_ONLY_CONNECTED_STATE_ERROR is thrown. The checks run in sequence, so the
                // first state that fails stops setup before any RAM value is staged.
                thisEffect = IGeneralPurpose.GetIEffect("IndicatorsGlobal") as Effect;
                disableState = thisEffect.GetEffectState("Global_Beeps_Disabled_Demonstrate_Enabled");
                if (disableState.IsOffChip())
                {
                    disableState.AddAudibleAttributesInList(attributeList, true, eMEMORY_TYPE.EEPROM);
                }
                else
                {
                    string err = string.Format("Effect state \"{0}\" of effect \"{1}\" is not off chip", disableState.StateName, thisEffect.EffectName);
                    throw new MiscChipException(err, eMISC_ERRORS.RAM_ONLY_CONNECTED_STATE_ERROR);
                }
                #endregion [- is there an Beeps_Disabled_Demonstrate_Enabled Effect in memory? -]
                #region [- are there an Enabled Effect in memory? -]
                thisEffect = IGeneralPurpose.GetIEffect("LEDConnectedstate") as Effect;
                disableState = thisEffect.GetEffectState("Connected_LED");
                if (disableState.IsOffChip())
                {
                    disableState.AddAudibleAttributesInList(attributeList, true, eMEMORY_TYPE.EEPROM);
                }
                else
                {
                    string err = string.Format("Effect state \"{0}\" of effect \"{1}\" is not off chip", disableState.StateName, thisEffect.EffectName);
                    throw new MiscChipException(err, eMISC_ERRORS.RAM_ONLY_CONNECTED_STATE_ERROR);
                }
                #endregion [- is there an Beeps_Disabled_Demonstrate_Enabled Effect in memory? -]

                #region [- are there an Disabled Effect in memory? -]
                thisEffect = IGeneralPurpose.GetIEffect("BinauralGMR") as Effect;
                disableState = thisEffect.GetEffectState("BinauralGMR_Disabled");
                if (disableState.IsOffChip())
                {
                    disableState.AddAudibleAttributesInList(attributeList, true, eMEMORY_TYPE.EEPROM);
                }
                else
                {
                    string err = string.Format("Effect state \"{0}\" of effect \"{1}\" is not off chip", disableState.StateName, thisEffect.EffectName);
                    throw new MiscChipException(err, eMISC_ERRORS.RAM_ONLY_CONNECTED_STATE_ERROR);
                }
                #endregion [- is there an Beeps_Disabled_Demonstrate_Enabled Effect in memory? -]

                #region [- are there an Disabled Effect in memory? -]
                thisEffect = IGeneralPurpose.GetIEffect("BinauralMute") as Effect;
                disableState = thisEffect.GetEffectState("BinauralMute_Disabled");
                if (disableState.IsOffChip())
                {
                    disableState.AddAudibleAttributesInList(attributeList, true, eMEMORY_TYPE.EEPROM);
                }
                else
                {
                    string err = string.Format("Effect state \"{0}\" of effect \"{1}\" is not off chip", disableState.StateName, thisEffect.EffectName);
                    throw new MiscChipException(err, eMISC_ERRORS.RAM_ONLY_CONNECTED_STATE_ERROR);
                }
                #endregion [- is there an Disabled Effect in memory? -]

                #region [- are there an Disabled Effect in memory? -]
                thisEffect = IGeneralPurpose.GetIEffect("BinauralProgram") as Effect;
                disableState = thisEffect.GetEffectState("BinauralProg_Disabled");
                if (disableState.IsOffChip())
                {
                    disableState.AddAudibleAttributesInList(attributeList, true, eMEMORY_TYPE.EEPROM);
                }
                else
                {
                    string err = string.Format("Effect state \"{0}\" of effect \"{1}\" is not off chip", disableState.StateName, thisEffect.EffectName);
                    throw new MiscChipException(err, eMISC_ERRORS.RAM_ONLY_CONNECTED_STATE_ERROR);
                }
                #endregion [- is there an Disabled Effect in memory? -]

                #region [- are there an Disabled Effect in memory? -]
                thisEffect = IGeneralPurpose.GetIEffect("BinauralVC") as Effect;
                disableState = thisEffect.GetEffectState("BinauralVC_Disabled");
                if (disableState.IsOffChip())
                {
                    disableState.AddAudibleAttributesInList(attributeList, true, eMEMORY_TYPE.EEPROM);
                }
                else
                {
                    string err = string.Format("Effect state \"{0}\" of effect \"{1}\" is not off chip", disableState.StateName, thisEffect.EffectName);
                    throw new MiscChipException(err, eMISC_ERRORS.RAM_ONLY_CONNECTED_STATE_ERROR);
                }
                #endregion [- is there an Disabled Effect in memory? -]

                #region [- are there an Connected_LocalControl Effect in memory? -]
                thisEffect = IGeneralPurpose.GetIEffect("LocalControlGlobal") as Effect;
                disableState = thisEffect.GetEffectState("Connected_LocalControl");
                if (disableState.IsOffChip())
                {
                    disableState.AddAudibleAttributesInList(attributeList, true, eMEMORY_TYPE.EEPROM);
                }
                else
                {
                    string err = string.Format("Effect state \"{0}\" of effect \"{1}\" is not off chip", disableState.StateName, thisEffect.EffectName);
                    throw new MiscChipException(err, eMISC_ERRORS.RAM_ONLY_CONNECTED_STATE_ERROR);
                }
                #endregion [- are there an Connected_LocalControl Effect in memory? -]

                #region [- are there an Connected_VC Effect in memory? -]
                thisEffect = IGeneralPurpose.GetIEffect("VCConnectedstate") as Effect;
                disableState = thisEffect.GetEffectState("Connected_VC");
                if (disableState.IsOffChip())
                {
                    disableState.AddAudibleAttributesInList(attributeList, true, eMEMORY_TYPE.EEPROM);
                }
                else
                {
                    string err = string.Format("Effect state \"{0}\" of effect \"{1}\" is not off chip", disableState.StateName, thisEffect.EffectName);
                    throw new MiscChipException(err, eMISC_ERRORS.RAM_ONLY_CONNECTED_STATE_ERROR);
                }
                #endregion [- are there an Connected_VC Effect in memory? -]

                #region [- are there an Connected_GMR Effect in memory? -]
                thisEffect = IGeneralPurpose.GetIEffect("GMRConnectedstate") as Effect;
                disableState = thisEffect.GetEffectState("Connected_GMR");
                if (disableState.IsOffChip())
                {
                    disableState.AddAudibleAttributesInList(attributeList, true, eMEMORY_TYPE.EEPROM);
                }
                else
                {
                    string err = string.Format("Effect state \"{0}\" of effect \"{1}\" is not off chip", disableState.StateName, thisEffect.EffectName);
                    throw new MiscChipException(err, eMISC_ERRORS.RAM_ONLY_CONNECTED_STATE_ERROR);
                }
                #endregion [- are there an Connected_GMR Effect in memory? -]

                #region [- are there an Connected_Datarecording Effect in memory? -]
                // This state comes from the data-recording functionality, not from general
                // purpose, but follows the same off-chip rule.
                thisEffect = IDataRecording.GetIEffect("DatarecordingConnectedstate") as Effect;
                disableState = thisEffect.GetEffectState("Connected_Datarecording");
                if (disableState.IsOffChip())
                {
                    disableState.AddAudibleAttributesInList(attributeList, true, eMEMORY_TYPE.EEPROM);
                }
                else
                {
                    string err = string.Format("Effect state \"{0}\" of effect \"{1}\" is not off chip", disableState.StateName, thisEffect.EffectName);
                    throw new MiscChipException(err, eMISC_ERRORS.RAM_ONLY_CONNECTED_STATE_ERROR);
                }
                #endregion [- are there an Connected_Datarecording Effect in memory? -]


                // lock the personalizer
                (IGeneralPurpose as GeneralPurpose).PersonalizerLock(true);

                // disable OFBM
                _ram_write.Fixed.Software_dfc_fixed.WindowFast_ofbm_prog.Fast_ofbm_bands_enable.RawValue.Scalar = 0x0;

                // reset the CS_PHASE_DELTA_COMMON register to native value (deactivate F0 offset phases.
                _ram_write.Fixed.Style_fixed.WindowTd_dfx.Tone_howl_freq_delta.RawValue.Scalar = 0x80;

                // deactivate OVERLOAD_DETECT_EN
                _ram_write.Fixed.Frontend_general.WindowFe_bat_surveillance_configuration.ModeOverload_detect_en.RawValue.Scalar = 0x0;

                // Set Connect to FS flag at the first connection after powering on.
                if (ChipStatus.SessionID == 0) // session ID is only 0 at the first connection
                {
                    Random random = new Random();
                    int randomValue = random.Next(255);
                    _ram_write.Fixed.Software_fixed.WindowSoftware_flag.HI_Rebooted_flag.RawValue.Scalar = (uint)randomValue;
                }

                // deactivate Glucosens Feature
                _ram_write.Fixed.Software_fixed.WindowDummy_fixed.Dummy4.RawValue.Scalar = 0x0;

                // deactivate Humidisense Feature
                _ram_write.Fixed.Software_fixed.WindowDummy_fixed.Dummy5.RawValue.Scalar = 0x0;

                // Sends the staged RAM values with the AUDIBLE_ONLY strategy. This must come after
                // all _ram_write assignments above, or some would not be sent.
                ApplyChanges(eAPPLY_CHANGES_STRATEGY.AUDIBLE_ONLY);

                // Check the flextrial state
                bool flextrialChecked = false;
                // Flextrial polling: each pass reads Dummy3 from the device RAM and casts it to
                // FlextrialState. Any value other than ExpiredHI ends the loop at once.
                int n = 0;
                while (!flextrialChecked)
                {
                    AttributeList attributes = new AttributeList();
                    attributes.Add(_ram.Fixed.Software_fixed.WindowDummy_fixed.Dummy3);
                    ReadRAMAttributes(attributes);
                    // The cast does not check range, so a raw value above 2 yields an unnamed enum
                    // value. That value is not ExpiredHI, so it also ends the loop.
                    FlextrialState state = (FlextrialState)_ram.Fixed.Software_fixed.WindowDummy_fixed.Dummy3.RawValue.Scalar;
                    if (state == FlextrialState.ExpiredHI)
                    {
                        Thread.Sleep(5);
                        n++;
                        // ExpiredHI waits 5 ms and retries. On the third ExpiredHI read n becomes
                        // 3, so the error is logged and polling stops without throwing. The device
                        // is read at most three times.
                        if (n > 2)
                        {
                            Evvonex.Common.Log.Error("Flextrial could not be set to connected" + state);
                            flextrialChecked = true;
                        }
                    }
                    else
                    {
                        flextrialChecked = true;
                    }
                }
            }
        }

        /// <summary>
        /// Reads every off-chip effect region from the device into Eeprom and then refreshes
        /// EepromSimul from it. It holds CommMutex for the whole read except brief handovers, and
        /// returns false when a data-recording region failed its CRC check.
        /// </summary>
        protected internal override bool SmartReadFromEeprom()
        {
            //Stopwatch notice for comm devices to prevent telegram timeout
            var stopWatch = new Stopwatch();

            // Starts true. Only the tolerated data-recording CRC case sets it to false and still
            // returns normally; every other failure throws.
            bool result = true;
            // In simulation no device is touched and true is returned.
            if (!Simulation)
            {
                // Region numbers read so far. Several effects can share one EEPROM region, and
                // this list stops it from being read more than once.
                List<int> readRegions = new List<int>();
                RegionDescription region = null;
                try
                {
                    // have to use CommMutex because this method is called from ApplyChanges.
                    CommMutex.WaitOne();
                    if ((Globals.LogFlags & eLOG_FLAGS.EXCHANGE_SETTINGS_INFO) > 0 && Evvonex.Common.Log.IsInfoEnabled)
                        Evvonex.Common.Log.DetailedFlow("Smart read from EEPROM " + SideText);
                    if ((Globals.LogFlags & eLOG_FLAGS.EXCHANGE_SETTINGS_INFO) > 0 && Log.IsInfoEnabled)
                        Log.DetailedFlow("Smart read structure " + SideText);
                    stopWatch.Start();

                    // The structure is read from the real target unless the chip emulator is
                    // active. When an emulator is present it is also read through the emulator, so
                    // both can happen.
                    if (!ChipEmulatorIsActive)
                        _target.ReadStructure(Eeprom);
                    if (ChipEmulatorIsPresent)
                        _communicationDevice.ChipEmulator.ReadStructure(this, Eeprom);
                    foreach (KeyValuePair<string, RegionDescription> rdPair in EffectRegionDictionary)
                    {
                        region = rdPair.Value;
                        // Only regions not held on chip and not read yet are fetched.
                        if (!region.IsOnChip && !readRegions.Contains(region.EepromRegion.L2PRegion.RegionNo))
                        {
                            try
                            {
                                // After 45 seconds of continuous holding, the mutex is released
                                // for 5 ms and taken again. This lets other waiters use the
                                // device, and the stopwatch restarts so the next handover is
                                // another 45 seconds away.
                                if (stopWatch.ElapsedMilliseconds > 45000)
                                {
                                    Log.DebugFlow("Smart read from EEPROM release temporally communication device " + this.SideText);
                                    CommMutex.ReleaseMutex();
                                    Thread.Sleep(5);
                                    CommMutex.WaitOne();
                                    Log.DebugFlow("Smart read from EEPROM get communication device after release " + this.SideText);

                                    stopWatch.Stop();
                                    stopWatch.Reset();
                                    stopWatch.Start();
                                }

                                if ((Globals.LogFlags & eLOG_FLAGS.EXCHANGE_SETTINGS_INFO) > 0 && Evvonex.Common.Log.IsInfoEnabled)
                                    Evvonex.Common.Log.DetailedFlow("Smart read read Eeprom " + SideText + " Region:" + region.EepromRegion.L2PRegion.Name);
                                if (!ChipEmulatorIsActive)
                                    _target.ReadEEPROM(region.EepromRegion.Attributes);
                                if (ChipEmulatorIsPresent)
                                    _communicationDevice.ChipEmulator.ReadEeprom(this, region.EepromRegion.Attributes);
                                // The region is marked read only after a successful read. A failed
                                // region is not recorded, but since the loop does not revisit
                                // entries this only matters for later effects that share the
                                // region.
                                readRegions.Add(region.EepromRegion.L2PRegion.RegionNo);
                            }
                            catch (Lego2Exception ex)
                            {
                                // Any Lego2 error clears the result. A CRC error in the five
                                // recorded-data regions is only logged, and the loop goes on with
                                // the next region.
                                result = false;
                                // Checking for CRC errors in Data Recording regions
                                if ((region.EffectName == "RecordedDataLvc" ||
                                    region.EffectName == "RecordedDataUsg" ||
                                    region.EffectName == "RecordedDataVol" ||
                                    region.EffectName == "RecordedDataDfc" ||
                                    region.EffectName == "RecordedDataEnv") &&
                                    (ex.ErrorType == (ErrorTypeCode)2)) // 2 == CRC in Fusion
                                {
                                    Log.DetailedFlow(string.Format("{0}: CRC error while reading", region.EffectName));
                                }
                                else
                                {
                                    // Any other Lego2 error aborts the read. The outer catch then
                                    // wraps this exception again in a second
                                    // CommunicationException.
                                    throw new CommunicationException("Couldn't smartly read from EEPROM " + SideText + ". Reason " + ex.Message, eCOMMUNICATION_ERRORS.ERR_READ_EEPROM, ex);
                                }
                            }
                        }
                    }
                    // update the simulateable layout with the new data
                    EepromSimul.CopyFrom(Eeprom, true);
                }
                catch (Exception ex)
                {
                    // Every failure, including the wrapped inner one, leaves as an exception. The
                    // false set here therefore never reaches a caller as a return value.
                    result = false;
                    throw new CommunicationException("Couldn't smartly read from EEPROM " + SideText + ". Reason " + ex.Message, eCOMMUNICATION_ERRORS.ERR_READ_EEPROM, ex);
                }
                finally
                {
                    // Releases the mutex on every path. If the handover above failed after
                    // releasing and before taking the mutex again, this release happens without
                    // the mutex held.
                    CommMutex.ReleaseMutex();
                }
            }
            // The copy into EepromSimul sits inside the try, so after a thrown error the simulated
            // image keeps its previous content.
            return result;
        }

        #endregion [- internal methods -]


        internal override Belmerex.Lego2mm2.LogicalEepromLayout GetLayout(eMEMORY_TYPE memoryType)
        {
            // Returns a new, empty ALOHA23 EEPROM layout for any memory type; no data from this
            // chip is copied in.
            return new LogicalEepromLayout();
        }

        #region [- private methods -]

        private eCHANGES_DETECTED ComputeControlChanges()
        {
            // Builds a flag set by ORing one bit per kind of change found between the simulated
            // and device control vectors; NO_CHANGE stays if every compared vector is equal.
            eCHANGES_DETECTED result = eCHANGES_DETECTED.NO_CHANGE;
            // Compute changes for control vectors
            int activeProgram = IAllPrograms.GetActiveProgram();
            // Walks each eRegionType value. Only FIXED, PROG and MODE get a count; ENV and any
            // other value keep 0 and are not compared.
            foreach (eRegionType vectorType in Enum.GetValues(typeof(eRegionType)))
            {
                int numberOfControls = 0;
                switch (vectorType)
                {
                    case eRegionType.FIXED:
                        numberOfControls = 1;
                        break;
                    case eRegionType.PROG:
                        numberOfControls = _eeprom_simul.PhysicalPrograms.Count;
                        break;
                    case eRegionType.MODE:
                        numberOfControls = _eeprom_simul.Modes.Count;
                        break;
                    default:
                        break;
                }
                for (int number = 0; number < numberOfControls; number++)
                {
                    switch (vectorType)
                    {
                        case eRegionType.FIXED:
                            if (!_eeprom_simul.Fixed.ControlVector.Equals(_eeprom.Fixed.ControlVector))
                                result |= eCHANGES_DETECTED.FIXED_CONTROL;
                            break;
                        case eRegionType.PROG:
                            if (!_eeprom_simul.PhysicalPrograms[number].ControlVector.Equals(_eeprom.PhysicalPrograms[number].ControlVector))
                            {
                                // The active program number is one-based and the index is
                                // zero-based. With active program 2, a change at index 1 sets
                                // AUDIBLE_PROG_CONTROL, and changes at other indexes set
                                // PROG_CONTROL.
                                if (activeProgram - 1 == number)
                                {
                                    result |= eCHANGES_DETECTED.AUDIBLE_PROG_CONTROL;
                                }
                                else
                                {
                                    result |= eCHANGES_DETECTED.PROG_CONTROL;
                                }
                            }
                            break;
                        case eRegionType.MODE:
                            if (!_eeprom_simul.Modes[number].ControlVector.Equals(_eeprom.Modes[number].ControlVector))
                                result |= eCHANGES_DETECTED.MODE_CONTROL;
                            break;
                        default:
                            break;
                    }
                }
            }
            return result;
        }

        #endregion [- private methods -]

        /// <summary>
        /// Values of the Dummy3 RAM scalar read in the flextrial check. By declaration order
        /// RunningHI is 0, ExpiredHI is 1 and ConnectedToFS is 2; only ExpiredHI leads to a retry.
        /// </summary>
        private enum FlextrialState
        {
            RunningHI,
            ExpiredHI,
            ConnectedToFS
        }
    }

    #endregion Aloha23Chip
}
