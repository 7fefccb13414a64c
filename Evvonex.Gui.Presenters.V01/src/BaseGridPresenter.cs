/*
 * Keeps a data grid view in step with a tuning grid from the business layer. Configure stores the
 * grid, side, tuning type and frequency count, shapes the view and creates an update-lock
 * observer. While the lock is not held, node changes from the tuning grid schedule LazyUpdateData
 * for idle time, and it copies values, compression ratios, cell states and the selection into the
 * grid. Selections made in the grid go back to the tuning grid when valid and are reverted
 * otherwise.
 */
using System;

using Evvonex.Common;
using Evvonex.Gui.BLFacade.V01;
using Evvonex.Gui.Common;
using Evvonex.Vcl.Common;

namespace Evvonex.Gui.Presenters.V01
{
/// <summary>
/// Base class for all presenters presenting grid data
/// </summary>
public class BaseGridPresenter : BasePresenter
{
#region local globals declarations ------------------------------------------
	// Update on node changed
	//
	protected ITuningGrid _blTuningGrid;

	private Side _side;
	private TuningType _tuningType;
	private int _frequencyCount;
	private ILockObserver _updateLockObserver;
#endregion local globals declarations

#region public methods ------------------------------------------------------
	/// <summary>
	/// Configure this <c>BaseGridPresenter</c>.
	/// </summary>
	/// <param name="side">The ear side of interest.</param>
	/// <param name="tuningType">The tuning type of interest.</param>
	/// <param name="blTuningGrid">The technical object.</param>
	/// <param name="frequencyCount">The number of frequencies used in this grid.</param>
	public void Configure(Side side, TuningType tuningType, ITuningGrid blTuningGrid, int frequencyCount)
	{
		_side = side;
		_tuningType = tuningType;
		_blTuningGrid = blTuningGrid;
		_frequencyCount = frequencyCount;

		((Evvonex.Gui.Views.V01.Types.ITuningGrid)View).Configure(side, tuningType, frequencyCount);

		// The callback re-enters tuning_NodeChanged, so whenever the observer invokes it, the same
		// lock check and idle scheduling apply.
		_updateLockObserver = Session.Fitting.GetUpdateLockModalObserver(null, () => tuning_NodeChanged(null, EventArgs.Empty));
	}

	protected override void DoDisposeManagedResources()
	{
		DisposeSafely(ref _updateLockObserver);

		base.DoDisposeManagedResources();
	}

	protected override void DoInitialize()
	{
		base.DoInitialize();

		// The tuning grid is set only by Configure, so when it is non-null, the lock observer read
		// in tuning_NodeChanged exists too.
		if (_blTuningGrid != null)
		{
			tuning_NodeChanged(null, null);
		}
	}

	protected override void OnActivate()
	{
		Log.DebugFlow("BaseGridPresenter.Activated {0}", _tuningType);

		if (_blTuningGrid != null)
		{
			_blTuningGrid.NodeChanged += tuning_NodeChanged;
			// Triggers an immediate refresh so changes made while the presenter was inactive are
			// shown.
			tuning_NodeChanged(null, null);
		}
		dataGrid.SelectionChanged += dataGrid_SelectionChanged;
		base.OnActivate();
	}

	protected override void OnDeactivate()
	{
		Log.DebugFlow("BaseGridPresenter.Deactivated{0}", _tuningType);

		if (_blTuningGrid != null)
		{
			_blTuningGrid.NodeChanged -= tuning_NodeChanged;
		}
		dataGrid.SelectionChanged -= dataGrid_SelectionChanged;
		base.OnDeactivate();
	}
#endregion public methods

#region protected methods --------------------------------------------------
	/// <summary>
	/// Gets the tuning type.
	/// </summary>
	protected TuningType TuningType
	{
		get { return _tuningType; }
	}
#endregion protected methods

#region event handlers -----------------------------------------------------
	private void dataGrid_SelectionChanged(object sender, EventArgs<Matrix<bool>> e)
	{
		if (_blTuningGrid != null)
		{
			if (_blTuningGrid.Data.IsValidSelection(e.Data))
			{
				_blTuningGrid.Data.Selection = e.Data;
			}
			else
			{
				// An invalid selection is rejected by putting the tuning grid's current selection
				// back into the view.
				dataGrid.CellSelection = _blTuningGrid.Data.Selection;
			}
		}
	}

	private void tuning_NodeChanged(object sender, EventArgs e)
	{
		if (_updateLockObserver.IsLocked)
		{
			return;
		}

		Log.DebugFlow("BaseGridPresenter.tuning_NodeChanged{0}", _tuningType);
		((VclContext)Context).RunWhenIdle(LazyUpdateData);
	}

	private void LazyUpdateData()
	{
		// Because it runs after the change that queued it, a grid or session disposed in the
		// meantime ends the update silently.
		if (dataGrid == null || dataGrid.IsDisposed || _blTuningGrid.SessionIsDisposed)
		{
			return;
		}

		if (_blTuningGrid.Data.IsAvailable)
		{
			// If the tuning grid now reports a different column count, for example 16 where the
			// view was configured for 12, the view is reconfigured for 16 before values are
			// assigned; this also creates a new lock observer.
			if (_blTuningGrid.Data.Selection.ColCount != _frequencyCount)
			{
				_frequencyCount = _blTuningGrid.Data.Selection.ColCount;
				Configure(_side, _tuningType, _blTuningGrid, _frequencyCount);
			}

			dataGrid.Values = _blTuningGrid.Data.Values;
			dataGrid.CompressionRatios = _blTuningGrid.Data.CompressionRatios;
			// Null states clear the view's states; otherwise they are converted to the view's
			// cell-state type.
			dataGrid.States = (_blTuningGrid.Data.States == null) ? null : _blTuningGrid.Data.States.ConvertTo<DataGridCellState>();
			dataGrid.CellSelection = _blTuningGrid.Data.Selection;
		}
	}
#endregion event handlers

#region public globals declarations ----------------------------------------
	/// <summary>
	/// The grid data object.
	/// </summary>
	public IDataGrid dataGrid;
#endregion public globals declarations
}
}
