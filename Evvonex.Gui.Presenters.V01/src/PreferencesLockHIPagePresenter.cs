/*
 * Preferences page that only sets the band-set key "Preferences" and the page name
 * "PreferencesLockHI"; its initialize and activate overrides just call the base.
 */
namespace Evvonex.Gui.Presenters.V01 {
	using Evvonex.Localization;
	using Evvonex.Vcl.Common;
	using Evvonex.Gui.BLFacade.V01.Data;
	using Evvonex.Gui.Common;
	using Evvonex.Gui.Common.Dynamic;
	using Evvonex.Vcl.Common.Dynamic;
	using Evvonex.Common;
	using Evvonex.Gui.BLFacade;

	/// <summary>
	/// Presenter of the preferences page.
	/// </summary>
	public class PreferencesLockHIPagePresenter : BasePreferencesPagePresenter {
		#region overridden methods

		protected override void DoInitialize() {
			base.DoInitialize();
		}

		protected override void OnActivate() {
			base.OnActivate();
		}

		protected override string BandSetKey {
			// Same band-set key as the user interface preferences page; only PageName tells the
			// two apart.
			get { return "Preferences"; }
		}

		protected override string PageName {
			get { return "PreferencesLockHI"; }
		}

		#endregion overridden methods
	}
}
