using Evvonex.Gui.BLFacade.V01.Data;
using Evvonex.Gui.Common;
using Evvonex.Vcl.Common;

namespace Evvonex.Gui.Presenters.V01
{
	public partial class ClientManagerPagePresenter
	{
		void CommandHandler_DeleteCurrentSession(SimpleAction action)
		{
			DeleteCurrentSession();
		}

		/// <summary>
		/// Opens the client editor on a new client or on the selected one, and shows the list
		/// again afterwards with the edited client selected.
		/// </summary>
		void OpenClientEditor(ClientEditorMode mode)
		{
			string clientId = mode == ClientEditorMode.Edit ? SelectedClientId : null;
			if (mode == ClientEditorMode.Edit && string.IsNullOrEmpty(clientId))
			{
				return;
			}

			using (var editor = PresenterProvider.CreateAndInitializePresenter<ClientEditorDialogPresenter>("ClientEditorDialogPresenter", this))
			{
				// null differs from the editor's empty start value, so a new client is created.
				editor.ClientNumber = clientId;
				editor.Show();
				clientId = editor.ClientNumber;
			}

			RebindClients(clientId);
		}

		/// <summary>
		/// Deletes the selected client with all its sessions once the user has confirmed it.
		/// </summary>
		void DeleteCurrentClient()
		{
			string clientId = SelectedClientId;
			if (string.IsNullOrEmpty(clientId))
			{
				return;
			}

			using (var dialog = PresenterProvider.CreateAndInitializePresenter<MessageBoxDialogPresenter>("MessageBoxDialogPresenter", this))
			{
				dialog.View.Token = Tokens.DLT_WARNING;
				dialog.lblMessage.Token = Tokens.FromId("MSG_CM_DELETE_CLIENT");
				dialog.Icon = Views.V01.Types.MessageBoxIcon.Question;
				dialog.btnOK.Enabled = true;
				dialog.btnOK.Visible = true;
				dialog.btnOK.Token = Tokens.BTN_YES;
				dialog.btnCancel.Enabled = true;
				dialog.btnCancel.Visible = true;
				dialog.btnCancel.Token = Tokens.BTN_NO;
				dialog.Show();
				if (dialog.DialogResult != Tokens.BTN_YES)
				{
					return;
				}
			}

			CleanUpPreviousSession();
			Session.OfficeSessionManager.DeleteClient(clientId);
			RebindClients(string.Empty);
		}

		/// <summary>
		/// Deletes the selected session once the user has confirmed it in the dialog that lists
		/// the sessions depending on it.
		/// </summary>
		void DeleteCurrentSession()
		{
			if (SelectedSessionIndex < 0)
			{
				return;
			}
			var sessionRow = (ClientInfoDataSet.SessionRow)grdCustomerList.SelectedRow;
			string clientId = sessionRow.ClientId;
			int sessionIndex = sessionRow.SessionId;

			using (var dialog = PresenterProvider.CreatePresenter<DeleteSessionConfirmationDialogPresenter>("DeleteSessionConfirmationDialogPresenter", this))
			{
				dialog.ClientId = clientId;
				dialog.SessionId = sessionIndex.ToString();
				dialog.Initialize();
				dialog.View.Token = Tokens.DLT_WARNING;
				dialog.lblDeleteSessionWarning.Token = Tokens.FromId("MSG_CM_DELETE_SESSION");
				dialog.btnOK.Token = Tokens.BTN_OK;
				dialog.Show();
				if (dialog.DialogResult != Tokens.BTN_OK)
				{
					return;
				}
			}

			CleanUpPreviousSession();
			Session.OfficeSessionManager.DeleteSession(_clientData, clientId, sessionRow, sessionIndex);
			RebindClients(clientId);
		}

		/// <summary>
		/// Reads the client list again and selects the given client.
		/// </summary>
		void RebindClients(string selectedClientId)
		{
			Session.OfficeSessionManager.ReloadAllClients();
			_clientData = Session.OfficeSessionManager.ClientList;
			BindClients(selectedClientId, string.Empty);
		}
	}
}
