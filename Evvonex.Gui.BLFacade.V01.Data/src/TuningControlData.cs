/*
 * Wraps the business-layer tuning control, selection control and level view for one slot, side
 * set, tuning type and control name, and exposes them as facade tuning data. Each business-layer
 * object is created lazily on first access and cached. When any of them reports itself invalid, or
 * when the slot data signals an active-slot or program-link change, TearDown drops all of them,
 * and the next access rebuilds them. Selections are converted between facade matrices and
 * business-layer boolean matrices, with the level rows reversed. The converted selection is cached
 * and cleared whenever the business-layer selection may have changed.
 */
namespace Evvonex.Gui.BLFacade.V01.Data
{
  using System;
  using System.Collections.Specialized;

  using Evvonex.Bl.Fitting.Slotconceptcontrol;
  using Evvonex.Bl.Fitting.Slotconceptcontrol.Tuningcontrol;
  using Evvonex.Common;
  using Evvonex.Gui.BLFacade;
  using Evvonex.Gui.Common;
  using Convert = Evvonex.Gui.BLFacade.V01.Convert;


  internal class TuningControlData : BaseData, ITuningControlData
  {

    #region events


    /// <summary>
    /// Raised with the original sender after the business-layer selection control reports a change,
    /// once the cached facade selection has been cleared.
    /// </summary>
    internal event EventHandler SelectionChanged;


    #endregion


    #region constructors

    internal TuningControlData(SessionNode session, SlotId slotId, Sides sides, TuningType tuningType, string controlName)
      : base( session )
    {

      _slotsData = (SlotsData)session.Fitting.Slots.Data;
      _tuningType = tuningType;
      _slotId = slotId;
      _sides = sides;
      _controlName = controlName;

      // Only active-slot instances track active-slot changes, because their controls are bound to
      // whichever slot was active when they were built.
      if ( slotId == SlotId.ActiveSlot )
      {
        _slotsData.ActiveSlotChanged += SlotsData_Changed;
      }
      _slotsData.ProgramsAreLinkedChanged += SlotsData_Changed;
    }


    #endregion

    /// <summary>
    /// Unsubscribes handlers before disposing, so disposed objects no longer call back here, and
    /// resets the slot id to Unknown; the Bl properties rebuild everything on next use.
    /// </summary>
    private void TearDown()
    {
      if ( _blSelectionControl != null )
      {
        _blSelectionControl.SelectionChanged -= SelectionControl_SelectionChanged;
        DisposeSafely( ref _blSelectionControl );
      }
      // The cached selection came from the selection control being dropped, so it is cleared with
      // it.
      _facadeSelection = null;
      DisposeSafely( ref _blTuningControl );

      if ( _blLevelView != null )
      {
        _blLevelView.LevelChanged -= LevelView_LevelChanged;
        DisposeSafely( ref _blLevelView );
      }
      _actualSlotId = SlotId.Unknown;
    }

    #region members of BaseData

    /// <summary>
    /// Slot-data handlers are removed before TearDown, so slot events no longer reach a disposed
    /// instance.
    /// </summary>
    protected override void DoDisposeManagedResources()
    {
      _slotsData.ProgramsAreLinkedChanged -= SlotsData_Changed;
      _slotsData.ActiveSlotChanged -= SlotsData_Changed;
      TearDown();
      base.DoDisposeManagedResources();
    }

    public override string ToString()
    {
      return string.Format( "{0}( {1}, {2}, {3}, {4} )", base.ToString(), ActualSlot, _sides, _tuningType, _controlName );
    }


    #endregion


    public bool IsAvailable
    {
      get
      {
        // BlTuningControl runs a similar side check and throws if it fails, so callers can test
        // availability here first.
        return _slotsData.GetSides(_slotId).Contains(_sides);
      }
    }


    #region members of ITuningControlData


    public bool CanIncrease
    {
      // The first read builds the business-layer control and may throw if the sides are not
      // defined for the slot.
      get { var canIncrease = BlTuningControl.CanIncrease(); Log.DebugFlow("{0}.CanIncrease(): {1}", this, canIncrease); return canIncrease; }
    }
    


    public bool CanDecrease
    {
      get { var canDecrease = BlTuningControl.CanDecrease(); Log.DebugFlow("{0}.CanDecrease(): {1}", this, canDecrease); return canDecrease; }
    }
    


    public void Increase()
    {
      using(this.GetUpdater())
      {
        using(Performance.Log("TuningControlData.Increase"))
        {
          // Only the business-layer call is timed; RaiseChanged runs afterwards, still inside the
          // updater scope.
          BlTuningControl.Increase();
        }
        RaiseChanged();
      }
    }
    


    public void Decrease()
    {
      using(this.GetUpdater())
      {
        using(Performance.Log("TuningControlData.Decrease"))
        {
          BlTuningControl.Decrease();
        }
        RaiseChanged();
      }
    }


    public Matrix<bool> ControlSelection
    {
      get
      {
        // Reads straight from the business layer on every call and bypasses the _facadeSelection
        // cache used by Selection.
        return GetFacadeSelectionFromBL(BlSelectionControl);
      }
    }


    public SelectionBounds ControlSelectionBounds
    {
      get
      {
        // MPO controls use the reduced grid; every other control name uses the standard grid.
        return Convert.SelectionBounds(
            TuningTypeHelper.Get(_tuningType),
            _controlName == "MPO" ? Convert.GridType.Reduced : Convert.GridType.Standard,
            ControlSelection);
      }
    }


    public int Level
    {
      get
      {
        // Falls back to 0 when no level view is available.
        if (BlLevelView != null)
        {
          return BlLevelView.GetRelativeLevel();
        }
        return 0;
      }
    }


    public int Target
    {
      get
      {
        if( BlLevelView != null )
        {
          return BlLevelView.GetMarkedRelativeLevel();
        }
        return 0;
      }
    }


    #endregion
    

    internal bool IsValidSelection( Matrix<bool> selection )
    {
      // Builds a temporary business-layer matrix with flipped rows and disposes it after the
      // validity check.
      using (var boolMatrix = GetDisposableBlSelectionFromFacade(BlSelectionControl, selection))
      {
        return BlSelectionControl.IsSelectionValid(boolMatrix);
      }
    }


    /// <summary>
    /// The getter caches the converted selection and returns a clone, so callers cannot alter the
    /// cache. It returns null if the selection control reports itself invalid and nothing is
    /// cached.
    /// </summary>
    internal Matrix<bool> Selection
    {
      get
      {
        if (BlSelectionControl.IsObjectValid() && _facadeSelection == null)
        {
          using (Performance.Log("TuninGridData.GetSelection"))
          {
            _facadeSelection = GetFacadeSelectionFromBL(BlSelectionControl);
            Log.DebugFlow( "{0}.Selection_get(): {1}", this, _facadeSelection.IsEmpty ? "empty" : "selected" );
          }
        }
        return _facadeSelection != null ? _facadeSelection.Clone() : null;
      }
      set
      {
        var curSelection = Selection;

        // && binds tighter than ||. For example, setting null while the current selection is empty
        // is a no-op, as is setting an equal selection; neither reaches the business layer.
        if (  value == null && (curSelection == null || curSelection.IsEmpty) || Equals(value, curSelection)  )
        {
          return;
        }


        using (Log.GetIndenter("{0}.Selection_set( {1} )", this, value == null ? "null" : value.IsEmpty ? "empty" : "selected"))
        using (GetUpdater())
        {
          IBooleanMatrix matrix = null;
          try
          {
            if (value == null)
            {
              // Null means clear: an empty matrix of the control's shape is created and every cell
              // is set to false.
              matrix = GetDisposableBLSelection(BlSelectionControl);
              matrix.SetAllValue(false);
            }
            else
            {
              matrix = GetDisposableBlSelectionFromFacade(BlSelectionControl, value);
            }
            // The cache is cleared before the set so that the next get re-reads what the business
            // layer holds.
            _facadeSelection = null;
            BlSelectionControl.SetSelection(matrix);
          }
          finally
          {
            // The temporary matrix is disposed even if SetSelection throws.
            DisposeSafely(ref matrix);
          }
        }

      }
    }

    internal string ActualSlot
    {
      get
      {
        // Yields, for example, "ACTIVE(Unknown)" for an active-slot instance before the control is
        // built or after TearDown.
        return _slotId != SlotId.ActiveSlot ? _actualSlotId.ToString() : string.Format("ACTIVE({0})", _actualSlotId);
      }
    }

    private ITuningControl BlTuningControl
    {
      get
      {
        // An invalid tuning control makes every cached object stale, so all of them are torn down
        // together.
        if (_blTuningControl != null && !_blTuningControl.IsObjectValid())
        {
          TearDown();
        }
        if (_blTuningControl == null)
        {
          // Every requested side must be defined for the slot; for example, asking for both sides
          // when the slot defines only one throws.
          if ((_sides & _slotsData.GetSides(_slotId)) != _sides)
          {
            throw new ApplicationException(string.Format("{0}.BlTuningControl: {1} is not defined for {2}!", this, _sides, _actualSlotId));
          }
          StringCollection names;
          if (_slotId == SlotId.ActiveSlot)
          {
            // The active slot is resolved now and targeted through AffectedSlotNames rather than a
            // single slot name.
            _actualSlotId = _slotsData.ActiveSlot;
            names = _slotsData.AffectedSlotNames;
          }
          else
          {
            _actualSlotId = _slotId;
            names = new StringCollection { _slotsData.GetSlotName(_slotId) };
          }
          // Both sides give a binaural target; otherwise a monaural target is created for the
          // single side. The target and the control are disposed when their using blocks end,
          // while the retrieved tuning control is kept.
          using (IControlTarget controlTarget = _sides.HasBoth ? BlControlFactory.CreateBinauralTarget(names) : BlControlFactory.CreateMonauralTarget(_sides.ToSide(), names))
          {
            ThrowIfBLReturnsNull(controlTarget, "Target", _sides.ToString());
            var tuningControlManagerName = TuningTypeHelper.Get(_tuningType).TuningControlManagerName;
            using (IControl control = BlControlFactory.CreateControl(tuningControlManagerName, controlTarget))
            {
              ThrowIfBLReturnsNull(control, "TuningXControl");
              var tuningControlManager = (ITuningControlManager)control;
              ThrowIfBLReturnsNull(tuningControlManager, "TuningControlManager");
              var controlName = _controlName;
              if (_tuningType == TuningType.ResponseOnly)
              {
                _blTuningControl = tuningControlManager.GetResponseControl(controlName);
              }
              else
              {
                if (_controlName != "MPO" && _tuningType == TuningType.Open)
                {
                  // Open tuning prefixes the tuning type's name, so, for example, "LoudSounds" is
                  // requested as "OpenLoudSounds".
                  controlName = _tuningType.ToString() + _controlName;
                }
                // MPO always uses the maximum-power-output control under its unprefixed name.
                _blTuningControl = _controlName != "MPO" ? tuningControlManager.GetResponseControl(controlName) : tuningControlManager.GetMaximumPowerOutputControl(controlName);
              }
              ThrowIfBLReturnsNull(_blTuningControl, controlName);
              // Joins the names for the log, as in "{ A B }".
              var slotNames = "{ ";
              foreach (string name in names)
              {
                slotNames = slotNames + name + " ";
              }
              Log.DebugFlow("{0}.BLTuningControl retrieved for {1}", this, slotNames + "}");
            }
          }
        }
        return _blTuningControl;
      }
    }

    private ISelectionControl BlSelectionControl
    {
      get
      {
        if (_blSelectionControl != null && !_blSelectionControl.IsObjectValid())
        {
          // Invalidity here also discards the tuning control and the level view.
          TearDown();
        }
        if (_blSelectionControl == null)
        {
          // The selection control is derived from the tuning control, so it is rebuilt whenever
          // the tuning control is rebuilt.
          _blSelectionControl = BlTuningControl.GetSelectionControl();
          ThrowIfBLReturnsNull(_blSelectionControl, "SelectionControl", "{0}, {1}", _controlName, _sides);
          _blSelectionControl.SelectionChanged += SelectionControl_SelectionChanged;
          Log.DebugFlow("{0}.BlSelectionControl retrieved", this);
        }
        return _blSelectionControl;
      }
    }

    private ILevelView BlLevelView
    {
      get
      {
        if (_blLevelView != null && !_blLevelView.IsObjectValid())
        {
          TearDown();
        }
        if (_blLevelView == null)
        {
          var viewName = "";
          // Control names other than these three leave the view name empty.
          switch (_controlName)
          {
            case "LoudSounds":
              viewName = "LoudSounds";
              break;

            case "Volume":
              viewName = "OverallVolume";
              break;

            case "SoftSounds":
              viewName = "SoftSounds";
              break;
          }
          var slotName = _slotsData.GetSlotName(_slotId, _sides.ToSide());
          _blLevelView = (ILevelView)BlViewFactory.CreateView(viewName, _sides.ToSide(), slotName);
          ThrowIfBLReturnsNull(_blLevelView, "LevelView", "viewName '{0}', side '{1}', and slotId '{2}'", viewName, _sides.ToSide(), slotName);
          _blLevelView.LevelChanged += LevelView_LevelChanged;
        }
        return _blLevelView;
      }
    }

    private void LevelView_LevelChanged(object sender, EventArgs e)
    {
      // Level changes from the business layer are reported as a general change.
      RaiseChanged();
    }

    private void SelectionControl_SelectionChanged(object sender, EventArgs e)
    {
      // The cache is cleared first, so handlers that read Selection get the new value.
      _facadeSelection = null;

      if (SelectionChanged != null)
      {
        SelectionChanged(sender, e);
      }
    }

    private void SlotsData_Changed(object sender, EventArgs e)
    {
      // Slot or link changes invalidate all controls; they are rebuilt on next access against the
      // new slot.
      TearDown();
      RaiseChanged();
    }

    /// <summary>
    /// Facade row i maps to business-layer row levelRangeCount-1-i; for example, with 4 level
    /// ranges, facade row 0 lands in row 3. The loop bounds come from the business-layer frame, so
    /// the source is indexed by that shape. The caller owns and disposes the result.
    /// </summary>
    private static IBooleanMatrix GetDisposableBlSelectionFromFacade(ISelectionControl blSelectionControl, Matrix<bool> source)
    {
      var boolMatrix = blSelectionControl.CreateSelection();
      ThrowIfBLReturnsNull(boolMatrix, "Selection");
      if (source != null)
      {
        using (var frame = boolMatrix.GetFrame())
        {
          ThrowIfBLReturnsNull(frame, "selection Frame");
          var levelRangeCount = frame.GetLevelRangeCount();
          var frequencyRangeCount = frame.GetFrequencyRangeCount();
          for (var i = 0; i < levelRangeCount; i++)
          {
            for (var j = 0; j < frequencyRangeCount; j++)
            {
              boolMatrix.SetValue(levelRangeCount - i - 1, j, source[i, j]);
            }
          }
        }
      }
      return boolMatrix;
    }

    private static IBooleanMatrix GetDisposableBLSelection(ISelectionControl blSelectionControl)
    {
      // A null source leaves the created matrix as the business layer returns it.
      return GetDisposableBlSelectionFromFacade(blSelectionControl, null);
    }

    internal static Matrix<bool> GetFacadeSelectionFromBL(ISelectionControl blSelectionControl)
    {
      if (blSelectionControl == null)
      {
        return null;
      }

      // The frame is fetched and checked, but only the matrix itself is passed to the converter.
      using (var selection = blSelectionControl.CreateSelection())
      {
        ThrowIfBLReturnsNull(selection, "Selection");
        using (var selectionFrame = selection.GetFrame())
        {
          ThrowIfBLReturnsNull(selectionFrame, "selection Frame");
          return Convert.BooleanMatrix(selection);
        }
      }
    }



    #region fields

    private readonly SlotsData _slotsData;
    private readonly TuningType _tuningType;
    private readonly SlotId _slotId;
    private readonly Sides _sides;
    private readonly string _controlName;

    /// <summary>
    /// Lazily created business-layer objects; TearDown disposes them and sets them to null.
    /// </summary>
    private ITuningControl _blTuningControl;
    private ISelectionControl _blSelectionControl;
    private ILevelView _blLevelView;


    /// <summary>
    /// Cache for the Selection getter; it is cleared on TearDown, on Selection set and on
    /// business-layer selection changes.
    /// </summary>
    private Matrix<bool> _facadeSelection;

    /// <summary>
    /// Slot the tuning control was built for; it stays Unknown until BlTuningControl builds it.
    /// </summary>
    private SlotId _actualSlotId;

    #endregion
  }
}
