using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows.Forms;
using Evvonex.Gui.Common;
using Evvonex.Gui.Common.WinForms;
using Evvonex.Gui.Reports;
using Evvonex.Gui.Views.V01;
using Evvonex.Gui.Views.V01.Types;
using static Evvonex.Gui.Common.Constants;
using Evvonex.Gui.BLFacade.V01.Data;
using Evvonex.Vcl.Common;


namespace Evvonex.Gui.Presenters.V01
{
	/// <summary>
	/// Contains logic for the MainApp client manager page
	/// </summary>
	[PartOf(typeof (IPagePresenter))]
	public partial class ClientManagerPagePresenter : BasePagePresenter
	{
        #region Fields...

        [View("NewClientButton")]
	    public ITrigger NewClientButton;

        [View("EditClientButton")]
	    public ITrigger EditClientButton;

        [View("DeleteClientButton")]
	    public ITrigger DeleteClientButton;

        [View("grdCustomerList")]
        public ISelectionGrid grdCustomerList;

        ClientInfoDataSet _clientData;

	    #endregion

		#region Constructor...

    #endregion

		#region Properties...

        public ClientManagerStatePresenter ParentStatePresenter
        { get; set; }

        #endregion

        #region Methods...
        /// <summary>
        /// Reload all the clients from the Oasis database
        /// </summary>
	    public void ReloadAllClients()
	    {
            // Make sure the session manager has the latest information
            Session.OfficeSessionManager.ReloadAllClients();

	        // Save data to local variable
            _clientData = Session.OfficeSessionManager.ClientList;

            // Retrieve the current client and session
	        string currentClientId = FmiHelpers.GetSelectedClientID();
	        string currentSessionId = FmiHelpers.GetSelectedSessionID();

            // Re-bind the client list
	        BindClients(currentClientId, currentSessionId);
	    }
		#endregion

		#region Event Handlers...

        /// <summary>
        /// Do initializing presenter logic (Model).
        /// </summary>
		protected override void DoInitialize()
		{
			base.DoInitialize();

            // Nothing is selected yet, so editing and deleting start disabled; BindClients later
            // sets the real state through UpdateButtonsState.
            EditClientButton.Enabled = false;
			DeleteClientButton.Enabled = false;

			// Grid handlers are attached once here and detached only in DoDisposeManagedResources,
			// so they stay live while the page is deactivated.
			grdCustomerList.SelectedRowChanged += grdCustomerList_SelectedRowChanged;
			grdCustomerList.PerformAction += grdCustomerList_PerformAction;

            //Retrieve the current client and session
			string currentClientId = FmiHelpers.GetSelectedClientID();
			string currentSessionId = FmiHelpers.GetSelectedSessionID();
            // Only an existing selection is reloaded; with no client chosen the cached client list
            // is used as it stands.
            if (!string.IsNullOrEmpty(currentClientId))
            {
                // Reload the current client
                Session.OfficeSessionManager.ReloadClient(currentClientId);
            }

            // Save data to local variable
            _clientData = Session.OfficeSessionManager.ClientList;
		}

		/// <summary>
		/// Real activation part of the presenter.
		/// </summary>
		protected override void OnActivate()
		{
			base.OnActivate();

		    // Delete commands exist only while the page is active and are unregistered in reverse
		    // order on deactivation.
		    Context.RegisterSimpleCommand(Commands.DELETE_CLIENT, CommandHandler_DeleteCurrentClient);
		    Context.RegisterSimpleCommand(Commands.DELETE_SESSION, CommandHandler_DeleteCurrentSession);

			// Button clicks are wired per activation and unwired in OnDeactivate, so each
			// activation must be paired with a deactivation or handlers fire twice.
			NewClientButton.Click += NewClientButton_Click;
			EditClientButton.Click += EditClientButton_Click;
			DeleteClientButton.Click += DeleteClientButton_Click;
		}

        protected override void DoInitializeAfterView()
        {
            base.DoInitializeAfterView();

            // Binding waits until the view exists, because BindClients casts View to
            // IClientEditorPage and sets the grid selection.
            string currentClientId = FmiHelpers.GetSelectedClientID();
            string currentSessionId = FmiHelpers.GetSelectedSessionID();

            BindClients(currentClientId, currentSessionId);
        }

		/// <summary>
		/// Real deactivation part of the presenter.
		/// </summary>
		protected override void OnDeactivate()
		{
			base.OnDeactivate();

		    Context.UnregisterSimpleCommand(Commands.DELETE_SESSION, CommandHandler_DeleteCurrentSession);
		    Context.UnregisterSimpleCommand(Commands.DELETE_CLIENT, CommandHandler_DeleteCurrentClient);

			NewClientButton.Click -= NewClientButton_Click;
			EditClientButton.Click -= EditClientButton_Click;
			DeleteClientButton.Click -= DeleteClientButton_Click;
		}

		protected override void DoDisposeManagedResources()
		{
			grdCustomerList.PerformAction -= grdCustomerList_PerformAction;
			grdCustomerList.SelectedRowChanged -= grdCustomerList_SelectedRowChanged;

			base.DoDisposeManagedResources();
		}

        void CommandHandler_DeleteCurrentClient(SimpleAction action)
        {
            DeleteCurrentClient();
        }

		/// <summary>
		/// Gets the currently selected client ID
		/// </summary>
		/// <returns>Currently selected client ID ir <c>null</c> if no client selected</returns>
		string SelectedClientId
		{
			get
			{
                // Get current client
				var client = grdCustomerList.SelectedRow as ClientInfoDataSet.ClientRow;
				// The as-cast yields null for a session row; IsValid is called on a possibly null
				// row, so it must treat null as invalid.
				if (client.IsValid()) return client.ClientId;

                // Get current session
				var session = grdCustomerList.SelectedRow as ClientInfoDataSet.SessionRow;
				// A selected session row still names its owning client, so Edit and Delete stay
				// enabled when a session is chosen.
				if (session.IsValid()) return session.ClientId;

                // No client or session selected
                return null;
			}
		}

		/// <summary>
		/// Gets the currently selected session index
		/// </summary>
		/// <returns>Currently selected session index or <c>-1</c> if no session selected</returns>
		int SelectedSessionIndex
		{
			get
			{
                // Get current session
				var session = grdCustomerList.SelectedRow as ClientInfoDataSet.SessionRow;
                // The session's SessionId is returned as the index; -1 means a client row or
                // nothing is selected.
                if (session.IsValid()) return session.SessionId;

                // No session selected
                return -1;
			}
		}

        /// <summary>
        /// Handler for clicking the "New Client" button
        /// </summary>
		void NewClientButton_Click(object sender, EventArgs e)
		{         
            // Cleaned up both before and after the editor so no frozen or cloned session survives
            // from the previous selection or from the editor itself.
            CleanUpPreviousSession();

            // Create a new client
            OpenClientEditor(ClientEditorMode.New);

            CleanUpPreviousSession();
		}

        /// <summary>
        /// Handler for clicking the "Edit Client" button
        /// </summary>
		void EditClientButton_Click(object sender, EventArgs e)
		{
		    // The business session is frozen before editing; CleanUpPreviousSession unfreezes it
		    // when a clone exists.
		    Session.FreezeBlSession();
           
            OpenClientEditor(ClientEditorMode.Edit);
		}

        /// <summary>
        /// Handler for clicking the "Delete Client" button
        /// </summary>
		void DeleteClientButton_Click(object sender, EventArgs e)
		{
		    DeleteCurrentClient();
		}
        #endregion

        #region Helper functions
        void BindClients()
		{
            BindClients(string.Empty, string.Empty);
		}

        void BindClients(string selectedClientId, string selectedSessionId)
        {
            // Clearing DataSource and DataMember first forces the grid to rebind even when the
            // same dataset instance is assigned again.
            grdCustomerList.DataSource = null;
            grdCustomerList.DataMember = null;

            // Assign the data
            grdCustomerList.DataSource = _clientData;
            grdCustomerList.DataMember = _clientData.Client.TableName;

            // Set the current selection (the current client)
            if (_clientData.Client.Count > 0)
            {
                // An empty or unknown id finds no row, which clears the selection rather than
                // keeping a stale one.
                var curClient = _clientData.Client.FindByClientId(selectedClientId);
                if (curClient != null && curClient.IsValid())
                {
                    grdCustomerList.SelectedRow = curClient;
                }
                else
                {
                    // The selection is only reset when the table has rows; on an empty list the
                    // grid selection is left as is and UpdateView handles the empty state.
                    grdCustomerList.SelectedRow = null;
                }
            }
            // Call UpdateView() to handle the empty list
            ((IClientEditorPage)View).UpdateView();
            UpdateButtonsState();
        }

		void SetAudiogramButtonEnabled(bool enabled)
		{
			// Find Audiogram entry in subnavigation list
            ClientManagerStatePresenter statePresenter = this.ParentStatePresenter;
			if (statePresenter != null && statePresenter.SubNavigation != null)
			{
                // The audiogram entry is the second sub-navigation item, so it is touched only
                // when at least two items exist.
                if (statePresenter.SubNavigation.selectOneController.Items.Count > 1)
                {
                    statePresenter.SubNavigation.selectOneController.Items[1].Enabled = enabled;
                }
			}
		}

		void SetPrintButtonEnabled(bool enabled)
		{
            Context.ActionManager.GetCommand<SimpleCommand>(Commands.PRINT_AUDIOGRAM.ToString()).Enabled = enabled;
		}

        // Enables or disables button depending on if there is a client selected
		void UpdateButtonsState()
		{
			// ParentStatePresenter is dereferenced here without a null check, so it must be set
			// before any binding or selection change.
			if (!string.IsNullOrEmpty(SelectedClientId))
			{
				SetAudiogramButtonEnabled(true);
				SetPrintButtonEnabled(true);

				EditClientButton.Enabled = true;
				DeleteClientButton.Enabled = true;
				ParentStatePresenter.btnStartNewFitting.Enabled = true;

			    // Follow-up is allowed per client, unlike a new fitting, which any selected client
			    // may start.
			    ParentStatePresenter.btnStartFollowUp.Enabled = Session.OfficeSessionManager.CanStartFollowUp(SelectedClientId);

			    // The chosen client and session index are pushed to the session manager on every
			    // selection so later commands act on them.
			    Session.OfficeSessionManager.SetSelectedClient(SelectedClientId, SelectedSessionIndex);
            }
			else
			{
				SetAudiogramButtonEnabled(false);
				SetPrintButtonEnabled(false);

                EditClientButton.Enabled = false;
                DeleteClientButton.Enabled = false;
                ParentStatePresenter.btnStartNewFitting.Enabled = false;
                ParentStatePresenter.btnStartFollowUp.Enabled = false;
			}

		}

        // Handles events when client list selection changes
		void grdCustomerList_SelectedRowChanged(object sender, EventArgs e)
		{
            // Changing the selection discards any fitting being edited for the former client
            // before the buttons and title are refreshed.
            CleanUpPreviousSession();

			UpdateButtonsState();
			UpdateMainWindowTitle();
		}

        // Cancel all changes in the session, i.e. cancel editing a fitting
        void CleanUpPreviousSession()
        {
            // The session is unfrozen only when a clone exists, matching the freeze done before
            // editing.
            if (HasSessionClone)
            {
                Session.UnfreezeBlSession();
            }

            DiscardSession();

            if (ParentStatePresenter != null)
            {
                ParentStatePresenter.DisposePresentersUsingPreviousSessions();
            }
        }

        /// <summary>
        /// Updates the Window title to the selected client name
        /// </summary>
        void UpdateMainWindowTitle()
        {
            // Despite its name this holds the client id, used to look up the name for the title.
            string sessionId = SelectedClientId;
            string newWindowTitle = Tokens.LBL_OASIS.Text;
            if (!string.IsNullOrEmpty(sessionId))
            {
                ClientInfoDataSet.ClientRow clientRow = _clientData.Client.FindByClientId(sessionId);
                if (clientRow.IsValid())
                {
                    // Example: last name "Smith", first name "Ann" gives "<label> - Smith, Ann"; a
                    // null name part becomes empty, leaving the separator in place.
                    newWindowTitle = string.Format("{0} - {1}, {2}", Tokens.LBL_OASIS.Text, clientRow.IsLastNameNull() ? string.Empty : clientRow.LastName, clientRow.IsFirstNameNull() ? string.Empty : clientRow.FirstName);
                }
            }
            // The title is written only once the main window handle exists.
            if (ModalWindowsStack.MainWindowHandle != IntPtr.Zero)
            {
                Win32Api.SetWindowText(ModalWindowsStack.MainWindowHandle, newWindowTitle);
            }
        }

        void grdCustomerList_PerformAction(object sender, EventArgs e)
        {
            string currentClientId = SelectedClientId;
            int currentSessionIndex = SelectedSessionIndex;
            Session.OfficeSessionManager.SetSelectedClient(currentClientId, currentSessionIndex);
            // Double-clicking a client row only records the selection; a fitting opens only for a
            // session row.
            if (currentSessionIndex < 0)
            {
                // clicked on a client row, Not on a session
                return;
            }
            Context.ActionManager.GetCommand<SimpleCommand>(Commands.GOTO_FITTING.ToString()).Execute();
        }
        #endregion

        enum ClientEditorMode
        {
            New,
            Edit
        }
	}
}
