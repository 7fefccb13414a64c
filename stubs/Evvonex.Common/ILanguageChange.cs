// Stand-in for Evvonex.Localization.ILanguageChange of the product family's common library: a view that picks a language.
using System;

namespace Evvonex.Localization
{
	public interface ILanguageChange
	{
		Language Language { get; }
		event EventHandler<LanguageChangedEventArgs> ChangeLanguage;
		void OnChangeLanguage(LanguageChangedEventArgs e);
		bool Focus();
	}
}
