// Stand-in for the item-list helpers of the GUI framework (Evvonex.Vcl) of the GUI framework.
using System.Collections.Generic;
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
	}
}
