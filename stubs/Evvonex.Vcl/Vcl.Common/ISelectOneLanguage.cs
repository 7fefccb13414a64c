// Stand-in for Evvonex.Vcl.Common.ISelectOneLanguage of the GUI framework: a language choice with a short list of the client's languages.
using System;
using System.Collections.Generic;
using Evvonex.Localization;

namespace Evvonex.Vcl.Common
{
	public interface ISelectOneLanguage : ISelectOne
	{
		event EventHandler<SelectionChangedEventArgs> ItemAddedToShortlist;
		event EventHandler<SelectionChangedEventArgs> ItemRemovedFromShortList;
		void Initialize(IEnumerable<Token> shortList, IEnumerable<Token> fullList, Token selected);
	}
}
