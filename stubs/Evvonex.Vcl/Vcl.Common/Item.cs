// Stand-in for Evvonex.Vcl.Common.Item of the GUI framework (Evvonex.Vcl): an entry of a selection control, with an id and a text token.
using System.Collections.Generic;
using System.Linq;
using Evvonex.Localization;

namespace Evvonex.Vcl.Common
{
	public class Item : ISelectItem, ITranslateable
	{
		public Item(string id, Token? token) { Id = id; Token = token; Enabled = true; Visible = true; }
		/// <summary>An entry that shows a plain text (its id).</summary>
		public Item(string text) : this(text, text == null ? (Token?)null : new Token(text)) { }
		public Item(Token token) : this(token.Id, token) { }
		public Item(string id, Token? token, object tag) : this(id, token) { Tag = tag; }
		public string Id { get; set; }
		public Token? Token { get; set; }
		public object Tag { get; set; }
		public bool Enabled { get; set; }
		public bool Visible { get; set; }
		public bool Selected { get { return _selected; } set { if (_selected == value) return; _selected = value; SelectedChanged?.Invoke(this, System.EventArgs.Empty); } }
		private bool _selected;
		/// <summary>Raised when Selected changes, so that the control showing the entry follows it.</summary>
		public event System.EventHandler SelectedChanged;
		public bool IsDefault { get; set; }
		/// <summary>The further columns of the entry in a list with columns.</summary>
		public IList<Item> SubItems { get; } = new List<Item>();
		/// <summary>The entry's text, followed by its further columns (a list shows them in one line).</summary>
		public override string ToString() => string.Join("\t", new[] { Token.HasValue ? Token.Value.Text : Id }.Concat(SubItems.Select(s => s.ToString())));
	}
}
