// Part of the GUI framework stand-in (stands in for the framework's WinForms controls): a ComboBox behind ISelectOne; its entries are the control's items; a disabled entry cannot be chosen.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Forms;
using Evvonex.Vcl.Common;

namespace Evvonex.Vcl.WinForms
{
	public class VclComboBox : ComboBox, ISelectOne
	{
		private readonly ItemList _items;
		private int _lastIndex = -1;
		private bool _silent;

		public VclComboBox()
		{
			DropDownStyle = ComboBoxStyle.DropDownList;
			Width = 200;
			_items = new ItemList(this);
			SelectedIndexChanged += OnSelectedIndexChanged;
		}

		public string Id => Name;
		public new IList<ISelectItem> Items => _items;
		public bool AllowAllUp { get; set; }
		public event EventHandler<SelectionChangedEventArgs> SelectionChanged;
		public event EventHandler<SelectionChangingEventArgs> SelectionChanging;

		public new ISelectItem SelectedItem
		{
			get { return SelectedIndex >= 0 && SelectedIndex < _items.Count ? _items[SelectedIndex] : null; }
			set { SelectedIndex = value == null ? -1 : _items.IndexOf(value); }
		}

		public string SelectedItemId
		{
			get { return SelectedItem?.Id; }
			set { SelectedIndex = IndexOfId(value); }
		}

		public void SelectNone() { SelectedIndex = -1; }

		/// <summary>Sets the selection without raising the selection events.</summary>
		public void SetSelectedIndexSilently(int index)
		{
			_silent = true;
			try { SelectedIndex = index; _lastIndex = index; }
			finally { _silent = false; }
		}

		private int IndexOfId(string id)
		{
			for (int i = 0; i < _items.Count; i++) if (_items[i].Id == id) return i;
			return -1;
		}

		private void OnSelectedIndexChanged(object sender, EventArgs e)
		{
			if (_silent || SelectedIndex == _lastIndex) return;
			if (SelectedItem?.Enabled == false) { SetSelectedIndexSilently(_lastIndex); return; }
			var changing = new SelectionChangingEventArgs(SelectedItem);
			SelectionChanging?.Invoke(this, changing);
			if (changing.Cancel) { SetSelectedIndexSilently(_lastIndex); return; }
			_lastIndex = SelectedIndex;
			for (int i = 0; i < _items.Count; i++) _items[i].Selected = i == SelectedIndex;
			SelectionChanged?.Invoke(this, new SelectionChangedEventArgs(SelectedItem));
		}

		private sealed class ItemList : Collection<ISelectItem>
		{
			private readonly VclComboBox _owner;
			public ItemList(VclComboBox owner) { _owner = owner; }
			protected override void InsertItem(int index, ISelectItem item) { base.InsertItem(index, item); _owner.BaseItems.Insert(index, item); }
			protected override void SetItem(int index, ISelectItem item) { base.SetItem(index, item); _owner.BaseItems[index] = item; }
			protected override void RemoveItem(int index) { base.RemoveItem(index); _owner.BaseItems.RemoveAt(index); }
			protected override void ClearItems() { base.ClearItems(); _owner.BaseItems.Clear(); _owner._lastIndex = -1; }
		}

		private ObjectCollection BaseItems => base.Items;
	}
}
