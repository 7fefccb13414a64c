// Stand-in for Evvonex.Localization.ApplicationStrings of the product family's common library: the current user-interface language; changing it sets the
// program's user-interface culture (that of its threads) and tells the listeners.
using System;
using System.Globalization;

namespace Evvonex.Localization
{
	public static class ApplicationStrings
	{
		private static Language _currentLanguage;

		public static Language FallbackLanguage { get; } = new Language("en-US");

		public static event EventHandler<LanguageChangedEventArgs> LanguageChanged;

		public static Language CurrentLanguage
		{
			get { return _currentLanguage ?? FallbackLanguage; }
			set
			{
				if (Equals(value, _currentLanguage)) return;
				_currentLanguage = value;
				CultureInfo.DefaultThreadCurrentUICulture = new CultureInfo(CurrentLanguage.Culture);
				LanguageChanged?.Invoke(null, new LanguageChangedEventArgs(CurrentLanguage));
			}
		}

		public static string CurrentCulture
		{
			get { return CurrentLanguage.Culture; }
			set { CurrentLanguage = new Language(value); }
		}
	}
}
