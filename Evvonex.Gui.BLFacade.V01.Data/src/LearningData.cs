/*
 * Exposes data learning for the session: whether learning may be shown, enabled, applied or
 * rejected, which sides and slots take part, and the learned volume values per side. Most calls
 * pass through to the session's data logging control and component or to its data learning object.
 * Slot ids per side are fetched once and cached, and building that cache fixes the preferred side.
 * The slot band list is built once from the longest list, and only its enabled and selected states
 * are refreshed per call. Learned data controls are cached per learning type and disposed with
 * this object.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;

using Evvonex.Basetype;
using Evvonex.Bl.Fitting.Datalearning;
using Evvonex.Common;
using Evvonex.Localization;
using Evvonex.Gui.BLFacade;
using Evvonex.Gui.Common;


namespace Evvonex.Gui.BLFacade.V01.Data
{
    /// <summary>
    ///   Provides information about Data learning functionality.
    /// </summary>
    /// 
    /// <seealso cref="BLFacade.V01.FeatureStatus.DisplayLearning"/>
    /// 
    internal class LearningData : DynamicData, ILearningData
    {
        private const int VCRangeMin = -4;
        private const int VCRangeMax = 4;
        /// <summary>
        /// Starts as both sides. The slot methods use this set until GetSelectedSides or a
        /// successful SetSelectedSides replaces it.
        /// </summary>
        private Sides _selectedSides = Sides.Both;
        /// <summary>
        /// Set as a side effect of building the slot id cache in GetSlotIdList.
        /// </summary>
        private Side _preferredSide;
        private IDictionary<LearningType, ILearnedDataControl> _learnedDataControls;
        private List<ISingleGroupBand> _slotBandList;
        /// <summary>
        /// Keyed by each available single side plus Sides.Both, which points to the same collection
        /// as one of the single sides.
        /// </summary>
        private Dictionary<Sides, StringCollection> _slotIdListsBySides;
        private Dictionary<Side, VolumeLearningValues> _volumeLearningValuesBySide;

        private const string _dataLearningConfiguration = "DataLearningConfiguration";

        
        /// <summary>
        /// The configuration name is handed to the base dynamic data with no slot; the learning
        /// limit properties later look up their bands in it.
        /// </summary>
        internal LearningData(SessionNode session)
            : base(session, SlotId.Unknown, _dataLearningConfiguration)
        {
        }

        protected override void DoDisposeManagedResources()
        {
            if (_learnedDataControls != null)
            {
                // Each cached learned data control is disposed before the cache is dropped.
                foreach (ILearnedDataControl learnedDataControl in _learnedDataControls.Values)
                {
                    learnedDataControl.Dispose();
                }

                _learnedDataControls = null;
            }

            base.DoDisposeManagedResources();
        }

     
        public Side PreferredSide
        {
            get
            {
                // While the value is still Unknown, building the slot id lists fills it in. Once
                // the lists are cached, later calls do not change it.
                if (_preferredSide == Side.Unknown)
                {
                    GetSlotIdList(Sides.Both); // just to evaluate _preferredSide
                }
                return _preferredSide;
            }
        }


        public bool DisplayLearningVisible
        {
            get
            {
                ThrowIfDisposed();
                return this.SessionData.BlDataLoggingControl.CanShowDataLearning();
            }
        }

        public bool CanEnableLearning
        {
            get
            {
                ThrowIfDisposed();
                bool result = this.SessionData.BlDataLoggingControl.CanEnableDataLearning();
                Log.DetailedFlow("LearningData.CanEnableLearning  => {0}", result);

                return result;
            }
        }


        public Token? LearningInfo
        {
            get
            {
                string blInfo = this.SessionData.BlDataLoggingControl.GetDataLearningInfo();
                // A null or empty string from the business layer means there is no info, so the
                // result is null rather than an empty token.
                if (!string.IsNullOrEmpty(blInfo))
                    return TranslationHelper.GetToken(blInfo);
                else
                    return null;
            }
        }

       
        public bool IsPending
        {
            get
            {
                ThrowIfDisposed();
                bool result = BlDataLearning.IsPending();
                Log.DetailedFlow("LearningData.IsPending  => {0}", result);

                return result;
            }
        }

        public bool IsApplied
        {
            get
            {
                return this.SessionData.BlDataLoggingComponent.IsDataLearningApplied(BlDataLearning);
            }
        }

        public bool IsRejected
        {
            get
            {
                return this.SessionData.BlDataLoggingComponent.IsDataLearningRejected(BlDataLearning);
            }
        }

        public bool GetDisplayLearningVisible(Side side)
        {
            return this.SessionData.BlDataLoggingControl.CanShowDataLearningSide(side);
        }

        
        public IList<Token> GetSlotList(Sides sides)
        {
            var result = new List<Token>();
            foreach (string id in GetSlotIdList(sides))
            {
                result.Add(TranslationHelper.GetToken(id));
            }
            return result;
        }


        public List<ISingleGroupBand> GetSlotBandList(LearningType learningType)
        {
            // The bands are built once from the Sides.Both list, which is the longer of the two
            // sides, and are shared by all learning types. Only their states change below.
            if (null == _slotBandList)
                _slotBandList = BuildSlotBandList(GetSlotIdList(Sides.Both), true);

            StringCollection slotIdList = GetSlotIdList(_selectedSides);

            // Bands past the selected side's slot count are disabled and reset to the first item.
            // For example, with five slots on Both and three on a selected left side, bands 0 to 2
            // are enabled and show the stored selection, while bands 3 and 4 are disabled.
            for (int i = 0; i < _slotBandList.Count; i++)
            {
                var group = (Group)_slotBandList[i].Group;
                if (i < slotIdList.Count)
                {
                    group.IsEnabled = true;
                    // The second item is chosen when the slot is selected for the current side,
                    // and the first item otherwise.
                    group.Items[GetSlotSelected(learningType, i) ? 1 : 0].IsSelected = true;
                }
                else
                {
                    group.IsEnabled = false;
                    group.Items[0].IsSelected = true;
                }
            }

            return _slotBandList;
        }


        public Token? GetReasonForNoDataAvailable(LearningType learningType, Side side)
        {
            return TranslationHelper.GetToken(BlDataLearning.GetReasonForNoLearnedData(learningType, side));
        }


        /// <summary>
        /// The result is limited to the sides available in the session, so learned data for a side
        /// not present is dropped.
        /// </summary>
        /// <summary>
        /// The learned values of a side: for volume learning the volume changes the instrument learned per slot.
        /// The business layer reports none, so they stay empty until it does; they are learned since learning began.
        /// </summary>
        public T GetLearningValues<T>(LearningType learningType, Side side) where T : class
        {
            ThrowIfDisposed();
            // Only volume learning has values here; every other learning type returns null.
            if (learningType != LearningType.Volume) return null;
            if (_volumeLearningValuesBySide == null) _volumeLearningValuesBySide = new Dictionary<Side, VolumeLearningValues>();
            if (!_volumeLearningValuesBySide.ContainsKey(side)) _volumeLearningValuesBySide[side] = new VolumeLearningValues();
            // StartDate is refreshed on every call from the data logging control's info string,
            // which is the same for each side.
            _volumeLearningValuesBySide[side].StartDate = this.SessionData.BlDataLoggingControl.GetDataLearningInfo();
            // A T that is not compatible with VolumeLearningValues yields null through the as
            // cast.
            return _volumeLearningValuesBySide[side] as T;
        }

        public Sides GetAvailableSides(LearningType learningType)
        {
            ThrowIfDisposed();
            using (ISides blResult = BlDataLearning.GetAvailableSides(learningType))
            {
                // The sides reported by the business layer are ANDed with the session's available
                // sides, and the ISides wrapper is disposed after conversion.
                return blResult.ToSides() & this.SessionData.AvailableSides;
            }
        }

       
        public bool GetLearningEnabled()
        {
            ThrowIfDisposed();
            return this.SessionData.BlDataLoggingControl.IsDataLearningEnabled();
        }

        public bool SetLearningEnabled(bool enable)
        {
            ThrowIfDisposed();
            return this.SessionData.BlDataLoggingControl.EnableDataLearning(enable);
        }

        public ISidesBand LearningLimitLower
        {
            // Returns null when the dynamic data has no band under this name.
            get { return Has("LearningNegativeLimit") ? (ISidesBand)this["LearningNegativeLimit"] : null; }
        }

        public ISidesBand LearningLimitUpper
        {
            get { return Has("LearningPositiveLimit") ? (ISidesBand)this["LearningPositiveLimit"] : null; }
        }

       
        public bool ApplySelectedLearning()
        {
            ThrowIfDisposed();
            return this.SessionData.BlDataLoggingComponent.ApplyDataLearning(BlDataLearning);
        }

        public bool RejectAllLearning()
        {
            ThrowIfDisposed();
            return this.SessionData.BlDataLoggingComponent.RejectDataLearning(BlDataLearning);
        }

        public Sides GetSelectableSides(LearningType learningType)
        {
            ThrowIfDisposed();
            using (ISides blResult = GetLearnedDataControl(learningType).GetSelectableSides())
            {
                return blResult.ToSides();
            }
        }

        public Sides GetSelectedSides(LearningType learningType)
        {
            ThrowIfDisposed();
            using (ISides blResult = GetLearnedDataControl(learningType).GetSelectedSides())
            {
                // The sides read from the learned data control also replace the remembered
                // selection used by the slot methods.
                _selectedSides = blResult.ToSides();
            }
            return _selectedSides;
        }
        
        public bool SetSelectedSides(LearningType learningType, Sides sides)
        {
            ThrowIfDisposed();
            bool success = false;
            // Both sides use SelectBothSides and a single side uses SelectSide. An empty set calls
            // nothing and returns false, which leaves the remembered selection unchanged.
            if (sides.HasBoth)
            {
                success = GetLearnedDataControl(learningType).SelectBothSides();
            }
            else if (!sides.IsEmpty)
            {
                success = GetLearnedDataControl(learningType).SelectSide(sides.ToSide());
            }

            if (success)
            {
                // The remembered selection changes only when the business layer accepted the new
                // sides.
                _selectedSides = sides;
            }

            return success;
        }

        public bool GetSlotSelected(LearningType learningType, int slotIndex)
        {
            // for slot selection we only consider one side, because we can select different slots for
            // each hearing instrument individually
            Side side = _selectedSides.HasBoth ? this.PreferredSide : _selectedSides.ToSide();
            // For example, with both sides selected and the left side preferred, slot indices
            // refer to the left list.
            StringCollection idList = GetSlotIdList((Sides)side);

            // An index past the end of that side's list counts as not selected instead of
            // throwing.
            if (slotIndex >= idList.Count)
                return false;

            return GetLearnedDataControl(learningType).IsSlotSelected(idList[slotIndex], side);
        }

        public bool SetSlotSelected(LearningType learningType, int slotIndex, bool select)
        {
            bool success = true;

            // Each selected side is handled with its own slot list. A side where the index is out
            // of range is skipped and does not affect the result.
            foreach (Side side in _selectedSides)
            {
                StringCollection slotIdList = GetSlotIdList((Sides)side);
                if (slotIndex < slotIdList.Count)
                {
                    // The results are ANDed, so one refusal makes the whole call false, yet the
                    // remaining sides are still attempted. If no side is applied, the result stays
                    // true.
                    success &= GetLearnedDataControl(learningType).SelectSlot(slotIdList[slotIndex], side, select);
                }
            }
            return success;
        }
        
      
        #region private members

        private IDataLearning BlDataLearning
        {
            get { return this.SessionData.BlDataLearning; }
        }

        private StringCollection GetSlotIdList(Sides sides)
        {
            ThrowIfDisposed();
            // The cache is built only on the first call and is never rebuilt by this class, so
            // slot lists and the preferred side reflect the sides available at that time.
            if (_slotIdListsBySides == null)
            {
                _slotIdListsBySides = new Dictionary<Sides, StringCollection>();

                foreach (Side side in this.SessionData.AvailableSides)
                {
                    _slotIdListsBySides[(Sides)side] = this.BlDataLearning.GetSlotIdList(side);
                }

                // For example, if left has 3 slots and right has 5, the right side becomes
                // preferred and Both uses the right list. With 4 and 4, the session's preferred
                // side is taken and Both uses the right list, which has the same length.
                if (this.SessionData.AvailableSides.HasBoth)
                {
                    // use list with more slots, in equal case use preferred side
                    if (_slotIdListsBySides[Sides.Left].Count > _slotIdListsBySides[Sides.Right].Count)
                    {
                        _preferredSide = Side.Left;
                        _slotIdListsBySides[Sides.Both] = _slotIdListsBySides[Sides.Left];
                    }
                    else
                    {
                        _preferredSide = _slotIdListsBySides[Sides.Left].Count >=
                                         _slotIdListsBySides[Sides.Right].Count
                                             ? this.SessionData.PreferredSide
                                             : Side.Right;
                        _slotIdListsBySides[Sides.Both] = _slotIdListsBySides[Sides.Right];
                    }
                }
                else
                {
                    // With one side, that side is preferred and Both maps to its list, keyed by
                    // the session's AvailableSides value.
                    _preferredSide = this.SessionData.AvailableSides.ToSide();
                    _slotIdListsBySides[Sides.Both] = _slotIdListsBySides[this.SessionData.AvailableSides];
                }
            }

            // Asking for a side that is not in the cache, such as a side that is not available,
            // throws KeyNotFoundException from the dictionary indexer.
            return _slotIdListsBySides[sides];
        }

       
        private List<ISingleGroupBand> BuildSlotBandList(StringCollection ids, bool isChecked)
        {
            var bandList = new List<ISingleGroupBand>();
            foreach (string id in ids)
            {
                // Each slot id yields one band built from the id, an empty string and the given
                // flags. Bands are added in list order, so a band's index matches its slot index.
                var group = new BoolSingleGroupBand(id, string.Empty, true, isChecked);
                bandList.Add(group);
            }
            return bandList;
        }
        

        private ILearnedDataControl GetLearnedDataControl(LearningType learningType)
        {
            if (_learnedDataControls == null)
            {
                _learnedDataControls = new Dictionary<LearningType, ILearnedDataControl>();
            }

            if (!_learnedDataControls.ContainsKey(learningType))
            {
                Log.DebugFlow("Retrieving LearnedDataControl[{0}]...", learningType);
                ILearnedDataControl dataControl = BlDataLearning.GetLearnedDataControl(learningType);
                // The control is passed to ThrowIfBLReturnsNull before it is added to the cache.
                ThrowIfBLReturnsNull(dataControl, "LearnedDataControl", "{0}", learningType);
                _learnedDataControls.Add(learningType, dataControl);
            }

            return _learnedDataControls[learningType];
        }

        #endregion
    }
}
