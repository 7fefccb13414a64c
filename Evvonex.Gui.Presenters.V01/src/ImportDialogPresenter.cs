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
	///   Implements the <see cref="ImportDialogPresenter" /> class.
	/// </summary>
	public class ImportDialogPresenter : BaseImportExportDialogPresenter
	{
		private new Evvonex.Gui.Views.V01.Types.IImportDialogView View { get { return (Evvonex.Gui.Views.V01.Types.IImportDialogView)base.View; } }
		/// <summary>
		///   The clients list.
		/// </summary>
		private List<IClientIdentification> clientIdentificationList;

		/// <summary>
		///   Gets the clients list.
		/// </summary>
		/// <value> The clients list. </value>
		protected override List<IClientIdentification> ClientIdentificationList
		{
			get
			{
				// No client list is read until a file path is set, so the property returns null
				// while the path is empty.
				if (clientIdentificationList == null && !String.IsNullOrEmpty(txtFilePath.Text))
				{
					clientIdentificationList = Session.OfficeSessionManager.AllClientsFromNhaFile;
				}

				return clientIdentificationList;
			}
		}
		
		/// <summary>
    ///   Notifies the view that the last client can be shown like that client already exists.
    /// </summary>
		/// <remarks> It should be called immediately after filling the client list. </remarks>
		protected override void UpdateLastClientAppearance(IClientIdentification clientToimport)
    {
			bool isClientInDB = false;
			// A client counts as a conflict if any database client matches by IsSameClient. The
			// database list is scanned in full for each client checked.
			foreach (var client in Session.OfficeSessionManager.AllClientsFromDB)
			{
				if(Session.OfficeSessionManager.IsSameClient(clientToimport,client))
				{
					isClientInDB = true;
					break;
				}
			}
			// HasView is checked because the list can be filled while no view is attached.
			if (isClientInDB && HasView)
			{
				this.View.MarkLastItemAsConflict();
			}
    }

		/// <summary>
    ///   Imports the selected clients into the database.
    /// </summary>
		/// <param name="selectedClients">
		///   The clients to be imported into the database.
		/// </param>
    protected override void ProcessSelectedClientsList(List<IClientIdentification> selectedClients)
		{
			// After a failure the dialog stays open so the user can choose another file or
			// selection.
			var importSuccessful = Session.OfficeSessionManager.ImportClientsFromNhaFileToDB(selectedClients);

			// Report the result of the import
			using (var messageBoxPresenter = PresenterProvider.CreateAndInitializePresenter<MessageBoxDialogPresenter>("MessageBoxDialogPresenter", Context))
			{
				// Reconfigure message box presenter to show message and OK button 
				messageBoxPresenter.View.Token = Tokens.DLT_CM_IMPORT_CLIENT;
				messageBoxPresenter.btnOK.Visible = false;
				messageBoxPresenter.btnCancel.Token = Tokens.BTN_OK;

				// If the import was performed
				if (importSuccessful)
				{
					messageBoxPresenter.lblMessage.Token = new Token("{0}", Tokens.LBL_CM_IMPORT_SUCCESSFUL);
					messageBoxPresenter.Icon = MessageBoxIcon.Information;
				}
				else
				{
					messageBoxPresenter.lblMessage.Token = new Token("{0}", Tokens.LBL_CM_IMPORT_FAILED);
					messageBoxPresenter.Icon = MessageBoxIcon.Warning;
				}
				
				// Show the message
				messageBoxPresenter.Show();
			}

			if (importSuccessful)
			{
				// Close the import dialog
				Close();
			}
		}

		/// <summary>
		///   Executes the actions required to keep the user interface updated after the text of the file changes.
		/// </summary>
		protected override void OnPathChanged()
    {
			this.Session.OfficeSessionManager.ImportNhaFilePath = this.txtFilePath.Text;

      // The cached list belongs to the old file. Clearing it makes FillList read the new file,
      // which must happen before the OK button state is updated.
      clientIdentificationList = null;
      FillList();

      this.UpdateOKButton();
		}
	}
}
