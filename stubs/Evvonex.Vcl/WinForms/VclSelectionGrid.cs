// Part of the GUI framework stand-in (stands in for the framework's WinForms controls): a DataGridView behind ISelectionGrid, bound to its data source and member; a double click performs the action.
using System;
using System.Data;
using System.Windows.Forms;
using Evvonex.Vcl.Common;

namespace Evvonex.Vcl.WinForms
{
	public class VclSelectionGrid : DataGridView, ISelectionGrid
	{
		public VclSelectionGrid()
		{
			Width = 500; Height = 200;
			ReadOnly = true; AllowUserToAddRows = false; AllowUserToDeleteRows = false;
			SelectionMode = DataGridViewSelectionMode.FullRowSelect; MultiSelect = false;
			base.SelectionChanged += (s, e) => SelectedRowChanged?.Invoke(this, EventArgs.Empty);
			CellDoubleClick += (s, e) => { if (e.RowIndex >= 0) PerformAction?.Invoke(this, EventArgs.Empty); };
		}

		public string Id => Name;
		public event EventHandler SelectedRowChanged;
		public event EventHandler PerformAction;

		public object SelectedRow
		{
			get { return CurrentRow?.DataBoundItem is DataRowView view ? view.Row : CurrentRow?.DataBoundItem; }
			set
			{
				foreach (DataGridViewRow row in Rows)
				{
					object item = row.DataBoundItem is DataRowView view ? view.Row : row.DataBoundItem;
					if (!Equals(item, value)) continue;
					CurrentCell = row.Cells.Count > 0 ? row.Cells[0] : null;
					return;
				}
				ClearSelection();
			}
		}
	}
}
