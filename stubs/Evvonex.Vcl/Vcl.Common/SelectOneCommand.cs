// Stand-in for Evvonex.Vcl.Common.SelectOneCommand of the GUI framework (Evvonex.Vcl): a command that picks one of its items; setting SelectedIndex executes it.
using System;
using System.Collections.Generic;
using Evvonex.Localization;

namespace Evvonex.Vcl.Common
{
	public class SelectOneCommand : SimpleCommand
	{
		private IList<Item> _items = new List<Item>();
		private int _selectedIndex = -1;

		public class Item
		{
			public Token? Token { get; set; }
			public bool Enabled { get; set; } = true;
		}

		public IList<Item> Items { get { return _items; } set { _items = value ?? new List<Item>(); RaiseChanged(); } }

		public int SelectedIndex
		{
			get { return _selectedIndex; }
			set { if (_selectedIndex == value) return; _selectedIndex = value; RaiseChanged(); Execute(); }
		}

		/// <summary>Sets the index without executing.</summary>
		public int SelectedIndexInitial { set { _selectedIndex = value; RaiseChanged(); } }

		public void RegisterHandler(Action<SelectOneAction> handler, Func<BaseAction, bool> precondition = null, Token? undoToken = null)
			=> AddHandler(handler, a => handler((SelectOneAction)a), precondition, undoToken);

		public void UnregisterHandler(Action<SelectOneAction> handler) => RemoveHandler(handler);

		internal override BaseAction CreateAction() => new SelectOneAction(this);
	}
}
