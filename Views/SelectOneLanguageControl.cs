// The language choice of the personal data: a combo box of all languages with the client's short list
// first; choosing a language that is not in the short list adds it there.
using System;
using System.Collections.Generic;
using System.Linq;
using Evvonex.Gui.Views.V01.Types;
using Evvonex.Localization;
using Evvonex.Vcl.Common;
using Evvonex.Vcl.WinForms;

namespace Evvonex.Gui.Views.V01
{
	public class SelectOneLanguageControl : VclComboBox, ISelectOneLanguage
	{
		private readonly List<Token> _shortList = new List<Token>();

		public SelectOneLanguageControl()
		{
			SelectionChanged += (s, e) =>
			{
				if (e.Item?.Token == null || _shortList.Contains(e.Item.Token.Value)) return;
				_shortList.Add(e.Item.Token.Value);
				ItemAddedToShortlist?.Invoke(this, e);
			};
		}

		public event EventHandler<SelectionChangedEventArgs> ItemAddedToShortlist;
		public event EventHandler<SelectionChangedEventArgs> ItemRemovedFromShortList;

		public void Initialize(IEnumerable<Token> shortList, IEnumerable<Token> fullList, Token selected)
		{
			_shortList.Clear();
			_shortList.AddRange(shortList ?? Enumerable.Empty<Token>());
			Items.Clear();
			foreach (Token language in _shortList.Concat((fullList ?? Enumerable.Empty<Token>()).Except(_shortList))) Items.AddToken(language);
			SetSelectedIndexSilently(Items.ToList().FindIndex(i => i.Token == selected));
		}

		/// <summary>Takes a language off the short list.</summary>
		public void RemoveFromShortList(ISelectItem item)
		{
			if (item?.Token != null && _shortList.Remove(item.Token.Value)) ItemRemovedFromShortList?.Invoke(this, new SelectionChangedEventArgs(item));
		}
	}
}
