/*
 * Shows the device-selection step of pairing. The device picture and the instruction text follow
 * the last id in the state information's InformationIdList. When that list holds more than one id
 * and a decision exists, dynamic controls are built from the information bands plus the first
 * decision band. The page updates on activation and after each state change, and user changes to
 * the controls are passed on together with the first decision band.
 */
namespace Evvonex.Gui.Presenters.V01 {
	using System;
	using System.Collections.Generic;

	using Evvonex.Common;
	using Evvonex.Gui.Common;
	using Evvonex.Gui.Common.Dynamic;
	using Evvonex.Gui.Views.V01.Types;
	using Evvonex.Localization;
	using Evvonex.Vcl.Common;
	using Evvonex.Vcl.Common.Dynamic;

	using DynamicBand = Evvonex.Gui.Common.Dynamic.Band;

	/// <summary>
	/// Pairing device selection page.
	/// </summary>
	public class Pairing3PagePresenter : BasePairingPagePresenter {
		public IPicture pbxDevice;
		public ILabel lablStep1;
		
		#region overridden methods

		protected override void OnActivate() {
			base.OnActivate();
			UpdateControls();
		}

		protected override void OnDeactivate() {
			base.OnDeactivate();
		}

		protected override DynamicBand CreateBand(IBand blBand, Evvonex.Vcl.Common.Dynamic.Group group, Object bandSetKey) {
			if (blBand is ISingleGroupBand) {
				SingleColumnBand band = new SingleColumnBand(blBand as ISingleGroupBand, group);
				return band;
			}
			return null;
		}

		protected internal override void UpdateControls() {
			base.UpdateControls();
			this.lablStep1.Enabled = true;

			if (StateInformation != null && StateInformation.InformationIdList != null && StateInformation.InformationIdList.Count > 0) {
				// The last id picks the device; for example, a list ending in LBL_SOUNDGATE shows
				// the soundgate picture and the INSTR_05 text.
				Token id_For_Whom = StateInformation.InformationIdList[StateInformation.InformationIdList.Count - 1];

				// The default picture file comes from the id. For the soundgate it is replaced by
				// the file for the id with "_vertical" appended. For devices other than these two,
				// the label keeps the text it already had.
				this.pbxDevice.ImageName = this.Context.SapphireResourceService.GetExternalDeviceImageRelativeFileName(id_For_Whom.Id);
				if (id_For_Whom == Tokens.LBL_SOUNDGATE) {
					string imageName = id_For_Whom.Id + "_vertical";
					this.pbxDevice.ImageName = this.Context.SapphireResourceService.GetExternalDeviceImageRelativeFileName(imageName);
					this.lablStep1.Token = Tokens.LBL_CONTROLS_PAIRING_INSTR_05;
				} else if (id_For_Whom == Tokens.LBL_RCP) {
					this.lablStep1.Token = Tokens.LBL_CONTROLS_PAIRING_INSTR_04;
				}

				// Controls are built only with more than one information id, and only when the
				// decision list is not empty. They are then created on every update that meets
				// both conditions.
				if (StateInformation.InformationIdList.Count > 1) {
					List<ISingleGroupBand> bands = new List<ISingleGroupBand>(StateInformation.InformationList);
					if (StateInformation.DecisionList != null && StateInformation.DecisionList.Count > 0) {
						bands.Add(StateInformation.DecisionList[0]);
						this.CreateDynamicControls("VolumeControlSource", bands, "AllFamilies", "Pairing3Page");
					}
				}
			}
		}

		protected override void OnStateInformationChanged() {
			try {
				base.OnStateInformationChanged();
			} catch (Exception exception) {
				Log.Error(exception, "Error handling state information change");
			}
			this.UpdateControls();
		}

		protected override void OnDynamicControlChanged(Evvonex.Vcl.Common.IControl control, Evvonex.Gui.Common.Dynamic.Band band, Evvonex.Gui.Common.Dynamic.Group group) {
			if (!this.CreatingDynamicControls) {
				// Use the decision list of the state information to change the controls
				List<ISingleGroupBand> bandList = new List<ISingleGroupBand>(new ISingleGroupBand[] { StateInformation.DecisionList[0] });
				this.OnDynamicControlChanged(control, band, group, bandList);
			}
		}

		#endregion overridden methods

	}
}
