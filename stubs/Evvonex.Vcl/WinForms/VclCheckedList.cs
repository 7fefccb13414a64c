// Part of the GUI framework stand-in (stands in for the framework's WinForms controls): a CheckedListBox behind ISelectMany and ITrigOne.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Forms;
using Evvonex.Vcl.Common;

namespace Evvonex.Vcl.WinForms
{
	public class VclCheckedList : CheckedListBox, ISelectMany, ITrigOne
	{
		private readonly ItemList _items;
		private bool _ticking;

		public VclCheckedList()
		{
			CheckOnClick = true;
			Width = 200;
			Height = 80;
			_items = new ItemList(this);
			ItemCheck += (s, e) =>
			{
				_ticking = true;
				if (e.Index >= 0 && e.Index < _items.Count) _items[e.Index].Selected = e.NewValue == CheckState.Checked;
				_ticking = false;
				BeginInvokeIfCreated(() => SelectionChanged?.Invoke(this, new SelectionChangedEventArgs(e.Index >= 0 && e.Index < _items.Count ? _items[e.Index] : null)));
			};
		}

		public string Id => Name;
		public new IList<ISelectItem> Items => _items;
		public bool AllowAllUp { get; set; }
		public ReadOnlyCollection<ISelectItem> SelectedItems => _items.Where(i => i.Selected).ToList().AsReadOnly();
		public event EventHandler<SelectionChangedEventArgs> SelectionChanged;

		public void SelectAll() { for (int i = 0; i < _items.Count; i++) SetItemChecked(i, true); }
		public void SelectNone() { for (int i = 0; i < _items.Count; i++) SetItemChecked(i, false); }

		private void BeginInvokeIfCreated(Action action)
		{
			if (IsHandleCreated) BeginInvoke(action); else action();
		}

		private sealed class ItemList : Collection<ISelectItem>
		{
			private readonly VclCheckedList _owner;
			public ItemList(VclCheckedList owner) { _owner = owner; }
			protected override void InsertItem(int index, ISelectItem item)
			{
				base.InsertItem(index, item);
				_owner.BaseItems.Insert(index, item);
				_owner.SetItemChecked(index, item.Selected);
				// the tick follows the entry's selection when the presenter sets it later
				if (item is Item entry) entry.SelectedChanged += (s, e) => { if (!_owner._ticking && IndexOf(item) >= 0 && _owner.GetItemChecked(IndexOf(item)) != item.Selected) _owner.SetItemChecked(IndexOf(item), item.Selected); };
			}
			protected override void SetItem(int index, ISelectItem item) { base.SetItem(index, item); _owner.BaseItems[index] = item; }
			protected override void RemoveItem(int index) { base.RemoveItem(index); _owner.BaseItems.RemoveAt(index); }
			protected override void ClearItems() { base.ClearItems(); _owner.BaseItems.Clear(); }
		}

		private ObjectCollection BaseItems => base.Items;
	}
}
