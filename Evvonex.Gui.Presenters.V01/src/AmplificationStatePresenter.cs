/*
 * Coordinates the amplification screen's three tuning pages with the per-side response graphs. On
 * activation it subscribes to the response and MPO grids of the active slot's Tuning2 and Tuning3
 * for each available side. Each grid is mapped to its side's graph and its grid type, so a grid
 * change refreshes that graph's selection bounds when the type matches the grid the user last
 * selected in. Only one page presenter at a time holds the selection and compression handlers,
 * chosen from the current tuning type or the runtime preference. A SyncContext records the last
 * selection, side, grid type and compression side, and a slot change clears all selections when
 * that record is incomplete on a two-sided fitting.
 */
using System.Collections.Generic;
using System;
using Evvonex.Common;
using Evvonex.Gui.BLFacade.V01;
using Evvonex.Gui.Presenters;
using Evvonex.Vcl.Common;
using Evvonex.Gui.Common;
using Evvonex.Localization;
using Evvonex.Gui.BLFacade.V01.Data;

namespace Evvonex.Gui.Presenters.V01
{
    public class AmplificationStatePresenter : TuningStatePresenter
    {
        /// <summary>
        /// Kind of grid a tuning grid is registered as. UNDEFINED is the value of a fresh
        /// SyncContext, and while it stays set, Slots_NodeChanged clears all selections.
        /// </summary>
        public enum GridType
        {
            UNDEFINED,
            Response,
            Mpo
        }

        /// <summary>
        /// Page presenter for each tuning type, filled in AddPages from AddPage.
        /// ActivateTuningPresenter replaces a null entry with the presenter at the stored page
        /// index, and creates and initializes one if that slot is empty too.
        /// </summary>
        protected readonly Dictionary<TuningType, ITuningPagePresenter> TuningPagePresenters = new Dictionary<TuningType, ITuningPagePresenter>();

        /// <summary>
        /// Tuning business object of the attached page. When the page has none, it falls back to
        /// the active slot's Tuning2. Read through BlTuning, which attaches a page first if this is
        /// still null.
        /// </summary>
        private ITuning _blTuning;

        /// <summary>
        /// Maps each subscribed grid to its side's graph. It is rebuilt on every activation, so the
        /// keys are the grids of the slot that was active at that time.
        /// </summary>
        private readonly Dictionary<ITuningGrid, ResponseGraphPresenter> _gridToGraphDictionary = new Dictionary<ITuningGrid, ResponseGraphPresenter>();

        /// <summary>
        /// Has the same keys as the graph map. TuningGridData_Changed compares the stored type with
        /// Sync.LastGridType to decide whether a change should reach the graph.
        /// </summary>
        private readonly Dictionary<ITuningGrid, GridType> _gridToType = new Dictionary<ITuningGrid, GridType>();


        /// <summary>
        /// Record of the user's last selection. ClearAllSelections swaps in a new instance that
        /// carries over only LastGridType, so the grid type survives a clear while grid, selection
        /// and sides return to their default values.
        /// </summary>
        private class SyncContext
        {
            internal Side LastCompressionVisible { get; set; }
            internal Side LastSelectedSide { get; set; }
            internal GridType LastGridType { get; set; }
            internal IDataGrid LastGridSelected { get; set; }
            internal Matrix<Boolean> LastSelection { get; set; }

            internal SyncContext() { }

            internal SyncContext(GridType lastGridType) : this()
            {
                LastGridType = lastGridType;
            }
        }

        /// <summary>
        /// Replaced as a whole by ClearAllSelections; all reads go through Sync, so they always see
        /// the current instance.
        /// </summary>
        private SyncContext _sync = new SyncContext();

        /// <summary>
        /// Set when the attached page is a BaseAdvancedTuningPagePresenter and cleared when that
        /// page is detached; every handler that uses it checks for null first.
        /// </summary>
        private BaseAdvancedTuningPagePresenter _lastActiveTuning23 = null;
        /// <summary>
        /// Read from slot data at initialization and refreshed on every grid change. When set, a
        /// selection also updates the tooltip of the opposite side.
        /// </summary>
        private bool _sidesAreCoupled = false;

        protected override void DoInitialize()
        {
            base.DoInitialize();

            _sidesAreCoupled = Session.Fitting.Slots.Data.SidesAreCoupled;
        }

        /// <summary>
        /// PagePresenters.Count is read before each AddPage, so the stored index is the position
        /// the new page is expected to take; with no earlier pages these are 0, 1 and 2.
        /// ActivateTuningPresenter uses them to find or create the page later.
        /// </summary>
        protected override void AddPages()
        {
            TuningPageIndexes.Add(TuningType.Tuning1, PagePresenters.Count);
            TuningPagePresenters.Add(TuningType.Tuning1, AddPage<Tuning1PagePresenter>(Tokens.NAV_SUB_TUNING_1, Tokens.TT_SUB_NAV_TUNING_1));

            TuningPageIndexes.Add(TuningType.Tuning2, PagePresenters.Count);
            TuningPagePresenters.Add(TuningType.Tuning2, AddPage<Tuning2PagePresenter>(Tokens.NAV_SUB_TUNING_2, Tokens.TT_SUB_NAV_TUNING_2));

            TuningPageIndexes.Add(TuningType.Tuning3, PagePresenters.Count);
            TuningPagePresenters.Add(TuningType.Tuning3, AddPage<Tuning3PagePresenter>(Tokens.NAV_SUB_TUNING_3, Tokens.TT_SUB_NAV_TUNING_3));
        }

        protected override void OnActivate()
        {
            base.OnActivate();

            // Handlers from an earlier activation are removed and both maps cleared before
            // re-registering. Dictionary.Add would otherwise throw on a grid already present, and
            // a grid could fire twice.
            foreach (ITuningGrid grid in _gridToType.Keys)
            {
                grid.NodeChanged -= TuningGridData_Changed;
            }
            _gridToGraphDictionary.Clear();
            _gridToType.Clear();

            var avSides = Session.AvailableSides;

            // Both the Tuning2 and Tuning3 grids are registered for each side, all pointing at
            // that side's graph; TuningGridData_Changed later filters by the tuning type of the
            // grid's owner.
            foreach (Side side in avSides)
            {
                AttachTuningGridToGraph(Session.Fitting.Slots.Active.Tuning2[side].ResponseGrid, Graphs[side], GridType.Response);
                AttachTuningGridToGraph(Session.Fitting.Slots.Active.Tuning3[side].ResponseGrid, Graphs[side], GridType.Response);

                AttachTuningGridToGraph(Session.Fitting.Slots.Active.Tuning2[side].MpoGrid, Graphs[side], GridType.Mpo);
                AttachTuningGridToGraph(Session.Fitting.Slots.Active.Tuning3[side].MpoGrid, Graphs[side], GridType.Mpo);
            }

            // Runs after the grid maps are rebuilt and before the slots subscription.
            ActivateTuningPresenter();

            Session.Fitting.Slots.NodeChanged += Slots_NodeChanged;
        }

        protected override void OnDeactivate()
        {
            // Detaches the grids of the slot that is active now. Then every page presenter is
            // detached, which also clears _lastActiveTuning23.
            var avSides = Session.AvailableSides;

            foreach (Side side in avSides)
            {
                DetachTuningGridToGraph(Session.Fitting.Slots.Active.Tuning2[side].ResponseGrid);
                DetachTuningGridToGraph(Session.Fitting.Slots.Active.Tuning3[side].ResponseGrid);

                DetachTuningGridToGraph(Session.Fitting.Slots.Active.Tuning2[side].MpoGrid);
                DetachTuningGridToGraph(Session.Fitting.Slots.Active.Tuning3[side].MpoGrid);
            }

            foreach (KeyValuePair<TuningType, ITuningPagePresenter> pagePresenterKV in TuningPagePresenters)
            {
                DetachTuningPresenter(pagePresenterKV.Value);
            }

            Session.Fitting.Slots.NodeChanged -= Slots_NodeChanged;

            base.OnDeactivate();
        }

        /// <summary>
        /// After the base handler changes the tuning type, the matching page is attached and each
        /// side's graph takes the selection bounds of that tuning's response grid.
        /// </summary>
        protected override void OnTuningTypeChanged(System.EventArgs e)
        {
            base.OnTuningTypeChanged(e);
            ActivateTuningPresenter();
            var avSides = Session.Fitting.Slots.Active.AvailableSides;
            foreach (Side side in avSides)
            {
                if (Graphs[side] != null)
                {
                    Graphs[side].UpdateSelectionData(BlTuning[side].ResponseGrid.Data.SelectionBounds);
                }
            }
        }

        /// <summary>
        /// Remembers which side's compression trigger was clicked last; Slots_NodeChanged copies
        /// that side's compression-ratio visibility to the other side.
        /// </summary>
        private void TrigCompressionRight_Click(object sender, EventArgs e)
        {
            Sync.LastCompressionVisible = Side.Right;
        }

        private void TrigCompressionLeft_Click(object sender, EventArgs e)
        {
            Sync.LastCompressionVisible = Side.Left;
        }

        /// <summary>
        /// A non-empty selection with an advanced page attached records the grid and the selection.
        /// The side is Right only when the sender is the right response or right MPO grid, and Left
        /// otherwise. The type is Mpo when the sender is either MPO grid, and Response otherwise.
        /// Tooltips and undo tokens then follow that type. In any other case the stored selection
        /// matrix is cleared.
        /// </summary>
        private void DataGrid_SelectionChanged(object sender, EventArgs<Matrix<bool>> e)
        {

            if (!e.Data.IsEmpty && _lastActiveTuning23 != null)
            {
                Sync.LastGridSelected = sender as IDataGrid;
                Sync.LastSelection = e.Data;


                if ((_lastActiveTuning23.TuningGrid[Side.Right] != null && Sync.LastGridSelected == _lastActiveTuning23.TuningGrid[Side.Right].dataGrid) ||
                    (_lastActiveTuning23.MpoGrid[Side.Right] != null && Sync.LastGridSelected == _lastActiveTuning23.MpoGrid[Side.Right].dataGrid))
                {
                    Sync.LastSelectedSide = Side.Right;
                }
                else
                {
                    Sync.LastSelectedSide = Side.Left;
                }

                if ((_lastActiveTuning23.MpoGrid[Side.Right] != null && Sync.LastGridSelected == _lastActiveTuning23.MpoGrid[Side.Right].dataGrid) ||
                    (_lastActiveTuning23.MpoGrid[Side.Left] != null && Sync.LastGridSelected == _lastActiveTuning23.MpoGrid[Side.Left].dataGrid))
                {
                    Sync.LastGridType = GridType.Mpo;
                }
                else
                {
                    Sync.LastGridType = GridType.Response;
                }

                _lastActiveTuning23.tuningControls.AttachToolTip(TuningType, Sync.LastGridType, Sync.LastSelectedSide);
                _lastActiveTuning23.tuningControls.SetUndoableActionTokens(Sync.LastGridType);

                // With coupled sides the opposite side's tooltip is attached too, so a Left
                // selection in an MPO grid also sets Right's tooltip to the Mpo type.
                if (_sidesAreCoupled)
                {
                    switch (Sync.LastSelectedSide)
                    {
                        case Side.Right:
                            _lastActiveTuning23.tuningControls.AttachToolTip(
                                TuningType,
                                Sync.LastGridType,
                                Side.Left );
                            break;
                        case Side.Left:
                            _lastActiveTuning23.tuningControls.AttachToolTip(
                                TuningType,
                                Sync.LastGridType,
                                Side.Right);
                            break;
                    }
                }
            }
            else if (Sync.LastSelection != null)
            {
                Sync.LastSelection.Clear();
            }
        }

        /// <summary>
        /// Sends the event's bounds straight to the graph of each side named in the event, skipping
        /// sides without a graph.
        /// </summary>
        void Tuning1_SelectionChanged(object sender, CurveSelectionChangedEventArgs e)
		{
			var avSides = e.Sides;
			foreach (Side side in avSides)
			{
				if (Graphs[side] != null)
				{
				    Graphs[side].UpdateSelectionData(e.SelectionBounds);
				}
			}
		}

        /// <summary>
        /// Refreshes a graph only for a registered grid whose owning tuning (the grid's
        /// grandparent) has the current tuning type and whose registered type equals the last
        /// selected type. For example, after an MPO selection on Tuning3, a change in Tuning3's
        /// right MPO grid updates the right graph, while changes in its response grid or in Tuning2
        /// grids are ignored. An unavailable grid passes null bounds. The coupling flag is
        /// refreshed on every change.
        /// </summary>
        private void TuningGridData_Changed(object sender, EventArgs e)
        {
            var sendingGrid = sender as ITuningGrid;
            if (sendingGrid != null && _gridToGraphDictionary.ContainsKey(sendingGrid))
            {
                var currentTuning = ((ITuning)((ITuningGrid)sender).Parent.Parent).Data;
                if (currentTuning.TuningType == TuningType && _gridToType.ContainsKey(sendingGrid) && _gridToType[sendingGrid] == Sync.LastGridType)
                {
                    var responseGraph = _gridToGraphDictionary[sendingGrid];

                    if (responseGraph != null)
                    {
                        responseGraph.UpdateSelectionData(sendingGrid.Data.IsAvailable ? sendingGrid.Data.SelectionBounds : null);
                    }
                }
            }

            _sidesAreCoupled = Session.Fitting.Slots.Active.Data.SidesAreReallyCoupled;
        }

        void Slots_NodeChanged(object sender, System.EventArgs e)
        {
            if (_lastActiveTuning23 != null)
            {
                _lastActiveTuning23.tuningControls.SetUndoableActionTokens(Sync.LastGridType);
            }

            // Only on a two-sided fitting: when no complete selection is recorded, all selections
            // are cleared. The compression side is copied first because ClearAllSelections
            // replaces the record and resets that side to its default. If a trigger was clicked,
            // its side's visibility is then mirrored onto the other side.
            if (Session.AvailableSides.HasBoth)
            {
                if (Sync.LastGridSelected == null ||
                    Sync.LastSelection == null ||
                    Sync.LastSelection.IsEmpty ||
                    Sync.LastGridType == GridType.UNDEFINED)
                {
                    Side lastCompressionVisible = Sync.LastCompressionVisible;
                    ClearAllSelections(BlTuning);

                    if (_lastActiveTuning23 != null && lastCompressionVisible != Side.Unknown)
                    {
                        _lastActiveTuning23.SetCompressionRatioVisible(Sides.Other(lastCompressionVisible), _lastActiveTuning23.TuningGrid[lastCompressionVisible].dataGrid.CompressionRatioVisible);
                    }
                }
            }

            // Visibility is refreshed whatever the side count.
            if (_lastActiveTuning23 != null)
            {
                _lastActiveTuning23.UpdateVisibility();
            }
        }

        /// <summary>
        /// Attaches the current page lazily when no tuning has been set yet, since
        /// AttachTuningPresenter is where _blTuning gets assigned.
        /// </summary>
        private ITuning BlTuning 
        { 
            get 
            { 
                if (_blTuning == null)
                {
                    ActivateTuningPresenter();
                }
                return _blTuning;
            } 
        }

        /// <summary>
        /// A null tuning returns without touching the sync record. Otherwise the record is
        /// replaced, keeping only the grid type, and the response and MPO grid selections of each
        /// available side are set to null.
        /// </summary>
        private void ClearAllSelections(ITuning tuning)
        {
            if (tuning == null)
            {
                return;
            }

            _sync = new SyncContext(_sync.LastGridType);

            var avSides = Session.Fitting.Slots.Active.AvailableSides;

            foreach (Side side in avSides)
            {
                tuning[side].ResponseGrid.Data.Selection = null;
                tuning[side].MpoGrid.Data.Selection = null;
            }
        }

        private SyncContext Sync
        {
            get { return _sync; }
        }

        /// <summary>
        /// Dictionary.Add throws on a grid that is already registered, which is why OnActivate
        /// clears both maps before calling this.
        /// </summary>
        private void AttachTuningGridToGraph(ITuningGrid grid, ResponseGraphPresenter graph, GridType gridType)
        {
            _gridToGraphDictionary.Add(grid, graph);
            _gridToType.Add(grid, gridType);
            grid.NodeChanged += TuningGridData_Changed;
        }

        /// <summary>
        /// Dictionary.Remove on an absent key does nothing, so detaching an unregistered grid is
        /// harmless for the maps.
        /// </summary>
        private void DetachTuningGridToGraph(ITuningGrid grid)
        {
            grid.NodeChanged -= TuningGridData_Changed;
            _gridToGraphDictionary.Remove(grid);
            _gridToType.Remove(grid);
        }

        /// <summary>
        /// Null is ignored. An advanced page becomes _lastActiveTuning23, and any other page resets
        /// LastGridSelected. The page's tuning becomes _blTuning; if the page has none, the
        /// previous one is kept, or the active slot's Tuning2 is used when none exists yet. After
        /// the four handlers are hooked up, LastGridSelected is reset, so on a two-sided fitting
        /// the next slot change clears selections unless the user selects again.
        /// </summary>
        private void AttachTuningPresenter(ITuningPagePresenter tuningPagePresenter)
        {
            if (tuningPagePresenter == null)
            {
                return;
            }

            //indicates an advanced tuning page
            if (tuningPagePresenter is BaseAdvancedTuningPagePresenter)
            {
                _lastActiveTuning23 = (BaseAdvancedTuningPagePresenter)tuningPagePresenter;
            }
            else
            {
                Sync.LastGridSelected = null; //this leads to clearing all selections if one has switched the tuning page
            }
        
            if (tuningPagePresenter.BlTuning == null)
            {
                if (_blTuning == null)
                {
                    _blTuning = Session.Fitting.Slots.Active.Tuning2;
                }
            }
            else
            {
                _blTuning = tuningPagePresenter.BlTuning;
            }

            tuningPagePresenter.Attach(Tuning1_SelectionChanged, DataGrid_SelectionChanged, TrigCompressionLeft_Click, TrigCompressionRight_Click);
            Sync.LastGridSelected = null;
        }

        /// <summary>
        /// Clears _lastActiveTuning23 when it is the page being detached, then unhooks the same
        /// four handlers that Attach added.
        /// </summary>
        private void DetachTuningPresenter(ITuningPagePresenter tuningPagePresenter)
        {
            if (_lastActiveTuning23 == tuningPagePresenter)
            {
                _lastActiveTuning23 = null;
            }

            if (tuningPagePresenter == null)
            {
                return;
            }

            tuningPagePresenter.Detach(Tuning1_SelectionChanged, DataGrid_SelectionChanged, TrigCompressionLeft_Click, TrigCompressionRight_Click);
        }

        /// <summary>
        /// Uses the runtime preference when the tuning type is Unknown, and throws
        /// ArgumentException with a logged message for a type that AddPages never registered. A
        /// null entry is filled from PagePresenters at the stored index, or created and
        /// initialized. All other pages are detached before the chosen one is attached, so only one
        /// page holds the handlers. Selections are then cleared inside a session updater, and the
        /// layout is recalculated.
        /// </summary>
        private void ActivateTuningPresenter()
        {
            TuningType tuningType = TuningType;

            if (tuningType == TuningType.Unknown)
            {
                tuningType = RuntimePreferences.AmplificationTuningType;
            }

            if (!TuningPagePresenters.ContainsKey(tuningType))
            {
                throw new ArgumentException(Log.Error("AmplificationStatePresenter.ActivateTuningPresenter(): Page {0} missing!", tuningType));
            }

            if (TuningPagePresenters[tuningType] == null)
            {
                TuningPagePresenters[tuningType] = PagePresenters[TuningPageIndexes[tuningType]] as ITuningPagePresenter;
                if (TuningPagePresenters[tuningType] == null)
                {
                    TuningPagePresenters[tuningType] = (ITuningPagePresenter)CreatePagePresenter(TuningPageIndexes[tuningType]);
                    TuningPagePresenters[tuningType].Initialize();
                }
            }

            foreach (KeyValuePair<TuningType, ITuningPagePresenter> kv in TuningPagePresenters)
            {
                if (kv.Key != tuningType)
                {
                    DetachTuningPresenter(kv.Value);
                }
            }

            foreach (KeyValuePair<TuningType, ITuningPagePresenter> kv in TuningPagePresenters)
            {
                if (kv.Key == tuningType)
                {
                    AttachTuningPresenter(kv.Value);
                }
            }

            using (Session.GetUpdater())
            {
                ClearAllSelections(_blTuning);
            }

            CalculateLayout();
        }
    }
}
