/*
 * Provides one tuning grid, either the MPO grid or the response grid, for a single slot and side,
 * and bridges it between the business-layer views and the selection wrappers of the combined
 * tuning controls. Selection goes to the side-specific combined control, or to the Both control
 * while the slot's sides are really coupled. A non-null selection clears the competitor grid's
 * selection, and the last selection is remembered so it can be reapplied after coupling or target
 * changes. Values, compression ratios and cell states are read lazily from a view created on
 * demand, cached until invalidated and handed out as clones.
 */
using System;
using Evvonex.Gui.Common;
using Evvonex.Common;
using Evvonex.Bl.Fitting.Slotconceptcontrol;
using Evvonex.Bl.Fitting.Slotconceptcontrol.Tuningcontrol;

namespace Evvonex.Gui.BLFacade.V01.Data
{
    /// <see cref="BF.Gui.BLFacade.TuningGridData"/>
    internal class TuningGridData: BaseData, ITuningGridData, IBaseData, IDisposable
    {
        #region Interface

        internal TuningGridData( SessionNode session, SlotId slotId, Side side, TuningType tuningType, string controlName )
            : base( session )
        {
            _slotId = slotId;
            _side = side;
            _tuningType = tuningType;
            _controlName = controlName;
            _slotsData = (SlotsData)session.Fitting.Slots.Data;
            // Looks up the tuning for this slot and type. Its data, its side-specific combined
            // control and its Both control are cast to the concrete types of this namespace.
            var tuning = session.Fitting.Slots[_slotId][tuningType];
            _tuningData = (TuningData)tuning.Data;
            _sideTuningControlComboData = (TuningControlComboData)(((ISideProvider<ITuningSide>)tuning)[side].TuningControl).Data;
            _bothTuningControlComboData = (TuningControlComboData)tuning.Both.TuningControl.Data;
            // These handlers are empty. While subscribed, each combined control holds a delegate
            // that refers to this grid; the subscriptions are removed on dispose.
            _sideTuningControlComboData.Changed += Dummy_KeepAlive;
            _bothTuningControlComboData.Changed += Dummy_KeepAlive;

            // The grid name decides which of the two wrappers of each combined control this grid
            // uses; any name other than MpoGrid or ResponseGrid throws.
            switch( controlName )
            {
              case _mpoGrid:
                _sideSelectionControl = _sideTuningControlComboData.MpoSelectionControl;
                _bothSelectionControl = _bothTuningControlComboData.MpoSelectionControl;
                break;

              case _responseGrid:
                _sideSelectionControl = _sideTuningControlComboData.ResponseSelectionControl;
                _bothSelectionControl = _bothTuningControlComboData.ResponseSelectionControl;
                break;

              default:
                throw new ArgumentException( string.Format( "TuningGridData(): \"{0}\" unexpected!", controlName ), "name" );
            }

            _sideSelectionControl.SelectionChanged += SelectionControl_SelectionChanged;
            _bothSelectionControl.SelectionChanged += SelectionControl_SelectionChanged;
            // Registering pairs this grid with its competitor once both grids of the side exist.
            _tuningData.RegisterGridData( this, side, controlName );
            // Only the grid of the active slot follows active slot changes; every grid follows
            // program linking and coupling changes.
            if( _slotId == SlotId.Active )
            {
                _slotsData.ActiveSlotChanged += TuningControl_TargetChanged;
            }

            _slotsData.ProgramsAreLinkedChanged += TuningControl_TargetChanged;
            _slotsData.SidesAreCoupledChanged += SlotsData_SidesAreCoupledChanged;
        }
        
        internal void ConfigureCompetitorGrid( TuningGridData tuningGridData )
        {
            _competitorGrid = tuningGridData;
        }

        /// <summary>
        /// Invalidated all underlying BL data.
        /// DoesNotChange() Selection, IsAvailable
        /// </summary>
        private void Invalidate()
        {
            _values = null;
            _compressionRatios = null;
            _states = null;
        }

        /// <summary>
        /// Truns down the current BL-Gain control.
        /// DoesNotChange() Selection, IsAvailable
        /// </summary>
        private void TearDown()
        {
            // Each view is unsubscribed before it is disposed, so the disposed view's events no
            // longer reach this grid.
            if( _blResponseView != null )
            {
              _blResponseView.GainSettingsChanged -= View_Changed;
              DisposeSafely( ref _blResponseView );
            }

            if( _blMpoView != null )
            {
              _blMpoView.MaximumPowerOutputChanged -= View_Changed;
              DisposeSafely( ref _blMpoView );
            }
            
            Invalidate();
        }

        #region Overrides

        protected override void DoDisposeManagedResources()
        {
            // TearDown drops the views and caches; the remaining steps detach every handler the
            // constructor attached.
            TearDown();
            _slotsData.SidesAreCoupledChanged -= SlotsData_SidesAreCoupledChanged;
            _slotsData.ProgramsAreLinkedChanged -= TuningControl_TargetChanged;
            _slotsData.ActiveSlotChanged -= TuningControl_TargetChanged;
            _sideSelectionControl.SelectionChanged -= SelectionControl_SelectionChanged;
            _bothSelectionControl.SelectionChanged -= SelectionControl_SelectionChanged;
            _sideTuningControlComboData.Changed -= Dummy_KeepAlive;
            _bothTuningControlComboData.Changed -= Dummy_KeepAlive;
            Invalidate();
            base.DoDisposeManagedResources();
        }

        #endregion

        #region ITuningGridData implementation

        public override string ToString()
        {
            return string.Format( "{0}( {1}, {2}, {3}, {4}{5}{6} )", base.ToString(), _slotId, _side, _tuningType, _controlName,
                                  _blResponseView == null ? "" : ", _blResponseView_" + _blResponseView.GetHashCode(),
                                  _blMpoView == null ? "" : ", _blMpoView_" + _blMpoView.GetHashCode() );
        }

        public bool IsAvailable
        {
            // Available when the slot currently offers this grid's side; the single side is cast
            // to the Sides type for the check.
            get { return _slotsData.GetSides( _slotId ).Contains( (Sides)_side ); }
        }

        public bool IsValidSelection( Matrix<bool> selection )
        {
            return SelectionControl.IsValidSelection( selection );
        }

        public SelectionBounds SelectionBounds
        {
            get
            {
                // Bounds are derived from the tuning type's description, the grid kind (MPO or
                // response) and the current selection, so they follow every selection change.
                return Evvonex.Gui.BLFacade.V01.Convert.SelectionBounds( TuningTypeHelper.Get( _tuningData.TuningType ), _controlName == _mpoGrid ? Evvonex.Gui.BLFacade.V01.Convert.GridType.Mpo : Evvonex.Gui.BLFacade.V01.Convert.GridType.Response, Selection );
            }
        }

        public Matrix<bool> Selection
        {
            get { return SelectionControl.Selection; }

            set
            {
                SetSelection( value );
                // The side is remembered only for non-null selections made while the sides are not
                // really coupled. That side's grid is the one that restores its selection into the
                // Both control when the sides become coupled.
                if( value != null && !_slotsData.GetSidesAreReallyCoupled( _slotId ) )
                {
                    _tuningData.LastSelectedGridSide = _side;
                }
            }
        }

        private void SetSelection( Matrix<bool> value )
        {
            // Only one of the two grids of a side keeps a selection: a non-null selection here
            // clears the competitor's. Clearing with null does not recurse back, because the
            // competitor clears this grid only for non-null values.
            if( _competitorGrid != null && value != null )
            {
                _competitorGrid.SetSelection( null );
            }

            // Cached cell states are dropped, so the next States read fetches them again after the
            // selection change.
            _states = null;
            SelectionControl.Selection = value;
            _lastSelection = value;
        }

        /// <summary>
        /// Retrieves the output values of the grid.
        /// </summary>
        public Matrix< int > Values
        {
            get
            {
                // Reading BlMpoView or BlResponseView creates the view when it is missing and
                // rebuilds it when it has become invalid. Values are fetched only when the view is
                // valid and nothing is cached.
                if( ( _controlName == _mpoGrid ? BlMpoView.IsObjectValid()
                                               : BlResponseView.IsObjectValid() )
                    && _values == null )
                {
                    IIntegerMatrix blValues = null;
                    using( var _ = Performance.Log( "TuningGridData.Values") )
                    {
                        if( _controlName == _mpoGrid )
                        {
                            blValues = BlMpoView.GetMaximumPowerOutputMatrix();
                            ThrowIfBLReturnsNull( blValues, "MaximumPowerOutputMatrix" );
                        }
                        else
                        {
                            blValues = BlResponseView.GetGainSettingMatrix();
                            ThrowIfBLReturnsNull( blValues, "GainSettingMatrix" );
                        }

                        // The business-layer matrix is disposed right after its values are copied.
                        using( blValues )
                        {
                            _values = GetFacadeFromBL( blValues, "Values" );
                        }
                    }
                }
                // A clone is returned so callers cannot alter the cache.
                return _values.Clone();
            }
        }

        public Matrix< double > CompressionRatios
        {
            get
            {
                using( Performance.Log( "TuninGridData.GetCompressionRatios" ))
                {
                    if( _compressionRatios == null )
                    {
                        // The MPO grid has no compression ratios and returns null rather than a
                        // matrix.
                        if( _controlName == _mpoGrid )
                        {
                            return null;
                        }

                        using( var blCr = BlResponseView.GetCompressionRatioMatrix() )
                        {
                            ThrowIfBLReturnsNull( blCr, "CompressionRatioMatrix" );
                            _compressionRatios = GetFacadeFromBL( blCr, "CR matrix" );
                        }
                    }
                    return _compressionRatios.Clone();
                }
            }
        }

        /// <summary>
        /// Retrieves the modifiability states of the grid.
        /// </summary>
        public Matrix< TuningGridCellState > States
        {
            get
            {
                // Cached until Invalidate or a selection change clears it.
                if( _states == null )
                {
                    using( var _ = Performance.Log( "TuningGridData.GetStates" ) )
                    {
                        using( var states = _controlName == _mpoGrid
                                            ? BlMpoView.GetModifiabilityMatrix()
                                            : BlResponseView.GetModifiabilityMatrix() )
                        {
                            ThrowIfBLReturnsNull( states, "ModifiabilityMatrix" );
                            _states = GetFacadeFromBL( states );
                        }
                    }
                }
                return _states.Clone();
            }
        }

        #endregion

        #endregion

        /// <summary>
        /// Marks the data as invalid and propagates CHANGED.
        /// </summary>
        private void View_Changed( object sender, EventArgs e )
        {
            using( GetUpdater() )
            {
                // All cached matrices are dropped; the views themselves stay.
                Invalidate();

                // Only the MPO grid forwards, so an MPO change also invalidates and notifies the
                // response grid of the same side, while a response change stays local. The
                // forwarded call cannot come back, since the response grid does not forward.
                if( _controlName == _mpoGrid && _competitorGrid != null )
                {
                    _competitorGrid.View_Changed( sender, e );
                }

                RaiseChanged();
            }
        }

        private void SelectionControl_SelectionChanged( object sender, EventArgs e )
        {
            using( GetUpdater() )
            {
                // Selection is read from the control that matches the current coupling state. An
                // empty selection is remembered as null, so no selection is restored for it later.
                var selection = Selection;
                _lastSelection = selection.IsEmpty ? null : Selection;
                RaiseChanged();
            }
        }

        private void SlotsData_SidesAreCoupledChanged( object sender, EventArgs e)
        {
            using( var _ = Log.GetIndenter( "{0}.SlotsData_SidesAreCoupledChanged()", this ) )
            {
                // Since && binds before ||, the selection is reapplied in two cases: the sides are
                // really coupled and this grid's side was selected last, or the sides are
                // uncoupled and this side is available. Example: after coupling, only the
                // last-selected side pushes its remembered selection into the Both control; after
                // uncoupling, each available side reapplies its own.
                if( _slotsData.GetSidesAreReallyCoupled( _slotId ) && _side == _tuningData.LastSelectedGridSide
                  || !_slotsData.SidesAreCoupled && IsAvailable )
                {
                    using( GetUpdater() )
                    {
                        Log.DebugFlow( "set Selection to {0}", _lastSelection == null ? "null" : "selected" );
                        SetSelection( _lastSelection );
                    }
                }
            }
        }

        private void TuningControl_TargetChanged( object sender, EventArgs e )
        {
            using( var _ = Log.GetIndenter( "{0}.TuningControl_TargetChanged()", this ) )
            {
                using( GetUpdater() )
                {
                    // Views for the old target are dropped with their cached data; new ones are
                    // created lazily on the next read.
                    TearDown();
                    Invalidate();
                    if( IsAvailable )
                    {
                        // While coupled, only the grid of the last selected side writes its
                        // selection, so the Both control does not receive the other side's
                        // selection.
                        if( _slotsData.GetSidesAreReallyCoupled( _slotId ) && _tuningData.LastSelectedGridSide != _side )
                        {
                            Log.DebugFlow( "{0} side ignored", _side );
                        }
                        else
                        {
                            Log.DebugFlow( "set Selection to {0}", _lastSelection == null ? "null" : "selected" );
                            SetSelection( _lastSelection);
                        }
                    }
                    else
                    {
                        Log.DebugFlow( "program {0} not available on side {1}, event ignored", _slotsData.GetSlotId(_slotId), _side);
                    }

                    // Changed is raised in every case, even when the selection was left alone,
                    // because the caches were dropped.
                    RaiseChanged();
                }
                _.Context = string.Format( "{0}.TuningControl_TargetChanged()", this );
            }
        }

        private void Dummy_KeepAlive( object sender, EventArgs e )
        {
        }

        /// <summary>
        /// Copies an integer matrix into a facade matrix with levels as rows and frequencies as
        /// columns, reversing the level order so that level l goes to row lCount - l - 1. Example:
        /// with 4 levels, level 0 lands in row 3 and level 3 in row 0. Any failure while reading
        /// values is rethrown with the given name.
        /// </summary>
        internal static Matrix< int > GetFacadeFromBL( IIntegerMatrix source, string name )
        {
            using( var frame = source.GetFrame() )
            {
                ThrowIfBLReturnsNull( frame, "Frame" );
                int fCount = frame.GetFrequencyRangeCount();
                int lCount = frame.GetLevelRangeCount();
                var matrix = new Matrix< int >( lCount, fCount );
                try
                {
                    for( int l = 0; l < lCount; ++l )
                    {
                        for( int f = 0; f < fCount; ++f )
                        {
                            int value = source.GetValue( l, f );
                            matrix[lCount - l - 1, f] = value;
                        }
                    }
                }
                catch( Exception ex )
                {
                    throw new InvalidOperationException( "Can't copy " + name + " matrix values", ex );
                }
                return matrix;
            }
        }

        /// <summary>
        /// Same copy and row reversal as the integer overload, for double values.
        /// </summary>
        internal static Matrix< double > GetFacadeFromBL( IDoubleMatrix source, string name )
        {
            using( var frame = source.GetFrame() )
            {
                ThrowIfBLReturnsNull( frame, "Frame" );
                int fCount = frame.GetFrequencyRangeCount();
                int lCount = frame.GetLevelRangeCount();
                var matrix = new Matrix< double >( lCount, fCount );
                try
                {
                    for( int l = 0; l < lCount; ++l )
                    {
                        for( int f = 0; f < fCount; ++f )
                        {
                            double value = source.GetValue( l, f );
                            matrix[lCount - l - 1, f] = value;
                        }
                    }
                }
                catch( Exception ex )
                {
                    throw new InvalidOperationException( "Can't copy " + name + " values", ex );
                }
                return matrix;
            }
        }

        /// <summary>
        /// Maps each modifiability state to a cell state with the same row reversal. Visible and
        /// modifiable cells become Writable and not-modifiable cells become Readable; not visible,
        /// quiet-zone and any other value stay NotWritable.
        /// </summary>
        private static Matrix< TuningGridCellState > GetFacadeFromBL( IModifiabilityMatrix source )
        {
            using( var frame = source.GetFrame() )
            {
                ThrowIfBLReturnsNull( frame, "Frame" );
                int fCount = frame.GetFrequencyRangeCount();
                int lCount = frame.GetLevelRangeCount();
                var matrix = new Matrix< TuningGridCellState >( lCount, fCount );
                try
                {
                    for( int l = 0; l < lCount; ++l )
                    {
                        for( int f = 0; f < fCount; ++f )
                        {
                            var state = source.GetValue( l, f );
                            var value = TuningGridCellState.NotWritable;
                            switch( state )
                            {
                              case EModifiabilityState.E_NOT_VISIBLE: break;
                              case EModifiabilityState.E_MODIIABILITY_VISIBLE: value = TuningGridCellState.Writable; break;
                              case EModifiabilityState.E_NOT_MODIIABILITY: value = TuningGridCellState.Readable; break;
                              case EModifiabilityState.E_QUIETE_ZONE: break;
                            }

                            matrix[lCount - l - 1, f] = value;
                        }
                    }
                }
                catch( Exception ex )
                {
                    throw new InvalidOperationException( "Can't copy States matrix values", ex );
                }
                return matrix;
            }
        }

        private IResponseView BlResponseView
        {
            get
            {
                // An invalid existing view triggers TearDown, which drops both views and all
                // caches; a new view is then created.
                if( _blResponseView != null && !_blResponseView.IsObjectValid() )
                {
                    TearDown();
                }
                if( _blResponseView == null )
                {
                    // Only the response grid may create a response view; the MPO grid throws here.
                    if (_controlName != _responseGrid)
                    {
                        throw new InvalidOperationException(string.Format("TuningGridData_{0}: cannot have a BlResponseView!", _controlName));
                    }

                    string slotName = _slotsData.GetSlotName( _slotId, _side );
                    // The view is created from the tuning type's view name, the side and the slot
                    // name resolved for this slot and side. It is then subscribed, so gain changes
                    // invalidate the caches.
                    _blResponseView = (IResponseView)BlViewFactory.CreateView( TuningTypeHelper.Get( _tuningData.TuningType ).ResponseViewName, _side, slotName );
                    ThrowIfBLReturnsNull( _blResponseView, "tuning ResponseView",
                                          "tuningType '{0}', side '{1}', and slotId '{2}'",
                                          _tuningData.TuningType, _side, slotName );
                    _blResponseView.GainSettingsChanged += View_Changed;
                }
                return _blResponseView;
            }
        }

        private IMaximumPowerOutputView BlMpoView
        {
            get
            {
                // Same lifecycle as BlResponseView, restricted to the MPO grid and subscribed to
                // MPO changes.
                if( _blMpoView != null && !_blMpoView.IsObjectValid() )
                {
                    TearDown();
                }
                if( _blMpoView == null )
                {
                    if (_controlName != _mpoGrid)
                    {
                        throw new InvalidOperationException(string.Format("TuningGridData_{0}: cannot have a BlMpoView!", _controlName));
                    }

                    string slotName = _slotsData.GetSlotName( _slotId, _side );
                    _blMpoView = (IMaximumPowerOutputView)BlViewFactory.CreateView( TuningTypeHelper.Get( _tuningData.TuningType ).MpoViewName, _side, slotName );
                    ThrowIfBLReturnsNull( _blMpoView, "tuning MpoView",
                                          "tuningType '{0}', side '{1}', and slotId '{2}'",
                                          _tuningData.TuningType, _side, slotName );
                    _blMpoView.MaximumPowerOutputChanged += View_Changed;
                }
                return _blMpoView;
            }
        }

        private TuningControlComboData.TuningSelectionControl SelectionControl
        {
            get
            {
              // The side wrapper is used unless the slot's sides are really coupled, in which case
              // the shared Both wrapper is used.
              return !_slotsData.GetSidesAreReallyCoupled( _slotId ) ? _sideSelectionControl : _bothSelectionControl;
            }
        }

        private const string _responseGrid = "ResponseGrid";
        private const string _mpoGrid = "MpoGrid";
        private IResponseView _blResponseView;
        private IMaximumPowerOutputView _blMpoView;
        private readonly SlotsData _slotsData;
        private readonly TuningData _tuningData;
        private readonly TuningControlComboData _sideTuningControlComboData;
        private readonly TuningControlComboData _bothTuningControlComboData;
        private readonly TuningControlComboData.TuningSelectionControl _sideSelectionControl, _bothSelectionControl;
        /// <summary>
        /// Set by TuningData once the other grid of the same side registers; null until then.
        /// </summary>
        private TuningGridData _competitorGrid;
        private Matrix< int > _values;
        private Matrix< double > _compressionRatios;
        private Matrix<TuningGridCellState> _states;
        private readonly string _controlName;
        private readonly SlotId _slotId;
        private readonly Side _side;
        private readonly TuningType _tuningType;
        /// <summary>
        /// Last non-empty selection, or null. The coupling and target change handlers reapply it.
        /// </summary>
        private Matrix< bool > _lastSelection;
    }
}
