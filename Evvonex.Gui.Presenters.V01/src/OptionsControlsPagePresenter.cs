/*
 * Presents the local controls settings as dynamic controls built from the fitting's controls data.
 * When pairing data exists, it also hosts a child external-devices presenter. On activation it
 * subscribes to node changes of the controls data, which rebuild every dynamic control, and makes
 * the page title's id the active undo group. Deactivation removes the subscription.
 */
namespace Evvonex.Gui.Presenters.V01 {
	using System;

	using Evvonex.Gui.BLFacade;
	using Evvonex.Gui.BLFacade.V01.Data;
	using Evvonex.Gui.Common;
	using Evvonex.Gui.Common.Dynamic;
	using Evvonex.Gui.Views.V01.Types;
	using Evvonex.Localization;
	using Evvonex.Vcl.Common;
	using Evvonex.Vcl.Common.Dynamic;
	using DynamicControl = Evvonex.Gui.Common.Dynamic.Control;
	using DynamicGroup = Evvonex.Gui.Common.Dynamic.Group;
	using DynamicItem = Evvonex.Gui.Common.Dynamic.Item;

	/// <summary>
	/// Presenter of the options controls page.
	/// </summary>
	public class OptionsControlsPagePresenter : BaseDynamicPagePresenter {
		public ExternalDevicesPresenter externalDevices;

		#region IDisposable implementation

		protected override void DoDisposeManagedResources() {
			// The child presenter is disposed through a ref, so the field can be null when no
			// pairing was present.
			BasePresenter.DisposeSafely<ExternalDevicesPresenter>(ref this.externalDevices);
			base.DoDisposeManagedResources();
		}

		#endregion IDisposable implementation

		#region intialization

		protected override void DoInitialize() {
			// The child presenter is created before base.DoInitialize runs, and only when the
			// pairing data reports a pairing.
			if (this.Session.Fitting.Controls.Pairing.Data.HasPairing) {
				this.externalDevices = this.PresenterProvider.CreateAndInitializePresenter<ExternalDevicesPresenter>(this, "externalDevices");
			}
			base.DoInitialize();
		}

		protected override void OnActivate() {
			base.OnActivate();

			this.Session.Fitting.Controls.NodeChanged += DynamicData_NodeChanged;
			// Undo actions recorded while this page is active are grouped under the page title's
			// id.
			this.Session.TransactionManager.Data.ActiveUndoGroupId = this.Title.Id;
		}

		protected override void OnDeactivate() {
			this.Session.Fitting.Controls.NodeChanged -= DynamicData_NodeChanged;
			base.OnDeactivate();
		}
		
		protected virtual void DynamicData_NodeChanged(Object sender, EventArgs e) {
			this.RefreshAllDynamicControls();
		}

		#endregion initializations

		#region overridden methods

		protected override void CreateDynamicControls() {
			// The family name passed is the id of the marketing family of the preferred side's
			// instrument, and the page name is "LocalControls".
			base.CreateDynamicControls(this.BandSetKey, this.GetBusinessLogicBandList(), this.Session[this.Session.PreferredSide].Instrument.Data.MarketingFamily.Id, "LocalControls");
		}

		protected override Evvonex.Gui.BLFacade.V01.Data.IDynamicData DynamicData {
			get { return this.Session.Fitting.Controls.Data; }
		}

		protected override string BandSetKey {
			get { return "LocalControlBands"; }
		}
		
		protected override Token GetUndoToken(IControl control, Evvonex.Gui.Common.Dynamic.Band band, DynamicGroup group, Token actionToken, Evvonex.Common.Sides undoSides) {
			// The undo token is derived only from the action token and the sides; the control,
			// band and group are ignored.
			return UpdateHelper.GetUndoActionToken(actionToken, undoSides);
		}

		#endregion overridden methods
	}
}
