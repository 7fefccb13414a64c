// Part of the GUI framework stand-in (stands in for the framework's WinForms controls): a button with a context menu behind
// IDropDownMenu; the menu is filled by the DroppingDown handlers each time it opens.
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Evvonex.Common;
using Evvonex.Localization;
using Evvonex.Vcl.Common;

namespace Evvonex.Vcl.WinForms
{
	public class VclDropDownMenu : Button, IDropDownMenu
	{
		private readonly ContextMenuStrip _menu = new ContextMenuStrip();

		public VclDropDownMenu() { AutoSize = true; Text = "..."; }

		public event EventHandler<EventArgs<IDictionary<Tuple<string, Token>, object>>> DroppingDown;
		public event EventHandler<EventArgs<IList<string>>> SelectionChanged;

		protected override void OnClick(EventArgs e)
		{
			base.OnClick(e);
			var entries = new Dictionary<Tuple<string, Token>, object>();
			DroppingDown?.Invoke(this, new EventArgs<IDictionary<Tuple<string, Token>, object>>(entries));
			_menu.Items.Clear();
			foreach (var entry in entries)
			{
				var item = new ToolStripMenuItem(entry.Key.Item2.Text);
				string id = entry.Key.Item1;
				if (entry.Value is IDictionary<Tuple<string, Token>, object> choices && choices.Count > 0)
					foreach (var choice in choices.Keys)
					{
						string choiceId = choice.Item1;
						item.DropDownItems.Add(choice.Item2.Text, null, (s, a) => Pick(id, choiceId));
					}
				else item.Click += (s, a) => Pick(id, null);
				_menu.Items.Add(item);
			}
			_menu.Show(this, 0, Height);
		}

		/// <summary>Reports a pick: the entry's id, then the choice's id when there is one.</summary>
		public void Pick(string id, string choiceId)
		{
			var ids = new List<string> { id };
			if (choiceId != null) ids.Add(choiceId);
			SelectionChanged?.Invoke(this, new EventArgs<IList<string>>(ids));
		}
	}
}
