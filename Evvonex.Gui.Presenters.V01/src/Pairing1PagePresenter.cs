/*
 * Shows the first pairing step with a fixed "preparing" label, set on every activation and after
 * every state information change; an exception from the base handling is logged and swallowed so
 * the label is still set.
 */
namespace Evvonex.Gui.Presenters.V01 {
	using System;

	using Evvonex.Common;
	using Evvonex.Gui.Common;
	using Evvonex.Gui.Views.V01.Types;
	using Evvonex.Vcl.Common;

	/// <summary>
	/// Entrance presenter to start pairing.
	/// </summary>
	public class Pairing1PagePresenter : BasePairingPagePresenter {
		/// <summary>
		/// Label for the step text; every update sets it to the same preparing token.
		/// </summary>
		public ILabel lablStep1;
		
		#region overridden methods

		protected override void OnActivate() {
			base.OnActivate();
			UpdateControls();
		}

		protected override void OnDeactivate() {
			base.OnDeactivate();
		}

		protected internal override void UpdateControls() {
			this.lablStep1.Token = Tokens.LBL_CONTROLS_PAIRING_PREPARING;
		}

		protected override void OnStateInformationChanged() {
			try {
				base.OnStateInformationChanged();
			} catch (Exception exception) {
				Log.Error(exception, "Error handling state information change");
			}
			this.UpdateControls();
		}

		#endregion overridden methods
	}
}
