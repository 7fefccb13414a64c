/*
 * Preferences page for the UI language. A language event from the view sets the application
 * language and stores it in the user preferences. Applying changes sets the language from the view
 * and has the view raise its change notification. The view gets focus once the UI is idle after
 * activation.
 */
using Evvonex.Gui.BLFacade.V01;
using Evvonex.Gui.Common;
using Evvonex.Gui.Presenters;
using Evvonex.Gui.Views.V01.Types;
using Evvonex.Localization;
using Evvonex.Vcl.Common;

namespace Evvonex.Gui.Presenters.V01
{
    public class PreferencesLanguagePagePresenter : BasePreferencesPagePresenter
    {
        public override void ApplyChanges()
        {
            // Does not call base.ApplyChanges, and expects the view to implement ILanguageChange.
            ILanguageChange view = View as ILanguageChange;
            ApplicationStrings.CurrentLanguage = view.Language;
            view.OnChangeLanguage(new LanguageChangedEventArgs(view.Language));
        }

        protected override void DoInitialize()
        {
            base.DoInitialize();

            ILanguageChange view = View as ILanguageChange;
            if (view != null)
            {
                // Subscribed once at initialization rather than on each activation.
                view.ChangeLanguage += ChangeLanguage;
            }
        }

        protected override void OnActivate()
        {
            base.OnActivate();

            ((VclContext)Context).RunWhenIdle(() => ((ILanguageChange)View).Focus());
        }

        internal static void ChangeLanguage(Language language)
        {
            ApplicationStrings.CurrentLanguage = language;
            // Kept in the user preferences, from which each main presenter takes the language at its start.
            using (var preferences = FacadeV01.GetDisposableNoahUserPreferencesEditor())
                preferences.Language = language.Culture;
        }

        private static void ChangeLanguage(object sender, LanguageChangedEventArgs e)
        {
            // Events without arguments are ignored.
            if (e != null)
                ChangeLanguage(e.Language);
        }

        protected override string BandSetKey
        {
            get { return "Preferences"; }
        }

        protected override string PageName
        {
            // This page uses an empty page name.
            get { return string.Empty; }
        }
    }
}
