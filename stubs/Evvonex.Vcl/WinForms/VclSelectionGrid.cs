// Part of the GUI framework stand-in (stands in for the framework's WinForms controls): a DataGridView behind ISelectionGrid, bound to its data source and member; the child rows of the selected row (the bound table's first relation) are listed below it, where a child row can be selected; a double click performs the action.
using System;
using System.Data;
using System.Windows.Forms;
using Evvonex.Vcl.Common;

namespace Evvonex.Vcl.WinForms
{
	public class VclSelectionGrid : DataGridView, ISelectionGrid
	{
		/// <summary>The child rows of the selected row, shown below the grid once it is bound to a table with a relation.</summary>
		private readonly DataGridView _children = new DataGridView { Width = 500, Height = 120, ReadOnly = true, AllowUserToAddRows = false, AllowUserToDeleteRows = false, SelectionMode = DataGridViewSelectionMode.FullRowSelect, MultiSelect = false };
		private bool _listingChildren, _binding;

		public VclSelectionGrid()
		{
			Width = 500; Height = 200;
			ReadOnly = true; AllowUserToAddRows = false; AllowUserToDeleteRows = false;
			SelectionMode = DataGridViewSelectionMode.FullRowSelect; MultiSelect = false;
			base.SelectionChanged += (s, e) => { if (_binding) return; ShowChildren(); SelectedRowChanged?.Invoke(this, EventArgs.Empty); };
			CellDoubleClick += (s, e) => { if (e.RowIndex >= 0) PerformAction?.Invoke(this, EventArgs.Empty); };
			// a click on a row of the grid selects that row again, not a child row of it
			CellClick += (s, e) => { if (_children.SelectedRows.Count > 0) { _children.ClearSelection(); SelectedRowChanged?.Invoke(this, EventArgs.Empty); } };
			_children.SelectionChanged += (s, e) => { if (!_listingChildren && _children.SelectedRows.Count > 0) SelectedRowChanged?.Invoke(this, EventArgs.Empty); };
			_children.CellDoubleClick += (s, e) => { if (e.RowIndex >= 0) PerformAction?.Invoke(this, EventArgs.Empty); };
		}

		public string Id => Name;
		public event EventHandler SelectedRowChanged;
		public event EventHandler PerformAction;

		/// <summary>The data row of the selected child row, else of the selected row.</summary>
		public object SelectedRow
		{
			get { var selected = _children.SelectedRows.Count > 0 ? _children.SelectedRows[0] : SelectedRows.Count > 0 ? SelectedRows[0] : null; return selected?.DataBoundItem is DataRowView view ? view.Row : selected?.DataBoundItem; }
			set
			{
				_children.ClearSelection();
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

		object ISelectionGrid.DataSource { get => DataSource; set => Bind(() => DataSource = value, true); }
		string ISelectionGrid.DataMember { get => DataMember; set => Bind(() => DataMember = value, true); }
		protected override void OnHandleCreated(EventArgs e) => Bind(() => base.OnHandleCreated(e), CurrentRow == null);

		/// <summary>The grid selects the data's current row when it binds (again, once its handle is made): a row is selected only when
		/// set or chosen, so the binding leaves none, or the one selected before; a selected row the binding drops is a change of the selection.</summary>
		private void Bind(Action bind, bool none)
		{
			bool selected = CurrentRow != null;
			_binding = true;
			bind();
			if (none) CurrentCell = null;
			_binding = false;
			ShowChildren();
			if (selected && CurrentRow == null) SelectedRowChanged?.Invoke(this, EventArgs.Empty);
		}

		/// <summary>Lists the child rows of the selected row (through the first relation of its table) below the grid.</summary>
		private void ShowChildren()
		{
			var view = CurrentRow?.DataBoundItem as DataRowView;
			if (view == null || view.Row.Table.ChildRelations.Count == 0 || Parent == null)
			{
				_children.DataSource = null;
				return;
			}
			if (_children.Parent != Parent)
			{
				_children.Name = Name + "Children";
				Parent.Controls.Add(_children);
				Parent.Controls.SetChildIndex(_children, Parent.Controls.GetChildIndex(this) + 1);
			}
			_listingChildren = true;
			_children.DataSource = view.CreateChildView(view.Row.Table.ChildRelations[0]);
			_children.ClearSelection();
			_listingChildren = false;
		}
	}
}
