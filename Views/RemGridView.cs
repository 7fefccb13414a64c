// The view of a grid of REM values: a row of frequency headings over a row of cells: the generic view plus what the presenter asks of it.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using Evvonex.Common;
using Evvonex.Gui.Presenters;
using Evvonex.Gui.Views.V01.Types;

namespace Evvonex.Gui.Views.V01
{
	public class RemGridView : GenericView, IRemGridView
	{
		/// <summary>
		/// Row 0 holds the frequency headings and row 1 the cells; Configure sets the number of
		/// columns.
		/// </summary>
		private readonly TableLayoutPanel _grid = new TableLayoutPanel { Name = "grid", AutoSize = true, RowCount = 2 };
		/// <summary>
		/// Index i is the cell under frequency i; Update and OnCellLeft rely on this order.
		/// </summary>
		private readonly List<TextBox> _cells = new List<TextBox>();

		public RemGridView(Presenter presenter) : base(presenter)
		{
			GetHost("Grid").Controls.Add(_grid);
		}

		public event EventHandler<EventArgs<KeyValuePair<int, int?>>> CellChanged;

		public void Configure(IList<double> frequencies, bool readOnly, int maxChars, string validChars)
		{
			// Configure rebuilds the grid from scratch, discarding earlier cells and their
			// handlers.
			_grid.Controls.Clear();
			_cells.Clear();
			_grid.ColumnCount = frequencies.Count;
			for (int index = 0; index < frequencies.Count; index++)
			{
				var cell = new TextBox { Name = "cell" + index, Width = 48, MaxLength = maxChars, ReadOnly = readOnly };
				// A copy is made per iteration, so each Leave handler reports its own column and
				// not the loop's final value.
				int cellIndex = index;
				// Control characters such as backspace always pass. With null validChars every
				// character passes; otherwise characters outside validChars are rejected.
				cell.KeyPress += (s, e) => e.Handled = !char.IsControl(e.KeyChar) && validChars != null && validChars.IndexOf(e.KeyChar) < 0;
				cell.Leave += (s, e) => OnCellLeft(cellIndex);
				_grid.Controls.Add(new Label { Text = frequencies[index].ToString(CultureInfo.CurrentCulture), AutoSize = true }, index, 0);
				_grid.Controls.Add(cell, index, 1);
				_cells.Add(cell);
			}
		}

		public void Update(IList<double?> values, IList<bool> required)
		{
			for (int index = 0; index < _cells.Count; index++)
			{
				double? value = index < values.Count ? values[index] : null;
				// Values are shown rounded with Math.Round's default, so 12.5 shows "12" and 13.5
				// shows "14". Missing values, including those past the end of values, show as
				// empty.
				_cells[index].Text = value.HasValue ? Math.Round(value.Value).ToString(CultureInfo.CurrentCulture) : "";
				// The shown text is kept in Tag so that OnCellLeft can tell a user edit from the
				// value set here.
				_cells[index].Tag = _cells[index].Text;
				// Required cells without a value are highlighted in light yellow.
				_cells[index].BackColor = index < required.Count && required[index] && !value.HasValue ? Color.LightYellow : SystemColors.Window;
			}
		}

		private void OnCellLeft(int index)
		{
			TextBox cell = _cells[index];
			// Read-only cells and unchanged text raise nothing.
			if (cell.ReadOnly || cell.Text == (string)cell.Tag) return;
			cell.Tag = cell.Text;
			// Text that is not a whole number, including empty text, is reported as null: " 12 "
			// gives 12, "-5" gives -5 and "12.0" gives null.
			int? value = int.TryParse(cell.Text, NumberStyles.Integer, CultureInfo.CurrentCulture, out int parsed) ? parsed : (int?)null;
			CellChanged?.Invoke(this, new EventArgs<KeyValuePair<int, int?>>(new KeyValuePair<int, int?>(index, value)));
		}
	}
}
