// A language choice with a short list of the client's languages (a type of the views the presenters use).
using System;
using System.Collections.Generic;
using System.Drawing;
using Evvonex.AudioGraph.Common;
using Evvonex.Common;
using Evvonex.Gui.Common;
using Evvonex.Gui.Views;
using Evvonex.Localization;
using Evvonex.Vcl.Common;

namespace Evvonex.Gui.Views.V01.Types
{
	public interface ISelectOneLanguage : ISelectOne
	{
		event EventHandler<SelectionChangedEventArgs> ItemAddedToShortlist;
		event EventHandler<SelectionChangedEventArgs> ItemRemovedFromShortList;
		void Initialize(IEnumerable<Token> shortList, IEnumerable<Token> fullList, Token selected);
	}
}
