/*
 * Preferences page whose band set is "Preferences" and whose page name is PreferencesHardware.
 * Everything else comes from the base class.
 */
using Evvonex.Gui.Presenters;

namespace Evvonex.Gui.Presenters.V01
{
    public class PreferencesCommunicationPagePresenter : BasePreferencesPagePresenter
    {
        protected override string BandSetKey
        {
            get { return "Preferences"; }
        }

        protected override string PageName
        {
            get { return "PreferencesHardware"; }
        }
    }
}
