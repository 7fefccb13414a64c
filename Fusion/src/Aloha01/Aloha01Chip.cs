/*
 * Chip-specific subclass of FusionChip for the ALOHA01 memory map. The constructor wires up the
 * ALOHA01 helper objects and creates six logical layouts: RAM for reading, RAM for writing, device
 * EEPROM, simulated EEPROM, compare and original. Clone builds a new chip and fills it through
 * CopyFrom, and the snapshot methods move the simulated EEPROM layout into and out of a
 * SnapShootLayoutAloha01. GetControlVectors and ComputeControlChanges read control vectors from
 * the simulated layout, and ComputeControlChanges compares them with the device layout. When
 * connected, SetFeaturesForFitting forces the PST group to normal, leaves exclusive fitting mode,
 * checks indicator states and applies RAM-only settings, while SmartReadFromEeprom refreshes the
 * device layout under CommMutex and copies it into the simulated one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belmerex.Lego2mm2;

using Belmerex.CommunicationManager;

namespace Fusion.Aloha01
{
  /// <summary>
  /// Type for Aloha I specific code
  /// </summary>
  public class Aloha01Chip : FusionChip
  {
    #region fields
   /// <summary>
   /// Layout returned by Ram; the constructor fills it only with a new, empty layout.
   /// </summary>
   private Belverio.MemoryMaps.ALOHA01.LogicalRamLayout _ram;
   /// <summary>
   /// Write-side RAM layout; SetFeaturesForFitting sets its RAM-only fields just before
   /// ApplyChanges. CopyFrom does not copy it, so a clone starts with a fresh one.
   /// </summary>
   private Belverio.MemoryMaps.ALOHA01.LogicalRamLayout _ram_write;
   /// <summary>
   /// Device-side EEPROM image: SmartReadFromEeprom reads into it through Eeprom, and
   /// ComputeControlChanges uses it as the baseline.
   /// </summary>
   private Belverio.MemoryMaps.ALOHA01.LogicalEepromLayout _eeprom;
   /// <summary>
   /// Working (simulated) EEPROM layout, used for snapshots, control vectors and program and mode
   /// counts.
   /// </summary>
   private Belverio.MemoryMaps.ALOHA01.LogicalEepromLayout _eeprom_simul;
   private Belverio.MemoryMaps.ALOHA01.LogicalEepromLayout _eeprom_compare;
   private Belverio.MemoryMaps.ALOHA01.LogicalEepromLayout _eeprom_original;


    #endregion

    /// <summary>
    /// Each of the six getters returns its field itself, typed as the base layout class, so callers
    /// change this chip's layout directly.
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

    #region construction
    /// <summary>
    /// Type for Fusion specific functions
    /// </summary>
    public Aloha01Chip(HIIdentification indentification, ICollection<int> programNumberList)
      : base(indentification, programNumberList)
    {
      // The helpers created below all receive this chip while it is still being built, before the
      // layouts at 83-88 exist, so their constructors cannot use Ram, Eeprom or the other layouts
      // yet.
      _mmTargetID = eMM_TARGET_ID.ALOHA01;

      _PIFCommnads = new PIFCommandsAloha01(this);

      GeneralPurpose generalPurpose = new GeneralPurposeAloha01(this);
      _chipFunctionalityList.Add(generalPurpose.FunctionID, generalPurpose);

      // The program number list given to the constructor goes only to AllProgramsAloha01; Clone
      // reads it back through ProgramsWithEffects.
      _chipFunctionalityList.Add(eCHIP_FUNCTIONALITY.ALL_PROGRAMS, new AllProgramsAloha01(this, programNumberList));
      _chipFunctionalityList.Add(eCHIP_FUNCTIONALITY.ACCOUSTICS, new Accoustics(this));
      _chipFunctionalityList.Add(eCHIP_FUNCTIONALITY.DATA_RECORDING, new DataRecordingAloha01(this));
      
      _effectMappingToFusion = new EffectMappingToAloha01(this);

      _chipStatus = new ChipStatusAloha01(this);

      _changeHandler = new ChangeHandlerAloha01(this);

      _chipSettings = new ChipSettingsAloha01(this);

      _ram = new Belverio.MemoryMaps.ALOHA01.LogicalRamLayout();
      _ram_write = new Belverio.MemoryMaps.ALOHA01.LogicalRamLayout();
      _eeprom = new Belverio.MemoryMaps.ALOHA01.LogicalEepromLayout();
      _eeprom_simul = new Belverio.MemoryMaps.ALOHA01.LogicalEepromLayout();
      _eeprom_original = new Belverio.MemoryMaps.ALOHA01.LogicalEepromLayout();
      _eeprom_compare = new Belverio.MemoryMaps.ALOHA01.LogicalEepromLayout();

      // The program count comes from a freshly built simulated layout, so it is the layout's
      // physical program count, not the length of programNumberList.
      int programCount = _eeprom_simul.PhysicalPrograms.Count;
      // The second count is the number of values declared in eENVIRONMENT_TYPE.
      _environmentModes = new EnvironmentModesAloha01(this, programCount, Enum.GetValues(typeof(eENVIRONMENT_TYPE)).GetLength(0), 40);

      // initialize runs only after every helper and layout exists; here it just calls the base
      // version.
      initialize();

      // Debug flow is logged only when bit 128 of Globals.LogFlags is set and debug logging is
      // enabled; Clone and the snapshot methods use the same test.
      if ((((int)Globals.LogFlags & 128) > 0) && Evvonex.Common.Log.IsDebugEnabled)
        Evvonex.Common.Log.DebugFlow("New chip instantiation done {0} (id={1})", SideText, _instnaceID.ToString());
    }

    ~Aloha01Chip()
    {
    }

    internal override void initialize()
    {
      base.initialize();
    }
    #endregion

    /// <summary>
    /// Precondition: IAllPrograms must be an AllPrograms, or the cast gives null and the call
    /// fails. The new chip's constructor builds fresh layouts, which CopyFrom then overwrites.
    /// </summary>
    public override object Clone()
    {
      if ((((int)Globals.LogFlags & 128) > 0) && Evvonex.Common.Log.IsDebugEnabled)
        Evvonex.Common.Log.DebugFlow("Clone chip {0}_{1}", SideText, InstanceID.ToString());

      Aloha01Chip newChip = new Aloha01Chip(HIIdentification, ((IAllPrograms as AllPrograms).ProgramsWithEffects));

      newChip.CopyFrom(this);
      return newChip;
    }
    internal override void CopyFrom(FusionChip fusionChip)
    {
      base.CopyFrom(fusionChip);

      //Note: _eeprom is copied from the simulation layout when no communication device is set
      _ram.CopyFrom(fusionChip.Ram as Belverio.MemoryMaps.ALOHA01.LogicalRamLayout, false);
      // The test reads this chip's own communication device field, not the source's. With no
      // device, the source's simulated layout also becomes this chip's EEPROM image.
      if (_communicationDevice == null)
        _eeprom.CopyFrom(fusionChip.EepromSimul as Belverio.MemoryMaps.ALOHA01.LogicalEepromLayout, false);
      else
        _eeprom.CopyFrom(fusionChip.Eeprom as Belverio.MemoryMaps.ALOHA01.LogicalEepromLayout, false);
      _eeprom_simul.CopyFrom(fusionChip.EepromSimul as Belverio.MemoryMaps.ALOHA01.LogicalEepromLayout, false);
      _eeprom_original.CopyFrom((fusionChip as Aloha01Chip).EepromOriginal as Belverio.MemoryMaps.ALOHA01.LogicalEepromLayout, false);
      _eeprom_compare.CopyFrom(fusionChip.EepromCompare as Belverio.MemoryMaps.ALOHA01.LogicalEepromLayout, false);
    }

    public override SnapShootLayout GetSimulationSnapShoot()
    {
      if ((((int)Globals.LogFlags & 128) > 0) && Evvonex.Common.Log.IsDebugEnabled)
        Evvonex.Common.Log.DebugFlow("Get snap shoot layout from chip {0}_{1}", SideText, InstanceID.ToString());

      // The snapshot is built from the current simulated EEPROM layout.
      return new SnapShootLayoutAloha01(_eeprom_simul);
    }

    /// <summary>
    /// The argument must be a SnapShootLayoutAloha01; its layout is copied into the existing
    /// _eeprom_simul, so the field keeps the same object.
    /// </summary>
    public override void CopySimulationLayoutFromSnapShoot(SnapShootLayout SnapShoot)
    {
      if ((((int)Globals.LogFlags & 128) > 0) && Evvonex.Common.Log.IsDebugEnabled)
        Evvonex.Common.Log.DebugFlow("Copy from snap shoot to chip layout {0}_{1}", SideText, InstanceID.ToString());

      _eeprom_simul.CopyFrom((SnapShoot as SnapShootLayoutAloha01).SnapShootLayout, false);
    }

    /// <summary>
    /// Returns one list of values per item. A negative itemNumber selects every item of the region,
    /// and any other value selects only that item. Example with 4 physical programs and PROG:
    /// itemNumber -1 gives items 0..3, which is four lists; itemNumber 2 gives one list for item 2;
    /// itemNumber 4 gives an empty result.
    /// </summary>
    public override List<List<int?>> GetControlVectors(eRegionType regionType, int itemNumber)
    {
      List<int?> tempObjectVector;
      List<List<int?>> objectVectors = new List<List<int?>>();
      ControlVector controlVector = null;
      ProgramModeControlVector programModeVector = null;
      int maxItemNumber = 0;
      // ENV uses the physical program count because it reads each program's ProgramModeVector. A
      // region type not listed here leaves the count at 0.
      switch (regionType)
      {
        case eRegionType.FIXED:
          maxItemNumber = 1;
          break;
        case eRegionType.PROG:
          maxItemNumber = _eeprom_simul.PhysicalPrograms.Count;
          break;
        case eRegionType.MODE:
          maxItemNumber = _eeprom_simul.Modes.Count;
          break;
        case eRegionType.ENV:
          maxItemNumber = _eeprom_simul.PhysicalPrograms.Count;
          break;
      }

      // This check runs before the negative adjustment, so a negative itemNumber always passes
      // whenever the region has items.
      if (itemNumber >= maxItemNumber || maxItemNumber == 0)
        return objectVectors;

      if (itemNumber < 0)
      {
        itemNumber = 0;
      }
      else
      {
        // Setting the upper bound to itemNumber + 1 makes the loop run exactly once.
        maxItemNumber = itemNumber + 1;
      }

      for (int indexItem = itemNumber; indexItem < maxItemNumber; indexItem++)
      {
        controlVector = null;
        programModeVector = null;
        switch (regionType)
        {
          case eRegionType.FIXED:
            controlVector = _eeprom_simul.Fixed.ControlVector;
            break;
          case eRegionType.PROG:
            controlVector = _eeprom_simul.PhysicalPrograms[indexItem].ControlVector;
            break;
          case eRegionType.MODE:
            controlVector = _eeprom_simul.Modes[indexItem].ControlVector;
            break;
          case eRegionType.ENV:
            programModeVector = _eeprom_simul.PhysicalPrograms[indexItem].ProgramModeVector;
            break;
        }

        // Each item gets its own list, so a null vector still adds an empty inner list and keeps
        // the outer list aligned with item indices.
        tempObjectVector = new List<int?>();
        if (null != controlVector)
        {
          for (int offset = 0; offset < controlVector.Length; offset++)
          {
              tempObjectVector.Add(controlVector[offset]);
          }
        }

        if (null != programModeVector)
        {
          for (int offset = 0; offset < programModeVector.Length; offset++)
          {
              tempObjectVector.Add(programModeVector[offset]);
          }
        }
        objectVectors.Add(tempObjectVector);
      }
      return objectVectors;
    }

    /// <summary>
    /// Does nothing in simulation or when Ram is null. Any failed precondition below throws
    /// MiscChipException before the RAM-only values are set or applied.
    /// </summary>
    protected internal override void SetFeaturesForFitting()
    {
      // Set flags off chip for the whole session
      // Don't interrupt to keep fitting session
      // Must be called only if connected
      if (!Simulation && Ram != null)
      {
        Evvonex.Common.Log.DetailedFlow("Set features for fitting (connected state) {0}", SideText);
        Fusion.Effects.Effect indicatorsEffect;
        Fusion.Effects.EffectState indicatorsEffectState;
        AttributeList attributeList = new AttributeList();
        attributeList.Clear();

        #region set PST to "normal"

        // At most two attempts. The normal group and the three PHONECLIP groups need no change.
        const int _MAX_RETRY = 2;
        if ((ChipStatus.CurrentPST != ePST_GROUP.NORMAL)
        && (ChipStatus.CurrentPST != ePST_GROUP.PHONECLIP_MUSIC)
        && (ChipStatus.CurrentPST != ePST_GROUP.PHONECLIP_PHONE)
        && (ChipStatus.CurrentPST != ePST_GROUP.PHONECLIP_TV))
        {
          for (int indexReset = 0; indexReset < _MAX_RETRY; indexReset++)
          {
            Evvonex.Common.Log.DetailedFlow("Change to PST normal " + SideText + " Retry=" + indexReset.ToString());
            // Only the first pass writes the NORMAL value to EEPROM. Later passes only
            // reset and re-read the status.
            if (0 == indexReset)
            {
              // set PST to "normal
              Belverio.MemoryMaps.ALOHA01.LogicalEepromLayout logicalEepromLayout = new Belverio.MemoryMaps.ALOHA01.LogicalEepromLayout();
              // A fresh layout carries only the PST flags value set here for the EEPROM write.
              logicalEepromLayout.Fixed.FixedRegions.Mcs_internal.WindowProgctrl_internal.Pst_flags.RawValue.Scalar = (uint)ePST_GROUP.NORMAL;
              // The communication mutex is held only around the write, and finally releases it
              // even if WriteEEPROM throws.
              CommMutex.WaitOne();
              try
              {
                _target.WriteEEPROM(logicalEepromLayout);
              }
              finally
              {
                CommMutex.ReleaseMutex();
              }
            }

            // Each pass resets the chip and re-reads its status to see whether the new PST group
            // is active.
            PIFCommands.Reset(true);
            ChipStatus.ReadChipStatus();
            // Setting the index to the limit ends the loop once NORMAL is reported.
            if (ChipStatus.CurrentPST == ePST_GROUP.NORMAL)
              indexReset = _MAX_RETRY;
          }
          // Status is read once more after the loop, so the decision to throw rests on the latest
          // state, even after an early success.
          ChipStatus.ReadChipStatus();
          if (ChipStatus.CurrentPST != ePST_GROUP.NORMAL)
          {
            string errString = String.Format("Couldn't change to PST normal. Active PST=\"{0}\"", ChipStatus.CurrentPST.ToString());
            throw new MiscChipException(errString, eMISC_ERRORS.PST_TABLE_CHANGE_ERROR);
          }
        }
        #endregion set PST to "normal"

        #region set Exclusive mode off
        // In exclusive fitting mode the chip is reset. Any failure of the status read that follows
        // is swallowed, so ChipStatus may keep its old values.
        if (ChipStatus.FittingMode == eFITTING_MODE.EXCLUSIVE)
        {
          Evvonex.Common.Log.DetailedFlow("Fitting mode {0} detected {1}", ChipStatus.FittingMode.ToString(), SideText);
          PIFCommands.Reset(true);
          try
          {
            ChipStatus.ReadChipStatus();
          }
          catch
          {
          }
        }
        #endregion set Exclusive mode off

        #region Set the state indication to RAM only. The Connected state
        // GlobalPersonalizeBeepGroupNormalInd
        indicatorsEffect = IGeneralPurpose.GetIEffect("IndicatorsGlobal") as Fusion.Effects.Effect;
        // This block and the eight like it below look up one named state of an effect. The state
        // must be off chip; its audible attributes are then added to the shared attributeList for
        // EEPROM. Any state found on chip throws RAM_ONLY_CONNECTED_STATE_ERROR at once.
        indicatorsEffectState = indicatorsEffect.GetEffectState("Global_Beeps_Disabled_Demonstrate_Enabled");
        if (indicatorsEffectState.IsOffChip())
          indicatorsEffectState.AddAudibleAttributesInList(attributeList, true, eMEMORY_TYPE.EEPROM);
        else
        {
          string errString;
          errString = String.Format("Effect state \"{0}\" of effect \"{1}\" is not off chip",
            indicatorsEffectState.StateName, indicatorsEffect.EffectName);
          throw new MiscChipException(errString, eMISC_ERRORS.RAM_ONLY_CONNECTED_STATE_ERROR);
        }
        //GlobalBinMode 
        indicatorsEffect = IGeneralPurpose.GetIEffect("BinauralGMR") as Fusion.Effects.Effect;
        indicatorsEffectState = indicatorsEffect.GetEffectState("BinauralGMR_Disabled");
        if (indicatorsEffectState.IsOffChip())
          indicatorsEffectState.AddAudibleAttributesInList(attributeList, true, eMEMORY_TYPE.EEPROM);
        else
        {
          string errString;
          errString = String.Format("Effect state \"{0}\" of effect \"{1}\" is not off chip",
            indicatorsEffectState.StateName, indicatorsEffect.EffectName);
          throw new MiscChipException(errString, eMISC_ERRORS.RAM_ONLY_CONNECTED_STATE_ERROR);
        }

        // GlobalMute
        indicatorsEffect = IGeneralPurpose.GetIEffect("BinauralMute") as Fusion.Effects.Effect;
        indicatorsEffectState = indicatorsEffect.GetEffectState("BinauralMute_Disabled");
        if (indicatorsEffectState.IsOffChip())
          indicatorsEffectState.AddAudibleAttributesInList(attributeList, true, eMEMORY_TYPE.EEPROM);
        else
        {
          string errString;
          errString = String.Format("Effect state \"{0}\" of effect \"{1}\" is not off chip",
            indicatorsEffectState.StateName, indicatorsEffect.EffectName);
          throw new MiscChipException(errString, eMISC_ERRORS.RAM_ONLY_CONNECTED_STATE_ERROR);
        }

        // GlobalProg
        indicatorsEffect = IGeneralPurpose.GetIEffect("BinauralProgram") as Fusion.Effects.Effect;
        indicatorsEffectState = indicatorsEffect.GetEffectState("BinauralProg_Disabled");
        if (indicatorsEffectState.IsOffChip())
          indicatorsEffectState.AddAudibleAttributesInList(attributeList, true, eMEMORY_TYPE.EEPROM);
        else
        {
          string errString;
          errString = String.Format("Effect state \"{0}\" of effect \"{1}\" is not off chip",
            indicatorsEffectState.StateName, indicatorsEffect.EffectName);
          throw new MiscChipException(errString, eMISC_ERRORS.RAM_ONLY_CONNECTED_STATE_ERROR);
        }
        //GlobalVol
        indicatorsEffect = IGeneralPurpose.GetIEffect("BinauralVC") as Fusion.Effects.Effect;
        indicatorsEffectState = indicatorsEffect.GetEffectState("BinauralVC_Disabled");
        if (indicatorsEffectState.IsOffChip())
          indicatorsEffectState.AddAudibleAttributesInList(attributeList, true, eMEMORY_TYPE.EEPROM);
        else
        {
          string errString;
          errString = String.Format("Effect state \"{0}\" of effect \"{1}\" is not off chip",
            indicatorsEffectState.StateName, indicatorsEffect.EffectName);
          throw new MiscChipException(errString, eMISC_ERRORS.RAM_ONLY_CONNECTED_STATE_ERROR);
        }
        //  GlobalLc
        indicatorsEffect = IGeneralPurpose.GetIEffect("LocalControlGlobal") as Fusion.Effects.Effect;
        indicatorsEffectState = indicatorsEffect.GetEffectState("Connected_LocalControl");
        if (indicatorsEffectState.IsOffChip())
          indicatorsEffectState.AddAudibleAttributesInList(attributeList, true, eMEMORY_TYPE.EEPROM);
        else
        {
          string errString;
          errString = String.Format("Effect state \"{0}\" of effect \"{1}\" is not off chip",
            indicatorsEffectState.StateName, indicatorsEffect.EffectName);
          throw new MiscChipException(errString, eMISC_ERRORS.RAM_ONLY_CONNECTED_STATE_ERROR);
        }
        //GlobalVC
        indicatorsEffect = IGeneralPurpose.GetIEffect("VCConnectedstate") as Fusion.Effects.Effect;
        indicatorsEffectState = indicatorsEffect.GetEffectState("Connected_VC");
        if (indicatorsEffectState.IsOffChip())
          indicatorsEffectState.AddAudibleAttributesInList(attributeList, true, eMEMORY_TYPE.EEPROM);
        else
        {
          string errString;
          errString = String.Format("Effect state \"{0}\" of effect \"{1}\" is not off chip",
            indicatorsEffectState.StateName, indicatorsEffect.EffectName);
          throw new MiscChipException(errString, eMISC_ERRORS.RAM_ONLY_CONNECTED_STATE_ERROR);
        }
        //GlobalGMR
        indicatorsEffect = IGeneralPurpose.GetIEffect("GMRConnectedstate") as Fusion.Effects.Effect;
        indicatorsEffectState = indicatorsEffect.GetEffectState("Connected_GMR");
        if (indicatorsEffectState.IsOffChip())
          indicatorsEffectState.AddAudibleAttributesInList(attributeList, true, eMEMORY_TYPE.EEPROM);
        else
        {
          string errString;
          errString = String.Format("Effect state \"{0}\" of effect \"{1}\" is not off chip",
            indicatorsEffectState.StateName, indicatorsEffect.EffectName);
          throw new MiscChipException(errString, eMISC_ERRORS.RAM_ONLY_CONNECTED_STATE_ERROR);
        }
        //GlobalDataRecord
        indicatorsEffect = IDataRecording.GetIEffect("DatarecordingConnectedstate") as Fusion.Effects.Effect;
        // Unlike the previous checks, this effect comes from the data recording functionality, not
        // from the general purpose one.
        indicatorsEffectState = indicatorsEffect.GetEffectState("Connected_Datarecording");
        if (indicatorsEffectState.IsOffChip())
          indicatorsEffectState.AddAudibleAttributesInList(attributeList, true, eMEMORY_TYPE.EEPROM);
        else
        {
          string errString;
          errString = String.Format("Effect state \"{0}\" of effect \"{1}\" is not off chip",
            indicatorsEffectState.StateName, indicatorsEffect.EffectName);
          throw new MiscChipException(errString, eMISC_ERRORS.RAM_ONLY_CONNECTED_STATE_ERROR);
        }


        (IGeneralPurpose as GeneralPurpose).PersonalizerLock(true);
        // set needed RAM only features
        _ram_write.Fixed.Software_dfc_fixed.WindowFast_ofbm_prog.Fast_ofbm_bands_enable.RawValue.Scalar = 0;
        // These RAM-only values are set on the write-side RAM layout before ApplyChanges runs.
        _ram_write.Fixed.Style_fixed.WindowTd_dfx.Tone_howl_freq_delta.RawValue.Scalar = (uint)128;
        _ram_write.Fixed.Frontend_general.WindowFe_bat_surveillance_configuration.ModeOverload_detect_en.RawValue.Scalar = 0;

        // A session ID of 0 makes the code store a random value from 0 to 254 in the rebooted
        // flag, because Random.Next(255) excludes 255. That value can itself be 0.
        if (ChipStatus.SessionID == 0)
        {
          Random rnd = new Random();
          int sessionID = rnd.Next(255);
          _ram_write.Fixed.Software_fixed.WindowSoftware_flag.HI_Rebooted_flag.RawValue.Scalar = (uint)sessionID;
        }

        // Only audible changes are applied.
        ApplyChanges(eAPPLY_CHANGES_STRATEGY.AUDIBLE_ONLY);
      }
    }

    /// <summary>
    /// In simulation nothing is read and true is returned. When connected, the result is false only
    /// if a recorded-data CRC error was skipped, because every other failure throws.
    /// </summary>
    protected internal override bool SmartReadFromEeprom()
    {
      bool returnStatus = true;
      if (!Simulation)
      {
        List<int> doneList = new List<int>();
        Fusion.Effects.RegionDescription regionDescription = null;
        try
        {
          // WaitOne sits inside the try, so the finally block releases the mutex on every path out
          // of the read.
          CommMutex.WaitOne();

          if ((((int)Globals.LogFlags & 16) > 0) && Evvonex.Common.Log.IsInfoEnabled)
            Evvonex.Common.Log.DetailedFlow("Smart read from EEPROM {0}", SideText);
          if ((((int)Globals.LogFlags & 16) > 0) && Evvonex.Common.Log.IsInfoEnabled)
          {
            Evvonex.Common.Log.DetailedFlow("Smart read structure {0}", SideText);
          }

          if (!ChipEmulatorIsActive)
            _target.ReadStructure(Eeprom);

          // Several effects can map to the same EEPROM region, so doneList, keyed by region
          // number, makes each off-chip region read only once. On-chip regions are skipped.
          foreach (KeyValuePair<String, Fusion.Effects.RegionDescription> keyValuePair in EffectRegionDictionary)
          {
            regionDescription = keyValuePair.Value;
            if (!regionDescription.IsOnChip)
              if (!doneList.Contains(regionDescription.EepromRegion.L2PRegion.RegionNo))
              {
                try
                {
                  if ((((int)Globals.LogFlags & 16) > 0) && Evvonex.Common.Log.IsInfoEnabled)
                    Evvonex.Common.Log.DetailedFlow("Smart read read Eeprom " + SideText + " Region:" + regionDescription.EepromRegion.L2PRegion.Name);
                  if (!ChipEmulatorIsActive)
                    _target.ReadEEPROM(regionDescription.EepromRegion.Attributes);
                  doneList.Add(regionDescription.EepromRegion.L2PRegion.RegionNo);
                }
                catch (Lego2Exception l2Exception)
                {
                  // A region that fails is not added to doneList, so a later effect that maps to
                  // the same region tries to read it again.
                  returnStatus = false;
                  if ((regionDescription.EffectName == "RecordedDataLvc") || 
                  ( regionDescription.EffectName == "RecordedDataUsg") || 
                  (regionDescription.EffectName == "RecordedDataVol") || 
                  (regionDescription.EffectName == "RecordedDataDfc") ||
                  (regionDescription.EffectName == "RecordedDataEnv"))
                    {
                      // Only CRC errors on the five recorded-data effects are logged and skipped.
                      // Every other read error throws, and the outer catch wraps it in a second
                      // CommunicationException.
                      if (l2Exception.ErrorType == ErrorTypeCode.CrcError)
                      {
                        Evvonex.Common.Log.DetailedFlow("{0}: CRC error while reading", regionDescription.EffectName);
                        continue;
                      }
                    }
                  throw new CommunicationException(
                    "Couldn't smartly read from EEPROM " + SideText + ". Reason " + l2Exception.Message, eCOMMUNICATION_ERRORS.ERR_READ_EEPROM, l2Exception);
                }
              }
          }

          // The refreshed device image replaces the simulated layout, unlike the copies elsewhere
          // in this file, which pass false.
          EepromSimul.CopyFrom(Eeprom, true);
        }
        catch (Exception exception)
        {
          returnStatus = false;
          throw new CommunicationException("Couldn't smartly read from EEPROM " + SideText + ". Reason " + exception.Message, eCOMMUNICATION_ERRORS.ERR_READ_EEPROM, exception);
        }
        finally
        {
          CommMutex.ReleaseMutex();
        }
      }
      return returnStatus;
    }

    /// <summary>
    /// The memory type is ignored; each call returns a new, empty ALOHA01 EEPROM layout.
    /// </summary>
    internal override LogicalEepromLayout GetLayout(eMEMORY_TYPE memoryType)
    {
      return new Belverio.MemoryMaps.ALOHA01.LogicalEepromLayout();
    }

#endregion

    /// <summary>
    /// Builds a flag set by OR-ing one flag for each difference between simulated and device
    /// control vectors. ENV and any other region types get a count of 0 and are skipped. The result
    /// is NO_CHANGE when all vectors match.
    /// </summary>
    private eCHANGES_DETECTED ComputeControlChanges()
    {
      eCHANGES_DETECTED changesDetected = eCHANGES_DETECTED.NO_CHANGE;
      int activeProgram = IAllPrograms.GetActiveProgram();
      foreach (eRegionType regionType in Enum.GetValues(typeof(eRegionType)))
      {
        int maxItemNumber = 0;
        switch (regionType)
        {
          case eRegionType.FIXED:
            maxItemNumber = 1;
            break;
          case eRegionType.PROG:
            maxItemNumber = _eeprom_simul.PhysicalPrograms.Count;
            break;
          case eRegionType.MODE:
            maxItemNumber = _eeprom_simul.Modes.Count;
            break;
        }
        for (int indexItem = 0; indexItem < maxItemNumber; indexItem++)
        {
          switch (regionType)
          {
            case eRegionType.FIXED:
              if (_eeprom_simul.Fixed.ControlVector.Equals(_eeprom.Fixed.ControlVector))
              {
                continue;
              }
              changesDetected |= eCHANGES_DETECTED.FIXED_CONTROL;
              break;
            case eRegionType.PROG:
              // The `continue` statements continue the item loop, so a matching vector adds no
              // flag.
              if (_eeprom_simul.PhysicalPrograms[indexItem].ControlVector.Equals(_eeprom.PhysicalPrograms[indexItem].ControlVector))
              {
                continue;
              }
              // The active program number is 1-based. If program 2 is active, a difference at
              // index 1 sets AUDIBLE_PROG_CONTROL, and a difference at index 3 sets PROG_CONTROL.
              if ((activeProgram - 1) == indexItem)
                changesDetected |= eCHANGES_DETECTED.AUDIBLE_PROG_CONTROL;
              else
                changesDetected |= eCHANGES_DETECTED.PROG_CONTROL;
              break;
            case eRegionType.MODE:
              if (_eeprom_simul.Modes[indexItem].ControlVector.Equals(_eeprom.Modes[indexItem].ControlVector))
                continue;
              changesDetected |= eCHANGES_DETECTED.MODE_CONTROL;
              break;
          }
        }
      }
      return changesDetected;
    }

  }
}
