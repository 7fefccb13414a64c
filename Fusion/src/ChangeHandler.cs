using Evvonex.Common;
using Evvonex.Model.System.Assembly;
using Evvonex.Model.System.Assembly.Models;
using Evvonex.Services;
using Evvonex.Services.Assembly;
using Fusion.Effects;
using System;
using System.Collections.Generic;

namespace Fusion
{
  /// <summary>
  /// Handle the chip changes :
  ///   - The chip can be changed at any time, but there are constraints to take into account to make the changes audible
  ///   - The changes handler provide some apply strategy to make easier the change management
  ///   - The modified effects are added in an effect list in priority orders
  /// </summary>
  public abstract class ChangeHandler : IChangeHandler
  {
    /// <summary>
    /// Chip whose simulated image is compared with, and copied to, the device image; shared by
    /// every strategy.
    /// </summary>
    protected FusionChip _fusionChip;
    
    /// <summary>
    /// Effects with pending changes, in detection order. ApplyNextChanges consumes them from the
    /// front one at a time.
    /// </summary>
    protected List<Effect> _effectChangeList;

    /// <summary>
    /// Flags from the most recent ComputeChanges pass only; each pass and each ApplyChanges call
    /// resets it to NO_CHANGE.
    /// </summary>
    protected eCHANGES_DETECTED _changesDetected;
    /// <summary>
    /// Union of every pass since the last ApplyChanges call, which clears it. A strategy that runs
    /// several passes (AUTO_EVALUATE) reports all of them here.
    /// </summary>
    protected eCHANGES_DETECTED _cumulatedChangesDetected;

    /// <summary>
    /// Set by ApplyProgramChanges when the program will be reactivated. RestoreAfterMakeAudible
    /// then skips re-enabling fading, since activation handles it.
    /// </summary>
    private bool _activateProgram;
    /// <summary>
    /// True between FreezeGain(true) and the matching FreezeGain(false), so gain is frozen only
    /// once however many prepare calls stack up.
    /// </summary>
    private bool _freezeGainDone;
    /// <summary>
    /// True once environment fading has been switched off, so it is switched off once and restored
    /// once.
    /// </summary>
    private bool _disableEnvironmentFadingDone;
    /// <summary>
    /// Limits ForceModeChange to a single call per prepare/restore cycle.
    /// </summary>
    private bool _forceModeChangeDone;
    /// <summary>
    /// Set after only the gain was made audible early. The full gain set is then forced on the next
    /// program pass with no audible changes. Cleared whenever the program is activated, the change
    /// list empties, or all programs are rewritten.
    /// </summary>
    private bool _earlyAudibleGain;


    /// <summary>
    /// Changes detected
    /// Property return the last changes detected flags
    /// </summary>
    public eCHANGES_DETECTED ChangesDetected
    {
      get { return (_changesDetected); }
    }

    /// <summary>
    /// All changes flag combined
    /// </summary>
    public eCHANGES_DETECTED CumulatedChangesDetected
    {
      get { return (_cumulatedChangesDetected); }
    }


    /// <summary>
    /// Create new instance of change handler
    /// </summary>
    public ChangeHandler(FusionChip fusionChip)
    {
      // _changesDetected and _cumulatedChangesDetected keep the enum default until the first pass.
      _fusionChip = fusionChip;
      
      // Created once and reused; ComputeChangesImpl clears it at the start of each pass.
      _effectChangeList = new List<Effect>();
      

      _disableEnvironmentFadingDone = false;
      _forceModeChangeDone = false;      
      _earlyAudibleGain = false;
    }
    
    
    /// <summary>
    /// Copy the detected changes from another change handler
    /// </summary>
    internal void CopyFrom(ChangeHandler otherChangeHandler)
    {
      // Only the last-pass flags are copied. The change list and the cumulated flags stay as they
      // were.
      _changesDetected = otherChangeHandler._changesDetected;
    }


    /// <summary>
    /// Check changes between chip image an simulation
    /// List the changes in a chronologic apply order
    /// </summary>
    protected virtual void ComputeChanges(int audibleProg, bool audibleOnly)
    {
      // A null name list means every effect is a candidate.
      ComputeChangesImpl(audibleProg, audibleOnly, null);
    }


    protected virtual void ComputeChanges(int audibleProg, bool audibleOnly, List<string> effectNameList)
    {
      ComputeChangesImpl(audibleProg, audibleOnly, effectNameList);
    }


    /// <summary>
    /// Rebuilds _effectChangeList and _changesDetected from scratch. audibleProg is the program
    /// treated as currently audible; program effects of that number get their flags moved to the
    /// AUDIBLE_* variants. With audibleOnly set, MISC effects are skipped.
    /// </summary>
    protected virtual void ComputeChangesImpl(int audibleProg, bool audibleOnly, List<string> effectNameList)
    {
      int progMakeAudible = audibleProg;

      // Each pass starts from no change, so flags left over from a previous pass never leak into
      // this one.
      _changesDetected = eCHANGES_DETECTED.NO_CHANGE;

      _effectChangeList.Clear();

      //Clear check flags
      foreach (RegionDescription rd in _fusionChip.EffectRegionDictionary.Values)
      {
        // Check flags must be clear before CheckChanges runs, or regions already marked would be
        // skipped or counted twice.
        rd.ClearChekFlags();
      }
      
      //Test all effects
      foreach (Effect effectIt in _fusionChip.AllEffects)
      {
        // Reset per effect so a filtered-out effect contributes nothing to the sum.
        eCHANGES_DETECTED singleChangeDetected = eCHANGES_DETECTED.NO_CHANGE;

        //Effect selection
        if (effectNameList == null ||
            effectNameList.Contains(effectIt.EffectName))
        {
          if (audibleOnly == false ||
              effectIt.EffectType != eRegionType.MISC)
          {
              //Check changes
            singleChangeDetected = eCHANGES_DETECTED.NO_CHANGE;
            singleChangeDetected = effectIt.CheckChanges();

            //Add effect to list if there are changes to make
            if (singleChangeDetected != eCHANGES_DETECTED.NO_CHANGE)
            {
              // The effect is listed with its raw flags, before the reclassifications below. Those
              // only affect the summary flags.
              _effectChangeList.Add(effectIt);
            }

            //More checks
            if (effectIt.EffectType == eRegionType.PROG &&
                (singleChangeDetected & eCHANGES_DETECTED.TABLE) > 0 &&
                (effectIt.EffectInfo.AudibilityCondition & eAUDIBLE_CONDITION.MUTE) > 0 &&
                effectIt.ProgramNumber > 0 &&
                effectIt.ProgramNumber == progMakeAudible)
            {
              // Only a warning: the TABLE change is still recorded, and no mute path is forced for
              // it.
              Log.Warning("Changes in a fixed region of a program effect won't be made audible in effect {0} {1}", effectIt.EffectName, _fusionChip.SideText);
            }

            //For the PST the typical change will be a complete table modification, not a table index
            if (effectIt.EffectName == "ProgramSelectionTable" &&
                (singleChangeDetected & eCHANGES_DETECTED.TABLE) > 0)
            {
              // Replaces all flags of this effect with PST_TABLE, so ApplyProgramChanges rebuilds
              // the whole PST instead of handling an indexed table change.
              singleChangeDetected = eCHANGES_DETECTED.PST_TABLE;
            }

            //The fixed part of the environment effect is not updatable.
            //However, if this part was only modified it is useless to make the changes audible.
            //The changes can be treated as audible fixed value changes only.
            if ((singleChangeDetected & eCHANGES_DETECTED.TABLE) > 0)
            {
              // For effects that are never audible or only audible, a table change is downgraded
              // to a fixed-value change. This keeps the table update paths
              // (ProgramIndependentEffectsToChip(false), AllProgramsEffectsToChip) from being
              // triggered for them.
              if (effectIt.EffectInfo.Audibility == eAUDIBILITY.NEVER_AUDIBLE ||
                  effectIt.EffectInfo.Audibility == eAUDIBILITY.AUDIBLE_ONLY)
              {
                singleChangeDetected |= eCHANGES_DETECTED.AUDIBLE_FIXED_VALUE;
                singleChangeDetected &= ~eCHANGES_DETECTED.TABLE;
              }              
            }

            //MISC_VALUE (ex : SW_ConfirmitySignature, SW_SignatureValidity) -> Convert into SIGNATURE_EFFECTS.
            if (singleChangeDetected == eCHANGES_DETECTED.MISC_VALUE)
            {
              // Must match GetSignatureEffects. Only an exact MISC_VALUE result is converted; a
              // MISC_VALUE mixed with other flags stays MISC_VALUE.
              if (effectIt.EffectName == "SW_ConfirmitySignature" ||
                  effectIt.EffectName == "SW_SignatureValidity" ||
                  effectIt.EffectName == "SW_FittingSessionActive")
              {
                singleChangeDetected |= eCHANGES_DETECTED.SIGNATURE_EFFECTS;
                singleChangeDetected &= ~eCHANGES_DETECTED.MISC_VALUE;
              }
            }

            //Handle the case if current program changes
            if (effectIt.ProgramNumber > 0 &&
                effectIt.ProgramNumber == progMakeAudible)
            {
              //Program gain audible
              if ((effectIt.EffectInfo.AudibilityCondition & eAUDIBLE_CONDITION.FREEZE_GAIN) > 0 &&
                  (singleChangeDetected & eCHANGES_DETECTED.GAIN_VALUE) > 0)
              {
                // Only for effects declared FREEZE_GAIN. Other gain changes stay GAIN_VALUE and
                // are not treated as an early gain update.
                singleChangeDetected |= eCHANGES_DETECTED.AUDIBLE_GAIN;
                singleChangeDetected &= ~eCHANGES_DETECTED.GAIN_VALUE;
              }

              //Program value audible
              if ((singleChangeDetected & eCHANGES_DETECTED.VALUE) > 0)
              {
                // For each class of change in the audible program, the plain flag is swapped for
                // its AUDIBLE_* counterpart. Later steps test the AUDIBLE_* flags to decide
                // whether a live write is needed.
                singleChangeDetected |= eCHANGES_DETECTED.AUDIBLE_PROG_VALUE;
                singleChangeDetected &= ~eCHANGES_DETECTED.VALUE;
              }

              //Program control audible
              if ((singleChangeDetected & eCHANGES_DETECTED.CONTROL) > 0)
              {
                singleChangeDetected |= eCHANGES_DETECTED.AUDIBLE_PROG_CONTROL;
                singleChangeDetected &= ~eCHANGES_DETECTED.CONTROL;
              }

              //Mode control changes
              if ((singleChangeDetected & eCHANGES_DETECTED.MODE_CONTROL) > 0)
              {
                singleChangeDetected |= eCHANGES_DETECTED.AUDIBLE_MODE_CONTROL;
                singleChangeDetected &= ~eCHANGES_DETECTED.MODE_CONTROL;
              }

              //Mode value changes
              if ((singleChangeDetected & eCHANGES_DETECTED.MODE_VALUE) > 0)
              {
                singleChangeDetected |= eCHANGES_DETECTED.AUDIBLE_MODE_VALUE;
                singleChangeDetected &= ~eCHANGES_DETECTED.MODE_VALUE;
              }

              //Generate a forced mode change regarding the declaration if there was indeed a change
              if ((effectIt.EffectInfo.AudibilityCondition & eAUDIBLE_CONDITION.FORCE_MODE_CHANGE) > 0 &&
                  ((singleChangeDetected & eCHANGES_DETECTED.AUDIBLE_MODE_UPDATABLE) > 0))
                singleChangeDetected |= eCHANGES_DETECTED.PROG_FORCE_MODE_CHANGE;
            }

            //Sum up all the changes
            _changesDetected |= singleChangeDetected;

            // Per-effect trace only when the CHANGE_HANDLER log flag is set, to avoid formatting
            // costs otherwise.
            if ((Globals.LogFlags & eLOG_FLAGS.CHANGE_HANDLER) > 0 &&
                singleChangeDetected != eCHANGES_DETECTED.NO_CHANGE &&
                Log.IsInfoEnabled)
            {
              Log.DetailedFlow("Changes detected {0} Prog={1} Env={2} Effect={3} State={4}",
                                 _fusionChip.SideText,
                                 effectIt.ProgramNumber,
                                 effectIt.Environment.ToString(),
                                 effectIt.EffectName,
                                 effectIt.GetCurrentState());
            }
          }
        }
      }

      if ((Globals.LogFlags & eLOG_FLAGS.CHANGES) > 0 &&
          Log.IsInfoEnabled)
      {
        Log.DetailedFlow("Changes detected: {0} {1}",
                           _changesDetected.ToString(),
                           _fusionChip.SideText);
      }


      //Store changes
      _cumulatedChangesDetected |= _changesDetected;


      //Clear flags after check
      foreach (RegionDescription rd in _fusionChip.EffectRegionDictionary.Values)
      {
        // Cleared again so the next pass, or another reader of the regions, starts from an
        // unmarked state.
        rd.ClearChekFlags();
      }
    }


    protected virtual List<string> GetPersistentConnectedStateEffects()
    {
      // Null means "not supported". The PERSISTENT_CONNECTED_STATE strategy then does nothing.
      return null;
    }

    protected virtual List<string> GetSignatureEffects()
    {
      // A new list on each call, so callers may change it freely. The names must match those
      // converted to SIGNATURE_EFFECTS in ComputeChangesImpl.
      List<string> effects = new List<string>()
      {
        "SW_ConfirmitySignature",
        "SW_SignatureValidity",
        "SW_FittingSessionActive",
      };

      return effects;
    }



    /// <summary>
    /// Both flag sets are reset first, so CumulatedChangesDetected afterwards describes only this
    /// call. Unknown strategies fall through to a full write followed by program activation.
    /// </summary>
    public virtual void ApplyChanges(eAPPLY_CHANGES_STRATEGY changeStrategy)
    {
      _changesDetected = eCHANGES_DETECTED.NO_CHANGE;
      _cumulatedChangesDetected = eCHANGES_DETECTED.NO_CHANGE;

      // Program taken once, before any write. The evaluate-only strategies use this value; the
      // others re-read ChipStatus.Program.
      int audibleProg = _fusionChip.ChipStatus.Program;

      Log.DebugFlow("Apply changes {0}, Strategy: {1}",
                    _fusionChip.SideText,
                    changeStrategy.ToString());

      switch (changeStrategy)
      {
        case eAPPLY_CHANGES_STRATEGY.AUDIBLE_GAIN:
        {
          //because only the gain effect can be changed, we force to update the entire state
          //even if the others effects have no changes
          IEffect gainEffect = _fusionChip.Programs[audibleProg].GetIEffect("Compression");
          // The state is pushed regardless of what changed; no ComputeChanges pass runs for this
          // strategy.
          gainEffect.GetIEffectState(gainEffect.GetCurrentState()).MakeStateAudibleOnly();
          (gainEffect.GetIEffectState(gainEffect.GetCurrentState()) as EffectState).CopyStateToChip();
          _fusionChip.WriteEeprom(_fusionChip.Eeprom);
        }
        break;
        
        case eAPPLY_CHANGES_STRATEGY.PROG_ASSIGNMENT:
          {
            AllProgramsEffectsToChip();
            _fusionChip.WriteEeprom(_fusionChip.Eeprom);          
            //Force a program activation
            _fusionChip.PIFCommands.ActivateProgram(_fusionChip.ChipStatus.Program);
          }
          break;

        case eAPPLY_CHANGES_STRATEGY.PERSITENT_ONLY:
          {
            //1) Test of all changes for the current program excluding effects setting audible only
            ComputeChanges(_fusionChip.ChipStatus.Program, false);
            // Nothing is written to the device when the pass finds no difference.
            if (_changesDetected != eCHANGES_DETECTED.NO_CHANGE)
            {
              //2.2) Update from the EEPROM simulation image for all changes
              AllProgramsEffectsToChip();

              //2.3) Update from the EEPROM simulation image for all program independent
              ProgramIndependentEffectsToChip(false);

              // Writes the listed signature effects as found in the change list.
              EffectListToChip(this.GetSignatureEffects());

              if ((_changesDetected & eCHANGES_DETECTED.MISC_VALUE) > 0)
              {
                MiscellaneousEffectsToChip();
              }

              //3) Store in the eeprom
              _fusionChip.WriteEeprom(_fusionChip.Eeprom);              
            }
          }
          break;

        case eAPPLY_CHANGES_STRATEGY.PROG_INDEPENDENT_AUDIBLE_VALUES:
          {
            //1) Test of all audible changes for the current program
            ComputeChanges(_fusionChip.ChipStatus.Program, true);

            //2.1) Update from the EEPROM simulation image for all program independent audible values
            ProgramIndependentEffectsToChip(true);

            //3) Store in the eeprom
            _fusionChip.WriteEeprom(_fusionChip.Eeprom);

            //4) Make audible
            MakeAudibleProgramIndependentEffectsChanges();
          }
          break;

        case eAPPLY_CHANGES_STRATEGY.PROG_INDEPENDENT_VALUES:
          {
            //1) Test of all program independent changes for the current program
            ComputeChanges(_fusionChip.ChipStatus.Program, true);

            //2) Update from the EEPROM simulation image for all program independent value
            ProgramIndependentEffectsToChip(false);

            //3) Store in the eeprom
            _fusionChip.WriteEeprom(_fusionChip.Eeprom);
          }
          break;

        case eAPPLY_CHANGES_STRATEGY.MISCELLANEOUS_EFFECTS:
          {
            //1) Test of all changes for the current program excluding effects setting audible only
            ComputeChanges(_fusionChip.ChipStatus.Program, false);

            //2) Update from the EEPROM simulation image for miscellaneous effects
            MiscellaneousEffectsToChip();

            //3) Store in the eeprom
            _fusionChip.WriteEeprom(_fusionChip.Eeprom);
          }
          break;

        case eAPPLY_CHANGES_STRATEGY.CONTROL_TABLES:
          {
            //1) Programs Control table
            _fusionChip.Eeprom.CopyControlFrom(_fusionChip.EepromSimul);
            // The EEPROM is written before the mode cache update, so the cache is rebuilt from the
            // new control tables. Fading is turned off around it to avoid an environment
            // transition.
            _fusionChip.WriteEeprom(_fusionChip.Eeprom);

            PrepareToMakeAudible(eAUDIBLE_CONDITION.DISABLE_FADING);
            _fusionChip.PIFCommands.UpdateModeCache();
            RestoreAfterMakeAudible();
          }
          break;

        case eAPPLY_CHANGES_STRATEGY.AUTO_EVALUATE:
          {
            //0) Prepare the Current program for automatic changes detction and application
            ApplyProgramChanges(_fusionChip.ChipStatus.Program, true);

            //2.1) If there are table changes, update the whole chip except Envronment Effects
            if ((_changesDetected & eCHANGES_DETECTED.AUDIBLE_PROGRAM_UPDATABLE) > 0)
            {
              //A) Global programs & effects changes
              //Update from the EEPROM simulation image for all programs changes
              AllProgramsEffectsToChip();
            }

            //1.2) Update the Control Tables {APCT,PST}
            _fusionChip.Eeprom.CopyControlFrom(_fusionChip.EepromSimul);
            // Tests the flags from the program pass above. MODE_CONTROL survives there only for
            // effects outside the audible program.
            if ((_changesDetected & eCHANGES_DETECTED.MODE_CONTROL) > 0)
            {
              _fusionChip.PIFCommands.UpdateModeCache();
            }

            //1.3) Test Program independent changes alone
            ComputeChanges(_fusionChip.ChipStatus.Program, false);
            // A second pass replaces _changesDetected. Every test below uses this full pass, not
            // the program pass.
            if ((_changesDetected & eCHANGES_DETECTED.AUDIBLE_PROG_INDEPENDENT_VALUE) > 0)
            {
              //Update from the EEPROM simulation image for all program independent audible values
              ProgramIndependentEffectsToChip(true);

              //Store in the eeprom
              _fusionChip.WriteEeprom(_fusionChip.Eeprom);

              //Make audible
              MakeAudibleProgramIndependentEffectsChanges();

              // Written again because making changes audible may update the image further.
              _fusionChip.WriteEeprom(_fusionChip.Eeprom);
            }

            //2.2) Update the program independent values
            if ((_changesDetected & eCHANGES_DETECTED.TABLE) > 0)
            {
              //Update from the EEPROM simulation image for all program independent audible values
              ProgramIndependentEffectsToChip(false);
            }
            
            //2.4) Update the AlohaSignature effects in random access memory
            if ((_changesDetected & eCHANGES_DETECTED.SIGNATURE_EFFECTS) > 0)
            {
                EffectListToChip(this.GetSignatureEffects());
            }

            //2) Update from the EEPROM simulation image for miscellaneous effects
            if ((_changesDetected & eCHANGES_DETECTED.MISC_VALUE) > 0)
            {
              MiscellaneousEffectsToChip();
            }

            //3) Store in the eeprom
            _fusionChip.WriteEeprom(_fusionChip.Eeprom);


            //4) Force Mode Change
            if ((_changesDetected & (eCHANGES_DETECTED.MODE_CONTROL | eCHANGES_DETECTED.MODE_VALUE)) > 0)
            {
              // Requires a MODE_CONTROL or MODE_VALUE flag in the second pass.
              _fusionChip.PIFCommands.UpdateModeCache();
            }

          }
          break;

        case eAPPLY_CHANGES_STRATEGY.AUDIBLE_PROG_RELATED_VALUES:
          {
            ApplyProgramChanges(_fusionChip.ChipStatus.Program, true);
          }
          break;

        case eAPPLY_CHANGES_STRATEGY.EVALUATE_ONLY:
          {
            //1) Test of all changes for the current program excluding effects setting audible only
            ComputeChanges(audibleProg, false);
          }
          break;

        case eAPPLY_CHANGES_STRATEGY.EVALUTATE_ONLY_AUDIBLE:
          {
            //1) Test of all changes for the current program excluding effects setting audible only
            ComputeChanges(audibleProg, true);
          }
          break;

        case eAPPLY_CHANGES_STRATEGY.AUDIBLE_ONLY:
          {
            _fusionChip.WriteRam();
          }
          break;

        case eAPPLY_CHANGES_STRATEGY.SIGNATURE_EFFECTS:
          {
            List<String> signatureEffect = this.GetSignatureEffects();
            ComputeChanges(_fusionChip.ChipStatus.Program, false, signatureEffect);
            EffectListToChip(signatureEffect);
            _fusionChip.WriteEeprom(_fusionChip.Eeprom);
          }
          break;

        case eAPPLY_CHANGES_STRATEGY.PERSISTENT_CONNECTED_STATE:
          {
            List<string> list = this.GetPersistentConnectedStateEffects();
            // With no list from the subclass, nothing is computed or written.
            if (list != null)
            {
              ComputeChanges(_fusionChip.ChipStatus.Program, false, list);
              EffectListToChip(list);
              _fusionChip.WriteEeprom(_fusionChip.Eeprom);
            }
          }
          break;

        default:
          // Any strategy not listed is handled as a full change write followed by reactivation of
          // the current program.
          _fusionChip.WriteChanges();
          _fusionChip.PIFCommands.ActivateProgram(_fusionChip.ChipStatus.Program);
          break;
      }
    }


    /// <summary>
    /// Apply all changes inside the specifified program
    /// </summary>
    public virtual void ApplyProgramChanges(int programNumber, bool makeAudible)
    {
      // Both the EEPROM write and the audible paths require at least one effect in the program; an
      // empty program only gets the early-gain check.
      bool effectPresent = false;

      _activateProgram = false;

      if (Log.IsDebugEnabled)
      {
        Log.DebugFlow("Apply program changes {0}, program number= {1} (make audible = {2})",
                      _fusionChip.SideText,
                      programNumber.ToString(),
                      makeAudible.ToString());
      }

      // With no effects, ComputeChanges does not run and _changesDetected keeps the value from the
      // previous pass.
      if (_fusionChip.Programs[programNumber].EffectList.Count > 0)
      {
        effectPresent = true;
        //1) Test of all changes for the program in the chip
        ComputeChanges(programNumber, true);
      }

      if (makeAudible == false)
      {
        //2) Update the program image in simulation chip (EEPROM) or store directly in the chip in active mode
        //For the moment just store in EEPROM not audible. This improve the application speed.

        //Test Programs & effects changes
        if ((effectPresent == true) &&
            (_changesDetected != eCHANGES_DETECTED.NO_CHANGE))
        {
          _fusionChip.Programs[programNumber].EffectsToChip();
          _fusionChip.WriteEeprom(_fusionChip.Eeprom);

          if ((_changesDetected & (eCHANGES_DETECTED.NOT_AUDIBLE_PROG_CONTROL | eCHANGES_DETECTED.NOT_AUDIBLE_MODE_CONTROL)) > 0)
          {
            _fusionChip.PIFCommands.UpdateModeCache();
          }
        }
      }


      // No audible program change in this pass. A previous gain-only early write is then completed
      // by forcing every FREEZE_GAIN effect of the current program to RAM.
      if ((_changesDetected & (eCHANGES_DETECTED.AUDIBLE_PROG_CONTROL | eCHANGES_DETECTED.AUDIBLE_PROG_VALUE | eCHANGES_DETECTED.AUDIBLE_GAIN | eCHANGES_DETECTED.AUDIBLE_MODE_VALUE | eCHANGES_DETECTED.AUDIBLE_MODE_CONTROL)) == 0)
      {
        if (makeAudible == true &&
            _earlyAudibleGain == true &&
            programNumber == _fusionChip.ChipStatus.Program)
        {
          MakeAudibleProgramGainEffectForce(programNumber);
          _earlyAudibleGain = false;
        }
      }


      //3) Make audible changes 
      if (makeAudible == true)
      {
        //Test Programs & effects changes
        if ((effectPresent == true) &&
            (_changesDetected != eCHANGES_DETECTED.NO_CHANGE))
        {
          //If there is only the program gain to change, make early audible changes if possible.
          //The other audible changes must wait for the next audibility opportunity.
          if ((_changesDetected & eCHANGES_DETECTED.AUDIBLE_GAIN) > 0 &&
              (_changesDetected & (eCHANGES_DETECTED.AUDIBLE_PROG_CONTROL | eCHANGES_DETECTED.AUDIBLE_PROG_VALUE | eCHANGES_DETECTED.AUDIBLE_MODE_VALUE | eCHANGES_DETECTED.AUDIBLE_MODE_CONTROL)) == 0 &&
              programNumber == _fusionChip.ChipStatus.Program)
          {
            // Fast path: only the gain of the current program changed. Gain is frozen, written to
            // RAM, then unfrozen, with no program activation. The other changes wait for a later
            // opportunity.
            MakeAudibleProgramGainEffectChanges(programNumber, true);
            _earlyAudibleGain = true;
          }
          else
          {
            // Fading is always disabled for a full apply. A mode change is added only if some
            // effect asked for one.
            eAUDIBLE_CONDITION audibleCondition = eAUDIBLE_CONDITION.DISABLE_FADING;

            if ((_changesDetected & eCHANGES_DETECTED.PROG_FORCE_MODE_CHANGE) > 0)
            {
              audibleCondition |= eAUDIBLE_CONDITION.FORCE_MODE_CHANGE;
            }

            if ((_changesDetected & eCHANGES_DETECTED.PST_TABLE) > 0)
            {
              (_fusionChip.IAllPrograms as AllPrograms).UpdatePst();
            }

            //Test Programs & effects changes
            if ((_changesDetected & (eCHANGES_DETECTED.AUDIBLE_PROG_CONTROL | eCHANGES_DETECTED.AUDIBLE_PROG_VALUE | eCHANGES_DETECTED.AUDIBLE_GAIN | eCHANGES_DETECTED.AUDIBLE_MODE_VALUE | eCHANGES_DETECTED.AUDIBLE_MODE_CONTROL)) > 0)
            {
              _fusionChip.Programs[programNumber].EffectsToChip();
              // Writing program effects requires a reactivation afterwards. The flag also tells
              // RestoreAfterMakeAudible not to re-enable fading itself.
              _activateProgram = true;

              PrepareToMakeAudible(audibleCondition);
              // Written after PrepareToMakeAudible, so the device is already frozen, muted or
              // fade-disabled as required when the new image lands.
              _fusionChip.WriteEeprom(_fusionChip.Eeprom);
            }

            //Update mode cache
            if ((_changesDetected & (eCHANGES_DETECTED.NOT_AUDIBLE_PROG_CONTROL | eCHANGES_DETECTED.NOT_AUDIBLE_MODE_CONTROL)) > 0)
            {
              _activateProgram = true;

              PrepareToMakeAudible(audibleCondition);
              _fusionChip.PIFCommands.UpdateModeCache();
            }

            if (_activateProgram == true)
            {
              // Activation applies the written image. The early-gain state is then out of date.
              _fusionChip.Programs[programNumber].ActivateProgram();
              _earlyAudibleGain = false;
            }

            // Always paired with the prepare calls above, even when neither write branch ran.
            RestoreAfterMakeAudible();
          }
        }
      }
    }


    /// <summary>
    /// Applies one step from the front of the change list and returns how many remain, so the
    /// caller loops until zero. While mode flags are pending, each call writes all mode effects and
    /// recomputes the list instead of popping an entry.
    /// </summary>
    public virtual int ApplyNextChanges()
    {
      if (_effectChangeList.Count > 0)
      {
        //trick we suppose that the yamaha mode applied are the same for the "main program only" or when "make audible" per priority change.
        //So we do not update this unique mode cache if one effect is changed in the list, We do it in all cases once, when ChangeMode are in the beginning of the list
        if ((_changesDetected & (eCHANGES_DETECTED.MODE_CONTROL | eCHANGES_DETECTED.MODE_VALUE)) > 0)
        {
          ModeChangesToChip();
          _fusionChip.WriteEeprom(_fusionChip.Eeprom);
          // The mode cache has to be refreshed after the EEPROM write so it reads the new mode
          // data.
          _fusionChip.PIFCommands.UpdateModeCache();

          //recompute changes after each mode changes
          ComputeChanges(_fusionChip.ChipStatus.Program, false);
        }
        else
        {
          Effect effect = _effectChangeList[0];
          // The effect is copied to the chip image and the EEPROM written before its current state
          // goes to the chip, then it is removed from the list.
          effect.CopyToChip();

          _fusionChip.WriteEeprom(_fusionChip.Eeprom);


          if ((Globals.LogFlags & eLOG_FLAGS.CHANGES) > 0 &&
              Log.IsDebugEnabled)
          {
            Log.DebugFlow(" Apply Next change({0})  Prog={1} Env={2}: Effect={3} State={4} {5}",
                          _effectChangeList.Count.ToString(),
                          effect.ProgramNumber,
                          effect.Environment.ToString(),
                          effect.EffectName,
                          effect.GetCurrentState(),
                          _fusionChip.SideText);
          }

          effect.GetEffectState(effect.GetCurrentState()).CopyStateToChip();
          _effectChangeList.Remove(_effectChangeList[0]);
        }
      }
      else
      {
        if ((Globals.LogFlags & eLOG_FLAGS.CHANGES) > 0 &&
            Log.IsDebugEnabled)
        {
          Log.DebugFlow(@" Apply Next change : No changes in list({0})",
                        _effectChangeList.Count.ToString());
        }
      }

      if (_effectChangeList.Count == 0)
      {
        // With an empty list there is no pending early gain to complete.
        _earlyAudibleGain = false;
      }

      return (_effectChangeList.Count);
    }



    #region PRIVATE FUNCTIONS



    /// <summary>
    /// Writes only effects that are both in the pending change list and named in EffectList.
    /// Unchanged named effects are not written, and the EEPROM is not written here. EffectList must
    /// not be null.
    /// </summary>
    private void EffectListToChip(List<string> EffectList)
    {
      if ((Globals.LogFlags & eLOG_FLAGS.CHANGES) > 0 &&
          Log.IsDebugEnabled)
      {
        Log.DebugFlow("Store effects changes from effect list {0}",
                      _fusionChip.SideText);
      }

      foreach (Effect effect in _effectChangeList)
      {
        if (EffectList.Contains(effect.EffectName))
        {
          if ((Globals.LogFlags & eLOG_FLAGS.CHANGES) > 0 &&
              Log.IsDebugEnabled)
          {
            Log.DebugFlow("Effect={0} State={1} to chip layout {2}",
                          effect.EffectName,
                          effect.GetCurrentState(),
                          _fusionChip.SideText);
          }

          effect.GetEffectState(effect.GetCurrentState()).CopyStateToChip();
        }
      }
    }


    /// <summary>
    /// Store all Programs & effect changes in the chip layout
    /// Operation to do for any changes 
    /// </summary>
    private void AllProgramsEffectsToChip()
    {
      if (Log.IsDebugEnabled)
      {
        Log.DebugFlow("Store programs effects changes {0}",
                      _fusionChip.SideText);
      }

      foreach (int programIt in (_fusionChip.IAllPrograms as AllPrograms).ProgramsWithEffects)
      {
        _fusionChip.Programs[programIt].EffectsToChip();
      }

      // A full program rewrite supersedes any early gain write still pending.
      _earlyAudibleGain = false;
    }


    /// <summary>
    /// Store all Miscellaneous effect changes in the chip layout
    /// </summary>
    private void MiscellaneousEffectsToChip()
    {
      if (Log.IsDebugEnabled)
      {
        Log.DebugFlow("Store Miscellaneous effects changes {0}",
                      _fusionChip.SideText);
      }

      foreach (Effect effectIt in _effectChangeList)
      {
        if (effectIt.EffectType == eRegionType.MISC)
        {
          if ((Globals.LogFlags & eLOG_FLAGS.CHANGES) > 0 &&
              Log.IsDebugEnabled)
          {
            Log.DebugFlow("Effect={0} State={1} to chip layout {2}",
                          effectIt.EffectName,
                          effectIt.GetCurrentState(),
                          _fusionChip.SideText);
          }

          effectIt.GetEffectState(effectIt.GetCurrentState()).CopyStateToChip();
        }
      }
    }


    /// <summary>
    /// Writes GLOB effects from the change list. With audibleOnly set, only NEVER_AUDIBLE effects
    /// are written. Returns the number of effects written.
    /// </summary>
    private int ProgramIndependentEffectsToChip(bool audibleOnly)
    {
      int nbChanges = 0;
      
      if (Log.IsDebugEnabled)
      {
        Log.DebugFlow("Store program independent effects changes {0}",
                      _fusionChip.SideText);
      }

      foreach (Effect effectIt in _effectChangeList)
      {
        if (effectIt.EffectType == eRegionType.GLOB)
        {
          if (effectIt.EffectInfo.Audibility != eAUDIBILITY.NEVER_AUDIBLE &&
              audibleOnly == true)
          {
            //Here if audible only do nothing
          }
          else
          {
            //Here if not audible only or if audible only update the audible value

            nbChanges += 1;

            if ((Globals.LogFlags & eLOG_FLAGS.CHANGES) > 0 &&
                Log.IsDebugEnabled)
            {
              Log.DebugFlow("Effect={0} State={1} to chip layout {2}",
                            effectIt.EffectName,
                            effectIt.GetCurrentState(),
                            _fusionChip.SideText);
            }

            effectIt.GetEffectState(effectIt.GetCurrentState()).CopyStateToChip();
          }
        }
      }

      return (nbChanges);
    }


    /// <summary>
    /// Make program independent effects changes audible
    /// </summary>
    private void MakeAudibleProgramIndependentEffectsChanges()
    {
      if (Log.IsDebugEnabled)
      {
        Log.DebugFlow("Make audible program independent effects changes {0}",
                      _fusionChip.SideText);
      }

      // Only GLOB effects that can be audible pass this filter; NEVER_AUDIBLE effects are skipped.
      foreach (Effect effectIt in _effectChangeList)
      {
        if (effectIt.EffectType == eRegionType.GLOB &&
            effectIt.EffectInfo.Audibility != eAUDIBILITY.NEVER_AUDIBLE)
         {
           if (Log.IsDebugEnabled)
           {
             Log.DebugFlow("Make effect {0} {1} {2}",
                        effectIt.EffectName,
                        effectIt.EffectInfo.Audibility.ToString(),
                        _fusionChip.SideText);
           }

           // Prepare flags stop freeze, mute and mode change from repeating across loop
           // iterations. A single restore after the loop undoes them all.
           PrepareToMakeAudible(effectIt.EffectInfo.AudibilityCondition);

           if (effectIt.EffectInfo.Audibility == eAUDIBILITY.AUDIBLE_ONLY)
           {
             effectIt.GetEffectState(effectIt.GetCurrentState()).MakeStateAudibleOnly();
           }
           else
           {
            //This case should never occurs since program independant effects are no longer updatable
            //but in fixed mode
             effectIt.GetEffectState(effectIt.GetCurrentState()).MakeStateAudible();
           }
         }
      }

      RestoreAfterMakeAudible();
    }


    /// <summary>
    /// Make effects changes in the main program audible
    /// </summary>
    /// <param name="programNumber"></param>
    private void MakeAudibleProgramGainEffectChanges(int programNumber, bool audibleOnly)
    {
      // The list collects the attributes but is not passed on; WriteRam writes from the chip
      // image.
      AttributeList attributeList = new AttributeList();
      attributeList.Clear();

      Log.DebugFlow("Make audible program {0} gain {1}",
                    programNumber,
                    _fusionChip.SideText);

      //Store only the audible values in RAM then freeze gain operation is performed
      //because gain have to be freeze when audible value are modified
      PrepareToMakeAudible(eAUDIBLE_CONDITION.FREEZE_GAIN);

      foreach (Effect effectIt in _effectChangeList)
      {
        // Only FREEZE_GAIN program effects of this program; other pending changes stay in the
        // list.
        if (effectIt.ProgramNumber == programNumber)
        {
          if (effectIt.EffectType == eRegionType.PROG &&
              (effectIt.EffectInfo.AudibilityCondition & eAUDIBLE_CONDITION.FREEZE_GAIN) > 0)
          {
            Log.DebugFlow("Make effect audible {0} {1} {2}",
                          effectIt.EffectName,
                          effectIt.EffectInfo.Audibility.ToString(),
                          _fusionChip.SideText);

            EffectState state = effectIt.GetIEffectState(effectIt.GetCurrentState()) as EffectState;
            if (audibleOnly == true)
            {
              //Add audible attributes to the list including
              //-EEPROM values for possibles sequencable effects with direct forcing during normal operation
              //-RAM values for programs or effect directly declared audible non sequencable effects 
              //The list will be used for ultimate simultaneous write of the attributes list in the RAM.
              //During phase reversal only the first attribute is kept for the Input Mix volume effect
              state.AddAudibleAttributesInList(attributeList, true, eMEMORY_TYPE.EEPROM);
            }
            else
            {
              state.MakeStateAudible();
            }
          }
        }
      }

      if (audibleOnly == true)
      {
        // With audibleOnly set, a single RAM write applies every collected attribute at once.
        _fusionChip.WriteRam();
      }

      RestoreAfterMakeAudible();
    }


    /// <summary>
    /// Make effects changes in the main program audible
    /// </summary>
    /// <param name="programNumber"></param>
    private void MakeAudibleProgramGainEffectForce(int programNumber)
    {
      AttributeList attributeList = new AttributeList();
      attributeList.Clear();

      Log.DebugFlow("Force make gain audible program {0} {1}",
                    programNumber,
                    _fusionChip.SideText);

      //Store only the audible values in RAM then freeze gain operation is performed
      //because gain have to be freeze when audible value are modified
      PrepareToMakeAudible(eAUDIBLE_CONDITION.FREEZE_GAIN);

      foreach (string effectNameIt in _fusionChip.IAllPrograms.GetIProgram(programNumber).EffectNameList)
      {
        // A null result, or an effect that is not an Effect, would throw on the next line.
        Effect effectIt = _fusionChip.IAllPrograms.GetIProgram(programNumber).GetIEffect(effectNameIt) as Effect;
        if (effectIt.EffectType == eRegionType.PROG &&
            (effectIt.EffectInfo.AudibilityCondition & eAUDIBLE_CONDITION.FREEZE_GAIN) > 0)
        {
          Log.DebugFlow("Make effect audible {0} {1} {2}",
                        effectIt.EffectName,
                        effectIt.EffectInfo.Audibility.ToString(),
                        _fusionChip.SideText);

          EffectState state = effectIt.GetIEffectState(effectIt.GetCurrentState()) as EffectState;
          //Add audible attributes to the list including
          //-EEPROM values for possibles sequencable effects with direct forcing during normal operation
          //-RAM values for programs or effect directly declared audible non sequencable effects 
          //The list will be used for ultimate simultaneous write of the attributes list in the RAM.
          //During phase reversal only the first attribute is kept for the Input Mix volume effect
          state.AddAudibleAttributesInList(attributeList, true, eMEMORY_TYPE.EEPROM);

        }
      }

      _fusionChip.WriteRam();

      RestoreAfterMakeAudible();
    }


    /// <summary>
    /// Undoes PrepareToMakeAudible: asynchronous reads are re-enabled, the device mute is brought
    /// back to the requested Muted state, fading is restored unless a program activation takes care
    /// of it, and gain is unfrozen. All "done" flags end up cleared.
    /// </summary>
    private void RestoreAfterMakeAudible()
    {
      if (_fusionChip.ChipStatus.TemporyAsssyncReadDisable == true)
      {
        _fusionChip.ChipStatus.TemporyAsssyncReadDisable = false;
      }

      // Mute is resynchronised in both directions, because a MUTE condition may have muted a
      // device the user wanted unmuted.
      if ((_fusionChip.IGeneralPurpose as GeneralPurpose).Muted == true &&
          _fusionChip.ChipStatus.Mute == false)
      {
        (_fusionChip.IGeneralPurpose as GeneralPurpose).DoMute(true);
      }

      if ((_fusionChip.IGeneralPurpose as GeneralPurpose).Muted == false &&
          _fusionChip.ChipStatus.Mute == true)
      {
        (_fusionChip.IGeneralPurpose as GeneralPurpose).DoMute(false);
      }

      if (_activateProgram == false &&
          _disableEnvironmentFadingDone == true)
      {
        if ((Globals.LogFlags & eLOG_FLAGS.CHANGES) > 0 &&
            Log.IsInfoEnabled)
        {
          Log.Information("Enable fading {0}", _fusionChip.SideText);
        }

        // Fading is re-enabled only when this handler disabled it and no program activation
        // follows.
        _fusionChip.Programs[_fusionChip.ChipStatus.Program].GetEffect("EnvironmentDetection").GetEffectState("Detection_On_Triggering_On").MakeStateAudibleOnly();
      }

      _disableEnvironmentFadingDone = false;
      _forceModeChangeDone = false;
      _activateProgram = false;

      if (_freezeGainDone == true)
      {
        (_fusionChip.IGeneralPurpose as GeneralPurpose).FreezeGain(false);
      }

      _freezeGainDone = false;
    }


    /// <summary>
    /// Stops asynchronous reads during the update, then applies each requested condition at most
    /// once until RestoreAfterMakeAudible. Repeated calls with the same condition are no-ops.
    /// </summary>
    private void PrepareToMakeAudible(eAUDIBLE_CONDITION audibleCondition)
    {
      if (_fusionChip.ChipStatus.TemporyAsssyncReadDisable == false)
      {
        _fusionChip.ChipStatus.TemporyAsssyncReadDisable = true;
      }

      //Disable environment fading before activating the program
      if ((audibleCondition & eAUDIBLE_CONDITION.DISABLE_FADING) > 0)
      {
        if (_disableEnvironmentFadingDone == false)
        {
          if ((Globals.LogFlags & eLOG_FLAGS.CHANGES) > 0 &&
              Log.IsInfoEnabled)
          {
            Log.Information("Disable fading {0}", _fusionChip.SideText);
          }
          // Acts on the EnvironmentDetection effect of the current chip program, whatever program
          // is being changed.
          _fusionChip.Programs[_fusionChip.ChipStatus.Program].GetEffect("EnvironmentDetection").GetEffectState("Detection_Off_Triggering_Off").MakeStateAudibleOnly();
        }

        // Set even when fading was already off, so restore knows to re-enable it.
        _disableEnvironmentFadingDone = true;
      }

      //If mute is set, mute the chip before activating program changes
      if ((audibleCondition & eAUDIBLE_CONDITION.MUTE) > 0 &&
          _fusionChip.ChipStatus.Mute == false)
      {
        (_fusionChip.IGeneralPurpose as GeneralPurpose).DoMute(true);
      }

      //Freze gain before activating a program if there are changes in audible gain
      if ((audibleCondition & eAUDIBLE_CONDITION.FREEZE_GAIN) > 0 &&
          _freezeGainDone == false)
      {
        (_fusionChip.IGeneralPurpose as GeneralPurpose).FreezeGain(true);
        _freezeGainDone = true;
      }

      //When we must force a mode change we force just once
      //We apply a PLL to PLL mode change, and for controlled by programs effects we modified a volume for instance.
      //Force mode change is handle by isolated effects like clipping, EnvironmentDetection or mode control
      if ((audibleCondition & eAUDIBLE_CONDITION.FORCE_MODE_CHANGE) > 0 &&
          _forceModeChangeDone == false)
      {
        (_fusionChip.IGeneralPurpose as GeneralPurpose).ForceModeChange();
        _forceModeChangeDone = true;
      }
    }


    /// <summary>
    /// Copies every MODE effect in the list but does not remove any. ApplyNextChanges recomputes
    /// the list afterwards.
    /// </summary>
    private void ModeChangesToChip()
    {
      foreach (Effect effectIt in _effectChangeList)
      {
        if (effectIt.EffectType == eRegionType.MODE)
        {
          effectIt.CopyToChip();

          if ((Globals.LogFlags & eLOG_FLAGS.CHANGES) > 0 &&
              Log.IsDebugEnabled)
          {
            Log.DebugFlow(" Apply Next change({0})  Prog={1} Env={2}: Effect={3} State={4} {5}",
                          _effectChangeList.Count.ToString(),
                          effectIt.ProgramNumber,
                          effectIt.Environment.ToString(),
                          effectIt.EffectName,
                          effectIt.GetCurrentState(),
                          _fusionChip.SideText);
          }
        }
      }
    }
    #endregion
  }
}
