// Stand-in for Evvonex.Localization.LanguageChangedEventArgs of the product family's common library: the language switched to.
using System;

namespace Evvonex.Localization
{
	public class LanguageChangedEventArgs : EventArgs
	{
		public LanguageChangedEventArgs(Language language) { Language = language; }
		public Language Language { get; }
	}
}
