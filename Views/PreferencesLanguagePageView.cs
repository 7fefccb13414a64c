// The view of the language preference page: the generic view with a choice of the user-interface language (the cultures the system knows), the current one chosen.
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using Evvonex.Gui.Presenters;
using Evvonex.Localization;

namespace Evvonex.Gui.Views.V01
{
	public class PreferencesLanguagePageView : GenericView, ILanguageChange
	{
		private readonly ComboBox _languages = new ComboBox { Name = "cbxLanguage", DropDownStyle = ComboBoxStyle.DropDownList, Width = 240 };

		public PreferencesLanguagePageView(Presenter presenter) : base(presenter)
		{
			_languages.Items.AddRange(CultureInfo.GetCultures(CultureTypes.SpecificCultures).Select(c => c.Name).OrderBy(n => n).Cast<object>().ToArray());
			_languages.SelectedItem = ApplicationStrings.CurrentCulture;
			GetHost("Language").Controls.Add(_languages);
		}

		/// <summary>The language chosen in the list (the current one until another is chosen).</summary>
		public Language Language => _languages.SelectedItem is string culture ? new Language(culture) : ApplicationStrings.CurrentLanguage;

		public event EventHandler<LanguageChangedEventArgs> ChangeLanguage;

		public void OnChangeLanguage(LanguageChangedEventArgs e) => ChangeLanguage?.Invoke(this, e);

		public new bool Focus() => _languages.Focus();
	}
}
