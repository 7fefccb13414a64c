// Stand-in for the item-list helpers of the GUI framework (Evvonex.Vcl) of the GUI framework.
using System.Collections.Generic;
using System.Linq;
using Evvonex.Localization;

namespace Evvonex.Vcl.Common
{
	public static class SelectItemExtensions
	{
		/// <summary>Adds an entry whose id is the token's id.</summary>
		public static ISelectItem AddToken(this IList<ISelectItem> items, Token token)
		{
			var item = new Item(token.Id, token);
			items.Add(item);
			return item;
		}

		/// <summary>Adds an entry whose id is the token's id, showing the further column tokens after it.</summary>
		public static ISelectItem AddToken(this IList<ISelectItem> items, Token token, Token[] columns)
		{
			var item = AddToken(items, token);
			if (columns != null && columns.Length > 0)
				item.Token = Token.Merge(new object[] { token }.Concat(columns.SelectMany(c => new object[] { "  ", c })).ToArray());
			return item;
		}
	}
}
