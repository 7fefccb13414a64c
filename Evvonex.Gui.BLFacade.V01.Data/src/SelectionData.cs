/*
 * Adapts the business-layer hearing instrument selection to GUI lists and indexes. Family, style
 * and feature ids become filter lists, and the filtered instrument id list becomes tokens that
 * begin with a "none" entry. Per-side selections are translated between GUI indexes (0 = none, n =
 * entry n-1) and BL ids. These lists are built lazily and cached, and a family change or a
 * style/feature toggle clears the instrument caches. Apply, commit and cancel go through the
 * session's selection component and then raise the session's instruments-changed notification.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using Evvonex.Bl.Acousticoptionseditor;
using Evvonex.Bl.Fitting.Graphviewprovider;
using Evvonex.Bl.Fittinghelper.Hisystemtransfer;
using Evvonex.Bl.Hiselection;
using Evvonex.Common;
using Evvonex.Gui.BLFacade.V01;
using Evvonex.Gui.Common;
using Evvonex.Localization;

namespace Evvonex.Gui.BLFacade.V01.Data
{
    /// <summary>
    /// Holds one BL selection object, reacquired on demand, plus cached id lists and GUI lists
    /// derived from it, and keeps them in step as the user filters and picks instruments.
    /// </summary>
    internal class SelectionData : BaseData, ISelectionData, IAcousticOptionsEditorProviderDataInternal, IGraphViewProviderDataInternal
    {
        #region Constructors

        internal SelectionData(SessionNode session)
            : base(session)
        {
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Unsubscribes the handler that BuildList attached to each style and feature group,
        /// skipping lists that were never built, and then disposes the BL selection object.
        /// </summary>
        protected override void DoDisposeManagedResources()
        {
            if (_styles != null)
            {
                foreach (var band in _styles)
                {
                    ((BoolSingleGroupBand)band).Group.StateChanged -= SelectionCriterium_StateChanged;
                }
            }

            if (_features != null)
            {
                foreach (var band in _features)
                {
                    ((BoolSingleGroupBand)band).Group.StateChanged -= SelectionCriterium_StateChanged;
                }
            }

            BaseData.DisposeSafely(ref _blDisposableHISelection);

            base.DoDisposeManagedResources();
        }

        #endregion

        #region ApplicationAPI - ISelectionData

        /// <summary>
        /// Entry 0 is the "all families" label, so GUI entry n corresponds to BlFamilies[n-1];
        /// FamilyIndex and BlHIList use the same offset.
        /// </summary>
        public IList<Token> Families
        {
            get
            {
                if (_families == null)
                {
                    _families = new List<Token>();
                    _families.Add(Tokens.LBL_SEL_ALL_FAMILIES);
                    foreach (var family in BlFamilies)
                    {
                        _families.Add(TranslationHelper.GetToken(family));
                    }
                }

                return _families;
            }
        }

        /// <summary>
        /// Sets FamilyIndex from the family id the BL selection currently reports.
        /// </summary>
        public void PresetFamily()
        {
            PresetFamily(BlHISelection.GetFamilyId());
        }

        /// <summary>
        /// Upper-cases the key and scans from the end of the list. Example: with BlFamilies
        /// ["A","B"] and key "b", the match is at index 1, so FamilyIndex becomes 2. With no match,
        /// FamilyIndex becomes 0, the "all families" entry.
        /// </summary>
        public void PresetFamily(string key)
        {
            key = key.ToUpper();
            for (int index = BlFamilies.Count - 1; index >= 0; --index)
            {
                if (BlFamilies[index] == key)
                {
                    FamilyIndex = index + 1;
                    return;
                }
            }
            FamilyIndex = 0;
        }

        /// <summary>
        /// The setter does not compare with the old value: every assignment drops the cached
        /// instrument lists, but unlike a style/feature toggle it raises no notification.
        /// </summary>
        public int FamilyIndex
        {
            get { return _familyIndex; }
            set
            {
                _familyIndex = value;
                _blHIList = null; // rebuild HI list with new filters
                _hiList = null;
                // Clearing _hiIds as well makes the next GetHIIndex re-read each side's selection
                // from BL, because old indexes point into a list that no longer exists.
                _hiIndexes = null;
                _hiIds = null;
            }
        }

        /// <summary>
        /// Built once with every entry unchecked; entry i corresponds to BlStyles[i], which
        /// BlHIList relies on when reading the check states.
        /// </summary>
        public List<ISingleGroupBand> Styles
        {
            get
            {
                if (_styles == null)
                {
                    _styles = BuildList(BlStyles, false);
                }
                return _styles;
            }
        }

        public List<ISingleGroupBand> Features
        {
            get
            {
                if (_features == null)
                {
                    _features = BuildList(BlFeatures, false);
                }
                return _features;
            }
        }

        /// <summary>
        /// Every band created here subscribes to its group's StateChanged event, so each toggle
        /// invalidates the instrument list; DoDisposeManagedResources removes these subscriptions.
        /// </summary>
        private List<ISingleGroupBand> BuildList(StringCollection ids, bool isChecked)
        {
            List<ISingleGroupBand> list = new List<ISingleGroupBand>();
            foreach (string blId in ids)
            {
                var style = new BoolSingleGroupBand(blId, String.Empty, true, isChecked);
                style.Group.StateChanged += SelectionCriterium_StateChanged;
                list.Add(style);
            }
            return list;
        }

        /// <summary>
        /// Drops the same caches as the FamilyIndex setter, then notifies the session so the GUI
        /// re-reads HearingInstruments and the per-side indexes.
        /// </summary>
        private void SelectionCriterium_StateChanged(object sender, EventArgs e)
        {
            // rebuild HI list with new filters
            _blHIList = null;
            _hiList = null;
            _hiIndexes = null;
            _hiIds = null;


            SessionData.RaiseHearingInstrumentsChanged();
        }

        /// <summary>
        /// Entry 0 is the "no instrument selected" label, so GUI entry n corresponds to
        /// BlHIList[n-1].
        /// </summary>
        public IList<Token> HearingInstruments
        {
            get
            {
                if (_hiList == null)
                {
                    _hiList = new List<Token>();
                    _hiList.Add(Tokens.LBL_SEL_NO_HI_SELECTED);
                    foreach (string hiId in BlHIList)
                    {
                        _hiList.Add(TranslationHelper.GetToken(hiId));
                    }
                }

                return _hiList;
            }
        }

        /// <summary>
        /// Computes and caches the indexes for both sides at once. Example: a side whose BL id sits
        /// at position 2 of BlHIList gets index 3. An id that is set in BL but filtered out of the
        /// current list gets IndexOf -1 + 1 = 0 and is shown as none.
        /// </summary>
        public int GetHIIndex(Side side)
        {
            if (_hiIndexes == null)
            {
                if (_hiIds == null)
                {
                    _hiIds = new Dictionary<Side, string>();
                    foreach (Side tmpSide in Sides.Both)
                    {
                        _hiIds[tmpSide] = BlHISelection.IsSet(tmpSide) ? BlHISelection.Get(tmpSide) : null;
                    }
                }

                _hiIndexes = new Dictionary<Side, int>();
                foreach (Side tmpSide in Sides.Both)
                {
                    if (_hiIds[tmpSide] == null)
                    {
                        _hiIndexes[tmpSide] = 0;
                    }
                    else
                    {
                        _hiIndexes[tmpSide] = BlHIList.IndexOf(_hiIds[tmpSide]) + 1;
                    }
                }
            }

            return _hiIndexes[side];
        }

        /// <summary>
        /// Caches the new index and calls BL only when the resulting id differs from the cached
        /// one. Index 0 clears the side; index n selects BlHIList[n-1]. The return value is BL's
        /// binaural compatibility check when both sides hold an id, and true otherwise.
        /// </summary>
        public bool SetHIIndex(Side side, int index)
        {
            if (_hiIndexes == null)
            {
                // Building the indexes also builds _hiIds, which the lines below read.
                GetHIIndex(side);
            }
            _hiIndexes[side] = index;

            if (index == 0)
            {
                if (_hiIds[side] != null)
                {
                    _hiIds[side] = null;
                    BlHISelection.Clear(side);
                    Log.DebugFlow("HISelection: {0} side cleared", side);
                }
            }
            else
            {
                // An index beyond the filtered list makes this StringCollection access throw.
                string blId = BlHIList[index - 1];
                if (blId != _hiIds[side])
                {
                    // The cached id is stored before the BL call, so it already holds blId if Set
                    // then returns false and the exception is thrown.
                    _hiIds[side] = blId;
                    bool blOK = BlHISelection.Set(side, blId);
                    Log.DebugFlow("HISelection: {0} side set to {1}", side, blId);

                    if (!blOK)
                    {
                        throw new ApplicationException(String.Format("SelectionData.SetHIIndex( {0}, {1} {2} ) failed",
                          side, index, blId));
                    }
                }
            }
            if ((_hiIds[side] != null) && _hiIds[Sides.Other(side)] != null)
            {
                return BlHISelection.IsBinauralCompatible(_hiIds[side], _hiIds[Sides.Other(side)]);
            }

            return true;
        }

        /// <summary>
        /// A side counts as available when its GUI index is nonzero; reading this may trigger the
        /// cache build in GetHIIndex.
        /// </summary>
        public Sides AvailableSides
        {
            get
            {
                Sides result = Sides.None;
                foreach (Side side in Sides.Both)
                {
                    if (GetHIIndex(side) > 0)
                    {
                        result |= (Sides)side;
                    }
                }
                return result;
            }
        }

        public bool CanApplySelection
        {
            get { return BlHISelection.IsValid(); }
        }

        /// <summary>
        /// The apply and the notification both run inside the updater scope. The session is
        /// notified regardless of the result.
        /// </summary>
        public bool ApplySelection()
        {
            using Log.Indenter indenter = Log.GetIndenter("SelectionData.ApplySelection()");
            using (GetUpdater())
            {
                bool res;
                using (Performance.Log("BL.HISelectionComponent.ApplyHISelection"))
                {
                    res = BlHISelectionComponent.ApplyHISelection(BlHISelection);
                }
                SessionData.RaiseHearingInstrumentsChanged();

                return res;
            }
        }

        /// <summary>
        /// CommitSelection -> ApplySelection
        /// </summary>
        public bool CommitSelection()
        {
            using Performance.Scope scope = Performance.GetScope("SelectionData.CommitSelection()");
            // Does the same work as ApplySelection but also appends the result to the performance
            // scope context.
            using (GetUpdater())
            {
                bool res;

                using (Performance.Log("BL.HISelectionComponent.ApplyHISelection()"))
                {
                    res = BlHISelectionComponent.ApplyHISelection(BlHISelection);
                }
                SessionData.RaiseHearingInstrumentsChanged();

                scope.Context += $"  <== {res}";

                return res;
            }
        }

        /// <summary>
        /// CancelSelection -> Cancel current draft
        /// </summary>
        public bool CancelSelection()
        {
            using Performance.Scope scope = Performance.GetScope("SelectionData.CancelSelection()");
            // Discards the current draft through the component, then notifies the session even if
            // cancelling failed.
            using (GetUpdater())
            {
                bool res;
                using (Performance.GetScope("BL.HISelectionComponent.CancelHISelection()"))
                {
                    res = BlHISelectionComponent.CancelHISelection(BlHISelection);
                }
                SessionData.RaiseHearingInstrumentsChanged();

                scope.Context += $"  <== {res}";

                return res;
            }
        }

        public bool ShowHiTransferChoices(Side side)
        {
            return BlHISelection.MustShowHITransferChoice(side);
        }

        /// <summary>
        /// An empty or null BL text yields null, so no intro token is shown.
        /// </summary>
        public Token? GetHiTransferIntro(Side side)
        {
            string text = BlHISelection.GetHITransferChoiceText(side);
            return String.IsNullOrEmpty(text) ? null : (Token?)TranslationHelper.GetToken(text);
        }

        /// <summary>
        /// Returns a single band that lists BL's choice ids and preselects the choice BL currently
        /// reports for the side.
        /// </summary>
        public List<ISingleGroupBand> GetAvailableHiTransferChoices(Side side, string groupId)
        {
            return BuildBand(groupId,
                BlHISelection.GetAvailableHITransferChoices(side),
                BlHISelection.GetSelectedHITransferChoice(side));
        }

        public string GetHiTransferChoiceId(Side side)
        {
            return BlHISelection.GetSelectedHITransferChoice(side);
        }

        public void SetHiTransferChoiceId(Side side, string hiTransferChoiceId)
        {
            BlHISelection.SelectHITransferChoice(side, hiTransferChoiceId);
        }

        // map bl ids to redundant gui ids
        private static readonly List<Tuple<string, string>> _transferIdMap = new List<Tuple<string, string>>
        {
            Tuple.Create("GainAndFeatures", Tokens.LBL_SEL_OPTION_GAIN_AND_FEATURE.Id),
            Tuple.Create("GainOnly", Tokens.LBL_SEL_OPTION_GAIN_ONLY.Id),
        };

        public bool ShowHiTransferSelectableItems(Side side)
        {
            return BlHISelection.MustShowHITransferSelectableItems(side);
        }

        /// <summary>
        /// Replaces each id in the collection BL returns with its GUI token id. Every id must
        /// appear in _transferIdMap: otherwise Find returns null and reading Item2 throws.
        /// </summary>
        public List<ISingleGroupBand> GetAvailableHiTransferSelectableItems(Side side, string groupId)
        {
            var blIds = BlHISelection.GetAvailableHITransferSelectableItems(side);
            for (int i = 0; i < blIds.Count; ++i)
            {
                string blId = blIds[i];

                blIds[i] = _transferIdMap.Find(t => t.Item1 == blId).Item2;
            }

            return BuildBand(groupId,
                blIds,
                GetHiTransferSelectedItemId(side));
        }

        /// <summary>
        /// Example: BL "GainOnly" is returned as Tokens.LBL_SEL_OPTION_GAIN_ONLY.Id. An id missing
        /// from the map throws in the same way.
        /// </summary>
        public string GetHiTransferSelectedItemId(Side side)
        {
            string blId = BlHISelection.GetSelectedHITransferSelectableItem(side);

            return _transferIdMap.Find(t => t.Item1 == blId).Item2;
        }

        /// <summary>
        /// Reverse lookup from GUI token id to BL id; an unknown token id throws when Item1 is
        /// read.
        /// </summary>
        public void SetHiTransferSelectedItemId(Side side, string hiTransferChoiceId)
        {
            string blId = _transferIdMap.Find(t => t.Item2 == hiTransferChoiceId).Item1;

            BlHISelection.SelectHITransferSelectableItem(side, blId);
        }

        /// <summary>
        /// If BL has no transfer result yet, returns an empty TransferSettingsResultInfo instead of
        /// parsing one.
        /// </summary>
        public ITransferSettingsResultInfo GetTransferResult(bool includeDetails)
        {
            IHITransferResult blTransferResult = BlHISelectionComponent.GetHITransferResult();

            return blTransferResult is not null
                ? TransferData.GetParsedTransferResult(blTransferResult, includeDetails)
                : new TransferSettingsResultInfo();
        }

        /// <summary>
        /// Only sides with a selected instrument, according to AvailableSides, are asked whether to
        /// show a transfer result.
        /// </summary>
        public Sides SidesToShowHiTransferResult
        {
            get
            {
                Sides result = default(Sides);
                foreach (Side side in AvailableSides)
                {
                    if (BlHISelectionComponent.MustShowHITransferResult(BlHISelection, side))
                    {
                        result |= (Sides)side;
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// False when BL holds no transfer result yet.
        /// </summary>
        public bool WasSideTransferred(Side side)
        {
            IHITransferResult result = BlHISelectionComponent.GetHITransferResult();
            return result != null && result.AnyItemTransferred(side);
        }
        #endregion

        #region IAcousticOptionsEditorProviderDataInternal

        /// <summary>
        /// Fails if this object is disposed or if BL returns no editor; otherwise hands the BL
        /// editor straight to the caller.
        /// </summary>
        IAcousticOptionsEditor IAcousticOptionsEditorProviderDataInternal.GetDisposableBlAcousticOptionsEditor(Side side)
        {
            ThrowIfDisposed();

            var blAcousticOptionsEditor = BlHISelection.GetAcousticOptionsEditor(side);
            ThrowIfBLReturnsNull(blAcousticOptionsEditor, "HiSelection.AcousticOptionsEditor");
            return blAcousticOptionsEditor;
        }

        #endregion

        #region IGraphViewProviderDataInternal

        /// <summary>
        /// Same pattern as the editor accessor: disposal check, BL lookup by graph type and side,
        /// and a null check. slotName is not passed on to BL.
        /// </summary>
        IGraphView IGraphViewProviderDataInternal.GetDisposableBlGraphView(string graphType, Side side, string slotName)
        {
            ThrowIfDisposed();

            var blGraphView = BlHISelection.GetGraphView(graphType, side);
            ThrowIfBLReturnsNull(blGraphView, "HiSelection.GraphView");
            return blGraphView;
        }

        #endregion

        #region Internal

        /// <summary>
        /// Wraps the item ids in one group and band, then sets the selection after construction; a
        /// null selectedItemId is passed through unchanged.
        /// </summary>
        private List<ISingleGroupBand> BuildBand(
            string groupId,
            StringCollection itemIds,
            string selectedItemId)
        {
            var group = new Group(groupId, null, false, itemIds, true, false, null);

            var band = new SingleGroupBand(group);
            band.Group.SelectedItemId = selectedItemId;

            return new List<ISingleGroupBand> { band };
        }

        #endregion

        #region Properties

        /// <summary>
        /// Cached for the life of this instance. Unlike _blHIList, it is not cleared by filter
        /// changes or when the BL selection object is reacquired.
        /// </summary>
        private StringCollection BlFamilies
        {
            get
            {
                if (_blFamilies == null)
                {
                    _blFamilies = BlHISelection.GetFamilyIdList();
                }

                return _blFamilies;
            }
        }

        private StringCollection BlStyles
        {
            get
            {
                if (_blStyles == null)
                {
                    _blStyles = BlHISelection.GetStyleIdList();
                }

                return _blStyles;
            }
        }

        private StringCollection BlFeatures
        {
            get
            {
                if (_blFeatures == null)
                {
                    _blFeatures = BlHISelection.GetFeatureIdList();
                }

                return _blFeatures;
            }
        }

        /// <summary>
        /// Builds the three filters and asks BL for the matching instrument ids. The family filter
        /// holds at most one id and stays empty for "all families". Styles use the checked entries,
        /// or every style if none is checked. Features use only the checked entries, with no
        /// fallback. Example: no style checked and feature F checked gives styles = all and
        /// features = [F].
        /// </summary>
        private StringCollection BlHIList
        {
            get
            {
                if (_blHIList == null)
                {
                    string trace = "Rebuild HIList with ";

                    StringCollection families = new StringCollection();
                    if (FamilyIndex > 0)
                    {
                        families.Add(BlFamilies[FamilyIndex - 1]);
                        trace += "Family = " + BlFamilies[FamilyIndex - 1] + ", ";
                    }

                    trace += "Styles = [";

                    StringCollection styles = new StringCollection();
                    for (int index = 0; index < BlStyles.Count; ++index)
                    {
                        // Reading Styles here builds the band list on first use, so its positions
                        // line up with BlStyles.
                        if (((BoolSingleGroupBand)Styles[index]).IsChecked)
                        {
                            styles.Add(BlStyles[index]);
                            trace += BlStyles[index] + " ";
                        }
                    }
                    // An empty style selection is replaced by the full style list before BL is
                    // called.
                    if (styles.Count == 0)
                    {
                        for (int index = 0; index < BlStyles.Count; ++index)
                        {
                            styles.Add(BlStyles[index]);
                        }
                    }

                    trace += "], Features = [";

                    StringCollection features = new StringCollection();
                    for (int index = 0; index < BlFeatures.Count; ++index)
                    {
                        if (((BoolSingleGroupBand)Features[index]).IsChecked)
                        {
                            features.Add(BlFeatures[index]);
                            trace += BlFeatures[index] + " ";
                        }
                    }

                    _blHIList = BlHISelection.GetHearingInstrumentIdList(
                  families,
                  styles,
                  features);

                    // The trace lists only checked styles, so after the fallback it shows "Styles
                    // = []" even though every style was passed to BL.
                    Log.DebugFlow(trace + "]");
                }
                return _blHIList;
            }
        }

        private IHISelectionComponent BlHISelectionComponent
        {
            get { return SessionData.BlHISelectionComponent; }
        }

        /// <summary>
        /// Reacquires the BL selection from the session when the cached object reports itself
        /// invalid. The id lists and indexes cached from the old object are kept.
        /// </summary>
        private IHISelection BlHISelection
        {
            get
            {
                if (_blDisposableHISelection is not null && !_blDisposableHISelection.IsObjectValid())
                {
                    BaseData.DisposeSafely(ref _blDisposableHISelection);
                }
                if (_blDisposableHISelection is null)
                {
                    _blDisposableHISelection = SessionData.GetDisposableBlHISelection();
                }
                return _blDisposableHISelection;
            }
        }
        #endregion

        #region Fields

        /// <summary>
        /// GUI index per side (0 = none), derived from _hiIds and BlHIList; cleared together with
        /// the instrument list.
        /// </summary>
        private Dictionary<Side, int> _hiIndexes;
        /// <summary>
        /// BL instrument id per side, or null when the side is not set; this is the value compared
        /// against before BL is called in SetHIIndex.
        /// </summary>
        private Dictionary<Side, string> _hiIds;
        private StringCollection _blFamilies;
        private StringCollection _blStyles;
        private StringCollection _blFeatures;
        /// <summary>
        /// Filtered BL instrument ids; null means it is rebuilt from the current family and check
        /// states on next access.
        /// </summary>
        private StringCollection _blHIList;
        private IList<Token> _families;
        private List<ISingleGroupBand> _styles;
        private List<ISingleGroupBand> _features;
        private IList<Token> _hiList;
        /// <summary>
        /// 0 means all families; n selects BlFamilies[n-1].
        /// </summary>
        private int _familyIndex;
        private IHISelection _blDisposableHISelection;
        #endregion
    }
}
