/*
 * Preferences page for auto-fit settings, using the shared "Preferences" band set and its own page
 * name. Initialization and activation only defer to the base class.
 */
using Evvonex.Gui.Presenters;

namespace Evvonex.Gui.Presenters.V01
{
    public class PreferencesAutoFitPagePresenter : BasePreferencesPagePresenter
    {
        protected override void DoInitialize()
        {
            base.DoInitialize();
        }

        protected override void OnActivate()
        {
            base.OnActivate();
        }

        protected override string BandSetKey
        {
            get { return "Preferences"; }
        }

        protected override string PageName
        {
            get { return "PreferencesAutoFit"; }
        }
    }
}
