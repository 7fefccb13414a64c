/*
 * Adapts one business-layer feature, looked up by id in the shared DynamicData, to the GUI dynamic
 * model. SetUp decides whether this object drives a binaural feature, a monaural feature from one
 * side shown as binaural, or nothing itself, with per-side child Dynamic objects kept in
 * SideDynamics. It also hooks the feature's change events to DynamicData.FeatureChanged. TearDown
 * undoes this, and BlFeature runs TearDown and SetUp again when the business layer has invalidated
 * the wrapped feature. Items are built once from the feature's states, and selecting an item id
 * turns into SetActiveState on the matching index inside a session updater.
 */
using System;
using System.Collections.Generic;
using Evvonex.Bl.Fitting.Slotconceptcontrol.Featurescontrol;
using Evvonex.Common;
using Evvonex.Gui.BLFacade;
using Evvonex.Gui.Common;
using Evvonex.Gui.Common.Dynamic;
using Evvonex.Localization;
using Side = Evvonex.Common.Side;

namespace Evvonex.Gui.BLFacade.V01.Data
{
  /// <summary>
  /// SideDynamics, Sides, Side and Id come from DynamicBase; SetUp fills the first two according to
  /// where the feature exists.
  /// </summary>
  class Dynamic : DynamicBase
  {
    #region Member

    private readonly ISessionData _sessionData;
    private readonly DynamicData _dynamicData;
    private IFeature _blFeature;
    private string _suffix;
    private List<IItem> _items;

    private string _infoId;

    #endregion

    #region Constructor

    public Dynamic(ISessionData sessionData, DynamicData featuresData, string featureId)
      : this(sessionData, featuresData, featureId, Side.Both)
    {
    }

    /// <summary>
    /// Called with a concrete side only by SetUp itself, to create the per-side children.
    /// </summary>
    private Dynamic(ISessionData sessionData, DynamicData featuresData, string featureId, Side side)
      : base(featureId, side)
    {
      _sessionData = sessionData;
      _dynamicData = featuresData;

      SetUp();
    }

    private void SetUp()
    {
      if (Side == Side.Both)
      {
        // Only the top-level, both-sides instance checks the id; children trust the id their
        // parent already checked.
        if (!_dynamicData.IdList.Contains(Id))
          throw new ApplicationException(String.Format("FeaturesData: unknown feature '{0}'!", Id));

        if (_dynamicData.BlFeaturesControl.HasBinauralFeature(Id))
        {
          Sides = Sides.Both;
          _blFeature = _dynamicData.BlFeaturesControl.GetBinauralFeature(Id);
        }
        else
        {
          // Collects the sides on which a monaural feature with this id exists, OR-ing each Side
          // into a Sides flag set.
          Sides s = Sides.None;
          foreach (Side side in Sides.Both)
            if (_dynamicData.BlFeaturesControl.HasMonauralFeature(Id, side))
              s |= (Sides)side;

          // For example, with the feature only on the left and ForceToBinaural set, the left
          // feature alone backs this object and it reports Both.
          if (_dynamicData.ForceToBinaural && !s.HasNone && !s.HasBoth)
          {
            _blFeature = _dynamicData.BlFeaturesControl.GetMonauralFeature(Id, s.GetEither());
            Sides = Sides.Both;
          }
          else
          {
            // Otherwise each side that has the feature gets its own child and this object keeps no
            // feature of its own. Its BlFeature getter then throws, so callers must go through the
            // side children.
            foreach (Side side in s)
              SideDynamics[side] = new Dynamic(_sessionData, _dynamicData, Id, side);
            Sides = Sides.None;
          }
        }
      }
      else
      {
        Sides = (Sides)Side;
        _blFeature = _dynamicData.BlFeaturesControl.GetMonauralFeature(Id, Sides.ToSide());
      }

      if (_blFeature != null)
      {
        _blFeature.ActiveStateChanged += _dynamicData.FeatureChanged;
        _blFeature.EnabledChanged += _dynamicData.FeatureChanged;
        _blFeature.StateEnabledChanged += _dynamicData.FeatureChanged;
        _infoId = _blFeature.GetInfo();
        // An empty info id is normalized to null so Info can skip translation.
        if (_infoId == "")
          _infoId = null;
        _suffix = _blFeature.GetSuffix();
      }
    }

    private void TearDown()
    {
      // Children are disposed before the own feature so that a re-SetUp starts from an empty
      // SideDynamics.
      foreach (var pair in SideDynamics)
        pair.Value.Dispose();
      SideDynamics.Clear();
      if (_blFeature != null)
      {
        // Unsubscribes the same three handlers SetUp attached, before disposing the feature.
        _blFeature.ActiveStateChanged -= _dynamicData.FeatureChanged;
        _blFeature.EnabledChanged -= _dynamicData.FeatureChanged;
        _blFeature.StateEnabledChanged -= _dynamicData.FeatureChanged;
        _blFeature.Dispose();
        _blFeature = null;
      }
    }
    #endregion

    #region Dispose

    protected override void DoDispose()
    {
      TearDown();
      base.DoDispose();
    }

    #endregion

    #region Overrides

    public override Token? Name
    {
      // The name token key is the feature id followed by the feature's suffix, if any.
      get { return TranslationHelper.GetToken(Id + (_suffix ?? "")); }
    }

    public override bool SideCouplingVisible
    {
      get { return _dynamicData.BlFeaturesControl.HasSideCoupling(); }
    }

    public override bool SideCouplingEnabled
    {
      get { return _dynamicData.BlFeaturesControl.CanSetSideCoupling(); }
    }

    public override bool SideCouplingChecked
    {
      get { return _dynamicData.BlFeaturesControl.GetSideCoupling(); }
      set
      {
        bool success = _dynamicData.BlFeaturesControl.SetSideCoupling(value);
        if (!success)
          Log.Error("Dynamic.set_SideCouplingChecked: failed to SetSideCoupling({0})!", value);
      }
    }

    public override bool IsEnabled
    {
      get { return BlFeature.IsEnabled(); }
    }

    public override Token? Info
    {
      get
      {
        // Translates the info id on first read and caches the token in base.Info; later reads
        // return the cached token.
        if (!base.Info.HasValue && !String.IsNullOrEmpty(_infoId))
          base.Info = TranslationHelper.GetToken(_infoId);
        return base.Info;
      }
    }

    #region items

    public override IList<IItem> Items
    {
      get
      {
        // States are read once and cached, and each IFeatureState is disposed right after its id
        // and info are copied.
        if (_items == null)
        {
          _items = new List<IItem>();
          int num = BlFeature.GetStateCount();
          for (int index = 0; index < num; ++index)
          {
            using (IFeatureState state = BlFeature.GetState(index))
            {
              string itemId = state.GetId();
              string infoId = state.GetInfo();
              if (infoId == "")
                infoId = null;
              _items.Add(new DynamicItem(this, index, itemId, infoId));
            }
          }
        }
        return _items;
      }
    }

    private void SetActiveItemIndex(int index, string itemId)
    {
      // An index equal to the current active state is normally skipped. With side coupling checked
      // it is still sent to the business layer.
      int oldItemIndex = BlFeature.GetActiveStateIndex();
      if (index == oldItemIndex)
        if (SideCouplingChecked)
          Log.DebugDump("Set BlFeature '{0}'/{1} to state '{2}'({3}) => already set, but calling anyway because of SideCoupling", Id, Sides, itemId ?? Items[index].Id, index);
        else
        {
          Log.DebugDump("Set BlFeature '{0}'/{1} to state '{2}'({3}) => already set", Id, Sides, itemId ?? Items[index].Id, index);
          return;
        }

      // Throws for indexes outside 0..Items.Count-1 before any state change.
      if (index < 0 || index >= Items.Count)
        throw new IndexOutOfRangeException(string.Format("Feature.SetActiveItemIndex: index {0} is outside of 0..{1}", index, Items.Count));

      // The indenter logs the old and new index, and the BL result is appended to its context. The
      // state change runs inside the session's updater scope.
      using (Log.Indenter indenter = Log.GetIndenter(Log.TraceLevel.Debug, "Set BlFeature '{0}'/{1} to state '{2}' ({3}->{4})", Id, Sides, itemId ?? Items[index].Id, oldItemIndex, index))
        using (_sessionData.GetUpdater())
        {
          bool result = BlFeature.SetActiveState(index);
          indenter.Context += " => " + result;
        }
    }

    #endregion

    public override bool CanDoAction
    {
      get { return BlFeature.CanDoAction(); }
    }

    public override bool DoAction()
    {
      return BlFeature.DoAction();
    }

    #endregion

    #region Methods

    private IFeature BlFeature
    {
      get
      {
        if (_blFeature != null)
        {
          // When the business layer has invalidated the feature, the wrapper is disposed and the
          // whole setup is rebuilt, including side children, before the new feature is returned.
          if (!_blFeature.IsObjectValid())
          {
            Log.Warning("Dynamic.BlFeature: BLFeature '{0}'/{1}/active was disposed by BL, refreshing...", Id, Side == Side.Both ? "Both" : Side.ToString(), _dynamicData);
            _blFeature.Dispose();
            _blFeature = null;
            TearDown();
            SetUp();
          }

          return _blFeature;
        }
        // Reached only when SetUp left no own feature, i.e. the feature is split into side
        // children.
        throw new ApplicationException(String.Format("DynamicData.Dynamics[{0}] is {1}!", Id, IsBinaural ? "binaural" : "monaural (use Left or Right)"));
      }
    }

    #endregion

    #region implement IDynamic

    public override string SelectedItemId
    {
      get
      {
        int index = BlFeature.GetActiveStateIndex();
        // An active index of -1 means no state is active and maps to a null item id.
        if (index == -1)
          return null;
        return Items[index].Id;
      }

      set
      {
        if (value != SelectedItemId)
        {
          // The item id is matched against Items to find the state index; a null or unknown id
          // gives -1.
          int index = value != null ? ((List<IItem>)Items).FindIndex(item => item.Id == value) : -1;
          if (index == -1)
          {
            // Invalid ids are only logged and leave the active state unchanged.
            Log.Warning("Dynamic.SelectedItemId.set() called with invalid value '{0}' for {1}.", value ?? "(null)", Id);
            return;
          }

          SetActiveItemIndex(index, value);
        }
      }
    }

    #endregion

    #region DynamicItem

    /// <summary>
    /// An item backed by a state index of the parent feature. Its enabled flag is read live, while
    /// id and info are fixed at creation.
    /// </summary>
    private new class DynamicItem : DynamicBase.DynamicItem
    {
      private readonly Dynamic _dynamic;
      private readonly int _index;
      private readonly string _info;

      public DynamicItem(Dynamic dynamic, int index, string itemId, string info)
        : base(dynamic, itemId)
      {
        _dynamic = dynamic;
        _index = index;
        _info = info;
      }

      public override Token? Name
      {
        get { return TranslationHelper.GetToken(Id); }
      }

      public override bool IsEnabled
      {
        get
        {
          // Fetches the state afresh through the parent's BlFeature on each read, so it follows
          // re-setups, and disposes it after reading.
          using (IFeatureState state = _dynamic.BlFeature.GetState(_index))
            return state.IsEnabled();
        }
      }

      public override Token? Info
      {
        get
        {
          return _info == null ? (Token?)null : TranslationHelper.GetToken(_info);
        }
      }
    }

    #endregion
  }
}
