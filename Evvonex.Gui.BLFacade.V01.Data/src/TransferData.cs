/*
 * Wraps a per-side transfer machine behind a GUI data object. Each side's configuration is fetched
 * lazily and cached, a transfer runs from the chosen source side, and the result text is parsed
 * from XML into a result object. Item ids are translated both ways through a fixed map between
 * machine ids and localization token ids. The parsed result sits in a static field, so the Result
 * property of every instance returns whatever was parsed last.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Evvonex.Bl.Fittinghelper.Hisystemtransfer;
using Evvonex.Common;
using Evvonex.Gui.BLFacade;
using Evvonex.Gui.Common;
using Evvonex.Gui.BLFacade.V01;
using Evvonex.Lib.Common;
using Evvonex.Lib.Localization;

namespace Evvonex.Gui.BLFacade.V01.Data {
  public class TransferData:BaseData, ITransferData {
    /// <summary>
    /// Shared by all instances and replaced on each parse, so results from different instances
    /// overwrite each other.
    /// </summary>
    static TransferSettingsResultInfo _result;   // NOTE: Used by reference in 'GetParsedTransferResult'.
    /// <summary>
    /// Stays false until TransferFromSourceSide runs, and only that method sets it.
    /// </summary>
    bool _isHiTransferSuccessful;
    /// <summary>
    /// Item1 is the machine item id and Item2 the token id, and lookups search whichever column
    /// they need. For an id that is not listed, Find returns null and the following Item access
    /// throws.
    /// </summary>
    static readonly List<Tuple<string,string>> _transferIdMap = new List<Tuple<string,string>> {
      Tuple.Create ("GainAndFeatures", Tokens.LBL_RL_TRANSFER_GAIN_AND_FEATURE.Id),
      Tuple.Create ("GainOnly", Tokens.LBL_RL_TRANSFER_GAIN_ONLY.Id),
      Tuple.Create ("FeaturesOnly", Tokens.LBL_RL_TRANSFER_FEATURES_ONLY.Id)
    };
    /// <summary>
    /// Both sides are preset to null so indexing never throws a missing-key exception; null means
    /// the configuration has not been fetched yet.
    /// </summary>
    readonly IDictionary<Side, IHITransferConfiguration> _blTransferConfigurations 
      = new Dictionary<Side, IHITransferConfiguration> {
        { Evvonex.Common.Side.LEFT, null },
        { Evvonex.Common.Side.RIGHT, null }
      };

    /// <summary>
    /// Holds the latest transfer result for each source side; TransferFromSourceSide disposes and
    /// replaces it.
    /// </summary>
    readonly IDictionary<Side, IHITransferResult> _blTransferResult
      = new Dictionary<Side, IHITransferResult> {
        { Evvonex.Common.Side.LEFT, null },
        { Evvonex.Common.Side.RIGHT, null }
      };

    /// <summary>
    /// The source side is read from the right-side configuration, so that configuration must be
    /// obtainable when the object is constructed.
    /// </summary>
    public TransferData (SessionNode session) : base (session) {
      var blHiTransferConfiguration = GetHiTransferConfiguration (Side.RIGHT);   // Note: Starting side is always 'Right'.
      SourceSide = blHiTransferConfiguration.GetSourceSide();
    }

    /// <summary>
    /// Releases the cached configuration and result for both sides before the base cleanup runs.
    /// </summary>
    protected override void DoDisposeManagedResources () {
      foreach (var side in Sides.Both) {
        var blTransferConfiguration = _blTransferConfigurations [side];
        BaseData.DisposeSafely (ref blTransferConfiguration);
        var blTransferResult = _blTransferResult [side];
        BaseData.DisposeSafely (ref blTransferResult);
      }
      base.DoDisposeManagedResources();
    }

    /// <summary>
    /// Asks the source side's configuration for its item list and rewrites each entry to its token
    /// id. It then wraps the list in one group band whose selection comes from SelectedItemId.
    /// </summary>
    public List<ISingleGroupBand> GetSelectableItems (string groupId) {
      var blHiTransferConfiguration = GetHiTransferConfiguration (SourceSide);
      var itemIds = blHiTransferConfiguration.GetSelectableItemList();
      for (var i = 0;  i < itemIds.Count;  i++) {
        var blId = itemIds [i];
        itemIds [i] = _transferIdMap.Find (t => t.Item1 == blId).Item2;
      }
      var groupComposition = new Group (groupId, null, false, itemIds, true, false, null);
      var fittingSingleGroupBand = new SingleGroupBand (groupComposition);
      fittingSingleGroupBand.Group.SelectedItemId = SelectedItemId;
      return new List<ISingleGroupBand> {fittingSingleGroupBand};
    }

    /// <summary>
    /// Runs the transfer from SourceSide, stores the result and parses its details into the shared
    /// static result. Success means at least one item reached the opposite side.
    /// </summary>
    public bool TransferFromSourceSide() {
      // NOTE: (Dispose any previous result to truly achieve side-by-side)
      if (_blTransferResult [SourceSide] != null)
        _blTransferResult [SourceSide].Dispose();

      var blHiTransferConfiguration = GetHiTransferConfiguration (SourceSide);
      var blHiTransferResult = SessionData.BlHiTransferMachine.TransferFrom (blHiTransferConfiguration);
      _blTransferResult [SourceSide] = blHiTransferResult;
      GetParsedTransferResult (blHiTransferResult, true);
      // For example, with SourceSide LEFT this checks what arrived on RIGHT.
      _isHiTransferSuccessful = _blTransferResult [SourceSide].AnyItemTransferred (Sides.Other (SourceSide));
      return _isHiTransferSuccessful;
    }

    public Side SourceSide {
      get;
      set;
    }

    /// <summary>
    /// The getter maps the machine's current selection to a token id. The setter maps back the
    /// other way and fetches any configuration that is not cached yet.
    /// </summary>
    public string SelectedItemId {
      get {
        var blHiTransferConfiguration = GetHiTransferConfiguration (SourceSide);
        var blId = blHiTransferConfiguration.GetSelectedItem();
        return _transferIdMap.Find (t => t.Item1 == blId).Item2;
      }

      set {
        // A token id missing from the map makes Find return null, and the Item1 access throws.
        var blId = _transferIdMap.Find (t => t.Item2 == value).Item1;
        foreach (var side in Sides.Both) {   // NOTE: On both sides, in case that gets changed later.
          var blHiTransferConfiguration = GetHiTransferConfiguration (side);
          blHiTransferConfiguration.SetSelectedItem (blId, false);
        }
      }
    }

    public bool WasTransferSuccessful {
      get {
        return _isHiTransferSuccessful;
      }
    }

    public ITransferSettingsResultInfo Result {
      get { return _result; }
    }

    /// <summary>
    /// Builds a new result on each call, and the success flag is always set. Empty text returns the
    /// result with only that flag set. With includeDetails the details text is parsed, otherwise
    /// the summary. A missing WhatToTransfer, Gain or Features element yields null, and the later
    /// attribute reads then throw.
    /// </summary>
    internal static ITransferSettingsResultInfo GetParsedTransferResult (IHITransferResult hiTransferResult, bool includeDetails) {
      _result = new TransferSettingsResultInfo {
        IsTransferSettingsSuccessful = hiTransferResult.IsSuccessful()
      };
      var transferResult = includeDetails ? hiTransferResult.GetDetails() : hiTransferResult.GetSummary();
      if (String.IsNullOrEmpty (transferResult))
        return _result;

      // NOTE: XML input (transferResult) is assumed to look like defined in BL_ToFitting_TransferNode.docx.

      var transferResultXml = new XmlDocument();
      // With no resolver, loading does not fetch external DTDs or entities.
      transferResultXml.XmlResolver = null;
      transferResultXml.LoadXml (transferResult);
      var whatToTransferElem = transferResultXml.SelectSingleNode ("/InfoTree/WhatToTransfer") as XmlElement;
      var gainElem = whatToTransferElem.SelectSingleNode ("Gain") as XmlElement;
      var featuresElem = whatToTransferElem.SelectSingleNode ("Features") as XmlElement;

      // TransferToBothApps / TransferToBothApps.PhoneAids
      foreach (var side in Sides.Both) {
        // Attribute names are the lowercased side names, for example LEFT becomes "left".
        var sideAttributeValue = side.ToString().ToLower();
        // Only the exact value "1" counts. Flags are OR-combined, so a 1 on both sides gives LEFT
        // | RIGHT.
        if (gainElem.GetAttribute (sideAttributeValue) == "1")
          _result.GainToBeTransferred |= side;   // NOTE: If we are still in the loop it doesn't matter.
        if (featuresElem.GetAttribute (sideAttributeValue) == "1")
          _result.FeaturesToBeTransferred |= side;   // NOTE: If we are still in the loop it doesn't matter.
      }

      // ProgramAssignments / SlotsData // NOTE: Not hearing program related TransferSettings requests.
      var programAssignmentElems = transferResultXml.SelectNodes ("//ProgramAssignment");
      // The "//" path matches ProgramAssignment elements at any depth; for a repeated slotId, the
      // last one wins.
      foreach (XmlElement programAssignmentElem in programAssignmentElems) {
        var crossSlotId = programAssignmentElem.GetAttribute ("slotId");
        var templateId = programAssignmentElem.GetAttribute ("template");
        _result.ProgramAssignments [crossSlotId] = templateId;
      }

      // FeaturesData / SlotsData
      var globalFeaturesElem = transferResultXml.SelectSingleNode ("/InfoTree/Features") as XmlElement;
      // Each side is parsed into GlobalFeatures; a missing Features element is skipped inside
      // ParseFeaturesElem.
      foreach (var side in Sides.Both)
        ParseFeaturesElem (side, globalFeaturesElem, _result.GlobalFeatures);

      // SlotsData
      var slotElems = transferResultXml.SelectNodes ("//Slot");
      // Every Slot at any depth is keyed by its slotId.
      foreach (XmlElement slotElem in slotElems) {
        var crossSlotId = slotElem.GetAttribute ("slotId");
        var gainTransferredElem = slotElem.SelectSingleNode ("GainTransferred") as XmlElement;
        var slotFeaturesElem = slotElem.SelectSingleNode ("Features") as XmlElement;
        foreach (var side in Sides.Both) {
          var sideAttributeValue = side.ToString().ToLower();
          // Without a GainTransferred element, the gain entry for that side is left untouched; any
          // value other than "1" is stored as false.
          if (gainTransferredElem != null) {
            var gainTransferredElemValue = gainTransferredElem.GetAttribute (sideAttributeValue);
            _result.Slots [crossSlotId].GainTransferred [side] = (gainTransferredElemValue == "1") ? true : false;
          }
          ParseFeaturesElem (side, slotFeaturesElem, _result.Slots [crossSlotId].Features);
        }
      }
      return _result;
    }

    /// <summary>
    /// Reads the side's transfer state case-insensitively, and a value that does not parse leaves
    /// the features unchanged. NotWanted records the state but skips the Feature list. For each
    /// Feature, the side's import result is stored, and a state id is kept only when the result is
    /// NotAvailable.
    /// </summary>
    static void ParseFeaturesElem (Side side, XmlElement featuresElem, TransferSettingsResultInfo.IFeatures features) {
      if (featuresElem != null) {
        var sideAttributeValue = side.ToString().ToLower();
        var transferStateValue = featuresElem.GetAttribute (sideAttributeValue);
        TransferSettingsResultInfo.TransferState transferState;
        if (Enum.TryParse (transferStateValue, true, out transferState)) {
          features.TransferStates [side] = transferState;
          if (transferState != TransferSettingsResultInfo.TransferState.NotWanted) {
            var featureElems = featuresElem.SelectNodes ("Feature");
            foreach (XmlElement featureElem in featureElems) {
              var featureId = featureElem.GetAttribute ("featureId");
              // The state id comes from a side-prefixed attribute, for example "leftStateId".
              var stateIdValue = featureElem.GetAttribute (sideAttributeValue + "StateId");
              var importResultValue = featureElem.GetAttribute (sideAttributeValue);
              TransferSettingsResultInfo.FeatureImportResult importResult;
              if (Enum.TryParse (importResultValue, true, out importResult)) {
                features [featureId].ImportResult [side] = importResult;
                if (importResult == TransferSettingsResultInfo.FeatureImportResult.NotAvailable)
                  features [featureId].StateId [side] = stateIdValue;
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// Fetches a side's configuration on first use and caches it. A null result is logged and
    /// returned, and because the entry stays null the next call tries again.
    /// </summary>
    IHITransferConfiguration GetHiTransferConfiguration (Side side) {
      if (_blTransferConfigurations [side] == null) {
        Log.DebugFlow ("Retrieving TransferNode Configuration on Side {0} ...", side);
        _blTransferConfigurations [side] = SessionData.BlHiTransferMachine.GetConfiguration (side);
        if (_blTransferConfigurations [side] == null) {
          Log.Error ("BL is unable to create {0} 'TransferConfiguration'! (Note: this is normal during preparation of a dump.)", side);
        }
      }
      return _blTransferConfigurations [side];
    }
  }
}
