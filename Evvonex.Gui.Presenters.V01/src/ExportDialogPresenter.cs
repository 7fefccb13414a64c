using System;
using System.Collections.Generic;
using Evvonex.Gui.Common;
using Evvonex.Gui.BLFacade.V01.Data;
using Evvonex.Gui.Views.V01.Types;
using Evvonex.Gui.Views;
using Evvonex.Localization;

namespace Evvonex.Gui.Presenters.V01
{
	/// <summary>
	///   Implements the <see cref="ExportDialogPresenter" /> class.
	/// </summary>
	public class ExportDialogPresenter : BaseImportExportDialogPresenter
	{
		private new Evvonex.Gui.Views.V01.Types.IBaseImportExportDialogView View { get { return (Evvonex.Gui.Views.V01.Types.IBaseImportExportDialogView)base.View; } }
		/// <summary>
		///   The clients list.
		/// </summary>
		private List<IClientIdentification> clientIdentificationList;

		/// <summary>
    ///   Executes additional code after the initialization of this presenter.
    /// </summary>
		protected override void DoInitialize()
    {
      base.DoInitialize();

			FillList();
    }

		/// <summary>
		///   Gets the clients list.
		/// </summary>
		/// <value> The clients list. </value>
		protected override List<IClientIdentification> ClientIdentificationList
		{
			get
			{
				if (clientIdentificationList == null)
				{
					// The database client list is loaded once per dialog and cached.
					clientIdentificationList = Session.OfficeSessionManager.AllClientsFromDB;
				}

				return clientIdentificationList;
			}
		}

		/// <summary>
		///   Export the selected clients into the file.
		/// </summary>
		/// <param name="selectedClients">
		///   The clients to be exported on a file.
		/// </param>
    protected override void ProcessSelectedClientsList(List<IClientIdentification> selectedClients)
    {
      // The message box is shown whether the export succeeds or fails. Only success closes the
      // dialog, so the user can retry after a failure.
      var exportSuccessful = Session.OfficeSessionManager.ExportClientsFromDBToNhaFile(selectedClients);

			// Report the result of the export
      using (var messageBoxPresenter = PresenterProvider.CreateAndInitializePresenter<MessageBoxDialogPresenter>("MessageBoxDialogPresenter", Context))
			{
				// Reconfigure message box presenter to show message and OK button 
				messageBoxPresenter.View.Token = Tokens.DLT_CM_EXPORT_CLIENT;
				// The Cancel button, relabelled as OK, is the only button shown, so the box works
				// as a plain acknowledgement.
				messageBoxPresenter.btnOK.Visible = false;
				messageBoxPresenter.btnCancel.Token = Tokens.BTN_OK;

				// If the export was performed
				if (exportSuccessful)
				{
					messageBoxPresenter.lblMessage.Token = new Token("{0}", Tokens.LBL_CM_EXPORT_SUCCESSFUL);
					messageBoxPresenter.Icon = MessageBoxIcon.Information;
				}
				else
				{
					messageBoxPresenter.lblMessage.Token = new Token("{0}", Tokens.LBL_CM_EXPORT_FAILED);
					messageBoxPresenter.Icon = MessageBoxIcon.Warning;
				}

				// Show the message
				messageBoxPresenter.Show();
			}

			if (exportSuccessful)
			{
				// Close the export dialog
				Close();
			}
    }

		/// <summary>
		///   Executes the actions required to keep the user interface updated after the text of the file changes.
		/// </summary>
		protected override void OnPathChanged()
		{
			Session.OfficeSessionManager.ExportNhaFilePath = this.txtFilePath.Text;
		}

		/// <summary>
		///   Updates the state of the OK button.
		/// </summary>
		protected override void UpdateOKButton()
		{
			// Export needs at least one selected client.
			this.btnExecute.Enabled = this.selmListClients.SelectedItems.Count > 0;
		}

		/// <summary>
		///   Executes the btn execute_ click.
		/// </summary>
		/// <param name="sender">
		///   The sender.
		/// </param>
		/// <param name="e">
		///   The e.
		/// </param>
		protected override void btnExecute_Click(object sender, EventArgs e)
		{
			// The file dialog is shown first. The path it leaves in the text box decides whether
			// the export runs at all, and an empty path means the user cancelled.
			this.View.BrowseForFile();

			Session.OfficeSessionManager.ExportNhaFilePath = txtFilePath.Text;

			// If the file name was provided
			if (!string.IsNullOrEmpty(txtFilePath.Text))
			{
				// Call to the default action
				base.btnExecute_Click(sender, e);
			}
		}
	}
}
