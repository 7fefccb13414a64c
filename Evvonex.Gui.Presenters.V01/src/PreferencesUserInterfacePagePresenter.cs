/*
 * Preferences page defined only by the band-set key "Preferences" and the page name
 * "PreferencesGraph".
 */
namespace Evvonex.Gui.Presenters.V01 {
	/// <summary>
	/// Presenter of the preferences page.
	/// </summary>
	public class PreferencesUserInterfacePagePresenter : BasePreferencesPagePresenter {
		#region overridden methods
		
		protected override string BandSetKey {
			get { return "Preferences"; }
		}
		
		protected override string PageName {
			get { return "PreferencesGraph"; }
		}
		
		#endregion overridden methods
	}
}
