/*
 * Drives a modal dialog that creates a new client or edits an existing one. Setting ClientNumber
 * loads the record through the office session manager and copies every field into the bound
 * controls. OK writes the controls back and saves. Cancel first checks HasChanges and asks the
 * user to confirm discarding edits. Dates use DateTime.MinValue in the record for "no date" and
 * null in the date controls. Gender uses combo indexes 0 blank, 1 female and 2 male in both
 * directions.
 */
using System;
using Evvonex.Common;
using Evvonex.Gui.BLFacade;
using Evvonex.Gui.BLFacade.V01;
using Evvonex.Gui.BLFacade.V01.Data;
using Evvonex.Gui.Common;
using Evvonex.Gui.Presenters.V01;
using Evvonex.Gui.Views;
using Evvonex.Gui.Views.V01.Types;
using Evvonex.Vcl.Common;
using Evvonex.Localization;

namespace Evvonex.Gui.Presenters.V01
{
	public class ClientEditorDialogPresenter : BaseModalDialogPresenter
	{
		public IDate dbCreationDate;
		public IDate dbBirthDate;

		/// <summary>
		/// The initial empty value, together with the null _clientDetails check in the setter,
		/// means the first assignment always loads, even when it is an empty string.
		/// </summary>
		private string _clientNumber = "";
		public string ClientNumber
		{
			get
			{
				return _clientNumber;
			}
			set
			{
				// After the first load, assigning the same number again does nothing, so controls
				// are not reset.
				if (_clientDetails == null || !string.Equals(_clientNumber, value))
				{
					_clientNumber = value;
					// For an empty value, LoadClientData replaces _clientNumber with the new
					// client's generated id, so the getter then returns that id rather than the
					// empty string.
					LoadClientData(_clientNumber);
					OnPropertyChanged("ClientNumber");
				}
			}
		}

		public ILabel lblClientNumberValue;

		public IText txtState;
		public IText txtCity;
		public IText txtZipCode;
		public IText txtAddress3;
		public IText txtAddress2;
		public IText txtAddress1;
		public IText txtLastName;
		public IText txtFirstName;
		public IText txtTitle;
		public IText txtInsurance2Number;
		public IText txtInsurance2;
		public IText txtInsurance1Number;
		public IText txtInsurance1;
		public IText txtPhysician;
		public IText txtReferral;
		public IText txtSocialSecurityNumber;
		public IText txtFaxNumber;
		public IText txtEmailAddress;
		public IText txtBusinessPhone;
		public IText txtMobilePhone;
		public IText txtHomePhone;
		public IText txtComment;

		public string LastName
		{
			get
			{
				return txtLastName.Text;
			}
		}

		public string FirstName
		{
			get
			{
				return txtFirstName.Text;
			}
		}

		public ISelectOne cboGender;

		public DateTime BirthDate
		{
			get
			{
				DateTime? value = dbBirthDate.Value;

				// An empty birth date control maps to DateTime.MinValue, the same "no date" value
				// the record uses.
				return value.HasValue ? dbBirthDate.Value.Value : DateTime.MinValue;
			}
		}

		/// <summary>
		/// The record as loaded; HasChanges compares the controls against it, and it stays null
		/// until ClientNumber is first set.
		/// </summary>
		private IClientDetails _clientDetails;

		public override bool IsModalDialog(IViewContainer viewContainer)
		{
			return true;
		}
		
		protected override void TriggerClicked(ITrigger trigger)
		{
			if (trigger != null)
			{
				// OK saves first and then falls through to the base handling.
				if (trigger.Equals(btnOK))
				{
					SaveClientData();
				}

				// Cancel asks for confirmation only when some control differs from the loaded
				// record.
				if (trigger.Equals(btnCancel) && HasChanges)
				{
					using (MessageBoxDialogPresenter dialog = PresenterProvider.CreateAndInitializePresenter<MessageBoxDialogPresenter>("MessageBoxDialogPresenter", Context))
					{
						dialog.View.Token = Tokens.DLT_WARNING;
						dialog.Icon = MessageBoxIcon.Question;
						dialog.lblMessage.Token = Tokens.MSC_CM_DISCARD_CHANGES;
						dialog.btnOK.Enabled = true;
						dialog.btnOK.Visible = true;
						dialog.btnOK.Token = Tokens.BTN_DISCARD;
						dialog.btnCancel.Enabled = true;
						dialog.btnCancel.Visible = true;
						dialog.btnCancel.Token = Tokens.BTN_CANCEL;
						dialog.Show();

						Token? tokOK = dialog.DialogResult;
						// Any answer other than Discard, including closing the message box,
						// returns before base.TriggerClicked, so this dialog stays open with its
						// edits.
						if (tokOK != Tokens.BTN_DISCARD)
						{
							return;
						}
					}
				}
			}
			
			base.TriggerClicked(trigger);
		}

		private void LoadClientData(string clientNumber)
		{
			IOfficeSessionManager officeSessionManager = Session.OfficeSessionManager;
			// Null or empty means create: the session manager supplies a fresh client record with
			// its own id.
			if (string.IsNullOrEmpty(clientNumber))
			{
				_clientDetails = officeSessionManager.NewClient();
				_clientNumber = (string)_clientDetails.ClientId;
			}
			else
			{
				_clientDetails = officeSessionManager.LoadClient(clientNumber);
				// Existing clients keep their creation date; the control is disabled so it cannot
				// be edited.
				dbCreationDate.Enabled = false;//readonly
			}

			// MinValue in the record becomes null so the date controls show an empty value instead
			// of the minimum date.
			dbCreationDate.Value = (_clientDetails.CreationDate != DateTime.MinValue) ? _clientDetails.CreationDate : (DateTime?)null;
			dbBirthDate.Value = (_clientDetails.BirthDate != DateTime.MinValue) ? _clientDetails.BirthDate : (DateTime?)null;
			lblClientNumberValue.Token = new Token("{0}", new object[] { _clientDetails.ClientId.Value });

			// InitFrom also copies each field's maximum length onto its text control when one is
			// defined.
			txtState.InitFrom			(_clientDetails.State);
			txtCity.InitFrom			(_clientDetails.City);
			txtZipCode.InitFrom			(_clientDetails.ZipCode);
			txtAddress3.InitFrom		(_clientDetails.Address3);
			txtAddress2.InitFrom		(_clientDetails.Address2);
			txtAddress1.InitFrom		(_clientDetails.Address1);
			txtLastName.InitFrom		(_clientDetails.LastName);
			txtFirstName.InitFrom		(_clientDetails.FirstName);
			txtTitle.InitFrom			(_clientDetails.Title);
			txtInsurance2Number.InitFrom(_clientDetails.Insurance2Number);
			txtInsurance2.InitFrom		(_clientDetails.Insurance2);
			txtInsurance1Number.InitFrom(_clientDetails.Insurance1Number);
			txtInsurance1.InitFrom		(_clientDetails.Insurance1);
			txtPhysician.InitFrom		(_clientDetails.Physician);
			txtReferral.InitFrom		(_clientDetails.Referral);
			txtSocialSecurityNumber.InitFrom(_clientDetails.SocialSecurityNumber);
			txtFaxNumber.InitFrom		(_clientDetails.FaxNumber);
			txtEmailAddress.InitFrom	(_clientDetails.EmailAddress);
			txtBusinessPhone.InitFrom	(_clientDetails.BusinessPhone);
			txtMobilePhone.InitFrom		(_clientDetails.MobilePhone);
			txtHomePhone.InitFrom		(_clientDetails.HomePhone);
			txtComment.InitFrom			(_clientDetails.Comment);

			// Rebuilds the list on every load so repeated loads do not add duplicate entries; the
			// blank first entry stands for an unknown gender.
			cboGender.Items.Clear();
			cboGender.Items.AddToken(new Token("{0}", new object[] { "" }));
			cboGender.Items.AddToken(Tokens.LBL_FEMALE);
			cboGender.Items.AddToken(Tokens.LBL_MALE);

			// Any gender other than Female or Male, such as Unknown, selects the blank entry at
			// index 0.
			switch (_clientDetails.Gender)
			{
				case Gender.Female: cboGender.SelectedIndex = 1; break;
				case Gender.Male:	cboGender.SelectedIndex = 2; break;
				default:			cboGender.SelectedIndex = 0; break;
			}

			if (HasView)
			{
				((IClientEditorDialogView)View).UpdateSaveButton(null);
			}
		}

		/// <summary>
		/// Writes every control back into the session manager's current Client, not into
		/// _clientDetails, and then saves through the session manager.
		/// </summary>
		private void SaveClientData()
		{
			IOfficeSessionManager officeSessionManager = Session.OfficeSessionManager;
			IClientDetails clientDetails = officeSessionManager.Client;
			// An empty creation date control is stored as DateTime.MinValue, the inverse of the
			// mapping in LoadClientData.
			clientDetails.CreationDate			= dbCreationDate.Value.HasValue ? dbCreationDate.Value.Value : DateTime.MinValue;
			clientDetails.BirthDate				= BirthDate;
			clientDetails.State.Value			= txtState.Text;
			clientDetails.City.Value			= txtCity.Text;
			clientDetails.ZipCode.Value			= txtZipCode.Text;
			clientDetails.Address3.Value		= txtAddress3.Text;
			clientDetails.Address2.Value		= txtAddress2.Text;
			clientDetails.Address1.Value		= txtAddress1.Text;
			clientDetails.LastName.Value		= txtLastName.Text;
			clientDetails.FirstName.Value		= txtFirstName.Text;
			clientDetails.Title.Value			= txtTitle.Text;
			clientDetails.Insurance2Number.Value= txtInsurance2Number.Text;
			clientDetails.Insurance2.Value		= txtInsurance2.Text;
			clientDetails.Insurance1Number.Value= txtInsurance1Number.Text;
			clientDetails.Insurance1.Value		= txtInsurance1.Text;
			clientDetails.Physician.Value		= txtPhysician.Text;
			clientDetails.Referral.Value		= txtReferral.Text;
			clientDetails.SocialSecurityNumber.Value = txtSocialSecurityNumber.Text;
			clientDetails.FaxNumber.Value		= txtFaxNumber.Text;
			clientDetails.EmailAddress.Value	= txtEmailAddress.Text;
			clientDetails.BusinessPhone.Value	= txtBusinessPhone.Text;
			clientDetails.MobilePhone.Value		= txtMobilePhone.Text;
			clientDetails.HomePhone.Value		= txtHomePhone.Text;
			clientDetails.Comment.Value			= txtComment.Text;
			// Index 0 or any index outside 1 and 2 is stored as Gender.Unknown.
			clientDetails.Gender				= GetGenderFromIndex(cboGender.SelectedIndex);
			officeSessionManager.SaveClient();
		}

		/// <summary>
		/// Compares the loaded record field by field with the current control values and returns
		/// false when no record has been loaded yet.
		/// </summary>
		private bool HasChanges
		{
			get
			{
				if (_clientDetails != null)
				{
					bool changes = false;
					// Dates are compared after mapping an empty control to MinValue, so a record
					// with no date and an empty control count as unchanged.
					changes |= _clientDetails.CreationDate      != (dbCreationDate.Value.HasValue ? dbCreationDate.Value.Value : DateTime.MinValue);
					changes |= _clientDetails.BirthDate			!= BirthDate;

					// Each text field is read as a string and compared with StringCompare, so null
					// and empty count as equal.
					changes |= !StringCompare((string)_clientDetails.State,  txtState.Text);
					changes |= !StringCompare((string)_clientDetails.City,  txtCity.Text);
					changes |= !StringCompare((string)_clientDetails.ZipCode,  txtZipCode.Text);
					changes |= !StringCompare((string)_clientDetails.Address3,  txtAddress3.Text);
					changes |= !StringCompare((string)_clientDetails.Address2,  txtAddress2.Text);
					changes |= !StringCompare((string)_clientDetails.Address1,  txtAddress1.Text);
					changes |= !StringCompare((string)_clientDetails.LastName,  txtLastName.Text);
					changes |= !StringCompare((string)_clientDetails.FirstName,  txtFirstName.Text);
					changes |= !StringCompare((string)_clientDetails.Title,  txtTitle.Text);
					changes |= !StringCompare((string)_clientDetails.Insurance2Number,  txtInsurance2Number.Text);
					changes |= !StringCompare((string)_clientDetails.Insurance2,  txtInsurance2.Text);
					changes |= !StringCompare((string)_clientDetails.Insurance1Number,  txtInsurance1Number.Text);
					changes |= !StringCompare((string)_clientDetails.Insurance1,  txtInsurance1.Text);
					changes |= !StringCompare((string)_clientDetails.Physician,  txtPhysician.Text);
					changes |= !StringCompare((string)_clientDetails.Referral,  txtReferral.Text);
					changes |= !StringCompare((string)_clientDetails.SocialSecurityNumber,  txtSocialSecurityNumber.Text);
					changes |= !StringCompare((string)_clientDetails.FaxNumber,  txtFaxNumber.Text);
					changes |= !StringCompare((string)_clientDetails.EmailAddress,  txtEmailAddress.Text);
					changes |= !StringCompare((string)_clientDetails.BusinessPhone,  txtBusinessPhone.Text);
					changes |= !StringCompare((string)_clientDetails.MobilePhone,  txtMobilePhone.Text);
					changes |= !StringCompare((string)_clientDetails.HomePhone,  txtHomePhone.Text);
					changes |= !StringCompare((string)_clientDetails.Comment,  txtComment.Text);

					// A record loaded with Unknown and left on the blank entry compares equal,
					// because index 0 maps back to Unknown.
					changes |= _clientDetails.Gender	!= GetGenderFromIndex(cboGender.SelectedIndex);

					return changes;
				}
				return false;
			}
		}

		/// <summary>
		/// Treats null and empty as the same value; the comparison is ordinal and case-sensitive.
		/// </summary>
		private static bool StringCompare(string value1, string value2)
		{
			return string.Equals(value1 ?? string.Empty, value2 ?? string.Empty);
		}

		/// <summary>
		/// Inverse of the index choice in LoadClientData: for example, 2 gives Male and 0 gives
		/// Unknown.
		/// </summary>
		private static Gender GetGenderFromIndex(int index)
		{
			switch (index)
			{
				case 1:		return Gender.Female;
				case 2:		return Gender.Male;
				default:	return Gender.Unknown;
			}
		}
	}
}
