/*
 * Edits the Hcp contact fields kept in the Noah user preferences. On each activation it copies
 * them from a disposable store into the text boxes, and ApplyChanges writes them back through a
 * disposable editor. The label fields are not touched here. The band-set key is empty.
 */
namespace Evvonex.Gui.Presenters.V01 {
	using System;

	using Evvonex.Gui.BLFacade.V01;
	using Evvonex.Gui.Common;
	using Evvonex.Gui.Common.Dynamic;
	using Evvonex.Vcl.Common;
	using Evvonex.Vcl.Common.Dynamic;

	/// <summary>
	/// Presenter of the preferences page.
	/// </summary>
	public class PreferencesOrderFormPagePresenter : BasePreferencesPagePresenter {
		public ILabel lblCompanyName1;
		public ILabel lblZipCity;
		public ILabel lblTelephone;
		public ILabel lblFax;
		public ILabel lblEMail;
		public ILabel lblStreet;
		public IText tbxCompanyName1;
		public IText tbxPostalCode;
		public IText tbxTelephone;
		public IText tbxFaxNumber;
		public IText tbxEMail;
		public IText tbxCity;
		public IText tbxHcpAddress1;
		public IText tbxHcpAddress2;
		
		#region overridden methods

		protected override void DoInitialize() {
			base.DoInitialize();
		}

		protected override void OnActivate() {
			base.OnActivate();
			// The store is disposed when the using block ends. Because the boxes are reloaded on
			// every activation, edits not yet applied are replaced by the stored values.
			using (NoahUserPreferences noahUserPreferences = FacadeV01.GetDisposableNoahUserPreferencesStore()) {
				this.tbxCompanyName1.Text = noahUserPreferences.HcpCompany1;
				this.tbxPostalCode.Text = noahUserPreferences.HcpZipPostalCode;
				this.tbxTelephone.Text = noahUserPreferences.HcpTelephone;
				this.tbxFaxNumber.Text = noahUserPreferences.HcpFax;
				this.tbxEMail.Text = noahUserPreferences.HcpEmail;
				this.tbxCity.Text = noahUserPreferences.HcpCityTown;
				this.tbxHcpAddress1.Text = noahUserPreferences.HcpAddress1;
				this.tbxHcpAddress2.Text = noahUserPreferences.HcpAddress2;
			}
		}

		public override void ApplyChanges() {
			// Each of the eight text boxes is written back to the same field it was loaded from in
			// OnActivate, whether or not it changed.
			using (NoahUserPreferences noahUserPreferences = FacadeV01.GetDisposableNoahUserPreferencesEditor()) {
				noahUserPreferences.HcpCompany1 = this.tbxCompanyName1.Text;
				noahUserPreferences.HcpZipPostalCode = this.tbxPostalCode.Text;
				noahUserPreferences.HcpTelephone = this.tbxTelephone.Text;
				noahUserPreferences.HcpFax = this.tbxFaxNumber.Text;
				noahUserPreferences.HcpEmail = this.tbxEMail.Text;
				noahUserPreferences.HcpCityTown = this.tbxCity.Text;
				noahUserPreferences.HcpAddress1 = this.tbxHcpAddress1.Text;
				noahUserPreferences.HcpAddress2 = this.tbxHcpAddress2.Text;
			}
		}

		protected override string BandSetKey {
			// This page uses an empty band-set key.
			get { return String.Empty; }
		}

		protected override string PageName {
			get { return "PreferencesOrderForm"; }
		}

		#endregion overridden methods

	}
}
