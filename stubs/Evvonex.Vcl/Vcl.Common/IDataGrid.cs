// Stand-in for Evvonex.Vcl.Common.IDataGrid of the GUI framework: a grid of values (levels by frequencies) whose cells the user selects.
using System;
using Evvonex.Common;

namespace Evvonex.Vcl.Common
{
	public interface IDataGrid : IControl
	{
		Matrix<int> Values { get; set; }
		Matrix<double> CompressionRatios { get; set; }
		bool CompressionRatioVisible { get; set; }
		Matrix<DataGridCellState> States { get; set; }
		Matrix<bool> CellSelection { get; set; }
		bool IsDisposed { get; }
		event EventHandler<EventArgs<Matrix<bool>>> SelectionChanged;
	}
}
