// Part of the GUI framework stand-in (stands in for the framework's WinForms controls): a DataGridView behind IDataGrid: the values by level (rows) and frequency (columns); the selected cells are the selection.
using System;
using System.Windows.Forms;
using Evvonex.Common;
using Evvonex.Vcl.Common;

namespace Evvonex.Vcl.WinForms
{
	public class VclDataGrid : DataGridView, IDataGrid
	{
		private Matrix<int> _values;
		private bool _silent;

		public VclDataGrid()
		{
			Width = 400; Height = 120;
			ReadOnly = true; AllowUserToAddRows = false; AllowUserToDeleteRows = false; RowHeadersVisible = false;
			CellStateChanged += (s, e) => { if (!_silent && e.StateChanged == DataGridViewElementStates.Selected) base_SelectionChanged(); };
		}

		public string Id => Name;
		public Matrix<double> CompressionRatios { get; set; }
		public bool CompressionRatioVisible { get; set; }
		public Matrix<DataGridCellState> States { get; set; }
		public new event EventHandler<EventArgs<Matrix<bool>>> SelectionChanged;

		public Matrix<int> Values
		{
			get { return _values; }
			set
			{
				_values = value;
				_silent = true;
				try
				{
					Rows.Clear();
					ColumnCount = value?.ColCount ?? 0;
					if (value != null)
						for (int r = 0; r < value.RowCount; r++)
						{
							var row = new object[value.ColCount];
							for (int c = 0; c < value.ColCount; c++) row[c] = value[r, c];
							Rows.Add(row);
						}
					ClearSelection();
				}
				finally { _silent = false; }
			}
		}

		public Matrix<bool> CellSelection
		{
			get
			{
				var selection = new Matrix<bool>(RowCount, ColumnCount);
				foreach (DataGridViewCell cell in SelectedCells) selection[cell.RowIndex, cell.ColumnIndex] = true;
				return selection;
			}
			set
			{
				_silent = true;
				try
				{
					ClearSelection();
					if (value != null)
						for (int r = 0; r < Math.Min(value.RowCount, RowCount); r++)
							for (int c = 0; c < Math.Min(value.ColCount, ColumnCount); c++)
								Rows[r].Cells[c].Selected = value[r, c];
				}
				finally { _silent = false; }
			}
		}

		private void base_SelectionChanged() => SelectionChanged?.Invoke(this, new EventArgs<Matrix<bool>>(CellSelection));
	}
}
