// Stand-in for Evvonex.Localization.Token of the product family's common library: a translatable
// text. A plain token is an id; no string table ships, so its text is its id. A formatted token
// holds a format and its arguments (tokens among them give their own text).
using System;
using System.Linq;

namespace Evvonex.Localization
{
	public struct Token : IEquatable<Token>
	{
		private readonly string _id;
		private readonly object[] _args;

		public Token(string id) { _id = id ?? ""; _args = null; }

		public Token(string format, params object[] args) { _id = format ?? ""; _args = args; }

		public string Id => _id ?? "";

		public string Text
		{
			get
			{
				if (_args == null) return Id;
				return string.Format(Id, _args.Select(a => a is Token t ? t.Text : a).ToArray());
			}
		}

		public static Token ColonToken => new Token(":");

		public static Token FromId(string id) => new Token(id);

		public static string TextOrEmptyOf(Token? token) => token.HasValue ? token.Value.Text : "";

		public static Token Merge(params object[] parts) =>
			new Token(string.Concat(Enumerable.Range(0, parts.Length).Select(i => "{" + i + "}")), parts);
		public static Token Merge(params Token[] parts) => Merge(parts.Cast<object>().ToArray());

		public static Token MergeWithColon(object first, object second) => new Token("{0}: {1}", first, second);
		public static Token MergeWithNewLine(object first, object second) => new Token("{0}\n{1}", first, second);
		public static Token MergeWithTwoNewLines(object first, object second) => new Token("{0}\n\n{1}", first, second);

		public bool Equals(Token other) => Id == other.Id && Text == other.Text;
		public override bool Equals(object obj) => obj is Token other && Equals(other);
		public override int GetHashCode() => Text.GetHashCode();
		public static bool operator ==(Token a, Token b) => a.Equals(b);
		public static bool operator !=(Token a, Token b) => !a.Equals(b);
		public override string ToString() => Text;
	}
}
