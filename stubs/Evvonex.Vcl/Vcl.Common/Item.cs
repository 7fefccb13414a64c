// Stand-in for Evvonex.Vcl.Common.Item of the GUI framework (Evvonex.Vcl): an entry of a selection control, with an id and a text token.
using Evvonex.Localization;

namespace Evvonex.Vcl.Common
{
	public class Item : ISelectItem, ITranslateable
	{
		public Item(string id, Token? token) { Id = id; Token = token; Enabled = true; Visible = true; }
		public Item(string id, Token? token, object tag) : this(id, token) { Tag = tag; }
		public string Id { get; }
		public Token? Token { get; set; }
		public object Tag { get; set; }
		public bool Enabled { get; set; }
		public bool Visible { get; set; }
		public bool Selected { get; set; }
		public bool IsDefault { get; set; }
		public override string ToString() => Token.HasValue ? Token.Value.Text : Id;
	}
}
