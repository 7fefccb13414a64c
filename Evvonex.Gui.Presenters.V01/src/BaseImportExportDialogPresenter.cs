/*
 * Base for modal import and export dialogs that choose a file path and a set of clients.
 * DoInitialize hooks the browse, path, execute, select-all, deselect-all and list-selection
 * events, then sets the execute button once. Subclasses supply ClientIdentificationList, call
 * FillList to show it, and may override OnPathChanged, UpdateLastClientAppearance and the
 * list-taking ProcessSelectedClientsList. On execute, the clients stored in the selected items'
 * Tags are gathered and passed to that overload.
 */
namespace Evvonex.Gui.Presenters.V01
{
    using System;
    using System.Collections.Generic;

    using Evvonex.Gui.Views.V01.Types;
    using Evvonex.Localization;
    using Evvonex.Vcl.Common;
    using Evvonex.Gui.BLFacade.V01.Data;

    public abstract class BaseImportExportDialogPresenter : BaseModalDialogPresenter
    {
        /// <summary>
        /// Gets or sets the text item for the path.
        /// </summary>
        public IText txtFilePath;

        /// <summary>
        /// Gets or sets the trigger to browse for a file.
        /// </summary>
        public ITrigger btnBrowse;

        /// <summary>
        /// Gets or sets the trigger to select all clients in the list.
        /// </summary>
        public ITrigger btnSelectAll;

        /// <summary>
        /// Gets or sets the trigger to deselect all clients in the list.
        /// </summary>
        public ITrigger btnDeselectAll;

        /// <summary>
        /// Gets or sets the trigger to execute the operation, after
        /// validating the inputs.
        /// </summary>
        public ITrigger btnExecute;

        /// <summary>
        /// Gets or sets a list of selectable clients.
        /// </summary>
        public ISelectMany selmListClients;

        protected override void DoInitialize()
        {
            base.DoInitialize();

            this.btnBrowse.Click += this.btnBrowse_Click;
            this.txtFilePath.ValueChanged += this.txtFilePath_ValueChanged;
            this.btnExecute.Click += this.btnExecute_Click;
            this.btnSelectAll.Click += this.btnSelectAll_Click;
            this.btnDeselectAll.Click += this.btnDeselectAll_Click;
            this.selmListClients.SelectionChanged += this.selmListClients_SelectionChanged;

            // Sets the execute button's starting state from whatever path text and selection exist
            // after the hooks are in place.
            this.UpdateOKButton();
        }

        protected override void OnActivate()
        {
            base.OnActivate();

            if (this.HasView)
            {
                ((IBaseImportExportDialogView)this.View).SetupViewContainer();
            }
        }

        /// <summary>
        /// Rebuilds the list from ClientIdentificationList: each client becomes an unselected item
        /// keyed by Id with first name, last name and short date of birth as sub-items, and the
        /// client object kept in Tag for ProcessSelectedClientsList to cast back. A null list
        /// leaves the list empty.
        /// </summary>
        protected void FillList()
        {
            this.selmListClients.Items.Clear();

            if (ClientIdentificationList != null)
            {
                foreach (IClientIdentification client in ClientIdentificationList)
                {
                    Item item = new Item(client.Id);

                    item.SubItems.Add(new Item(client.FirstName));

                    item.SubItems.Add(new Item(client.LastName));

                    // DateTime.MinValue shows as an empty cell; any other birthday is formatted
                    // with the current culture's short date pattern.
                    item.SubItems.Add(new Item(client.Birthday == DateTime.MinValue ? "" : client.Birthday.ToShortDateString()));

                    item.Tag = client;

                    item.Selected = false;

                    this.selmListClients.Items.Add(item);

                    // Called after each add, while the client's item is the last one in the list.
                    UpdateLastClientAppearance(client);
                }
            }
        }

        protected virtual void UpdateLastClientAppearance(IClientIdentification clientToimport)
        { 
            // Do nothing
        }

        protected virtual void ProcessSelectedClientsList(List<IClientIdentification> selectedClients)
        {
        }

        protected virtual void OnPathChanged()
        {
        }

        /// <summary>
        /// Execute is enabled only with non-empty path text and at least one selected client; for
        /// example, a path with no selection gives false. Selection changes call this, while path
        /// changes in the base only reach OnPathChanged.
        /// </summary>
        protected virtual void UpdateOKButton()
        {
            this.btnExecute.Enabled = (!string.IsNullOrEmpty(this.txtFilePath.Text) && (this.selmListClients.SelectedItems.Count > 0));
        }

        /// <summary>
        /// Casts each selected item's Tag back to IClientIdentification, in SelectedItems order,
        /// and hands the list to the overload; a null SelectedItems skips the call.
        /// </summary>
        protected virtual void ProcessSelectedClientsList()
        {
            System.Collections.ObjectModel.ReadOnlyCollection<ISelectItem> items = this.selmListClients.SelectedItems;

            if (items != null)
            {
                List<IClientIdentification> selectedClients = new List<IClientIdentification>();

                foreach (ISelectItem item in items)
                {
                    selectedClients.Add((IClientIdentification)item.Tag);
                }

                ProcessSelectedClientsList(selectedClients);
            }
        }

        /// <summary>
        /// Adds no checks beyond the button's enabled state, which UpdateOKButton controls.
        /// </summary>
        protected virtual void btnExecute_Click(object sender, EventArgs e)
        {
            this.ProcessSelectedClientsList();
        }

        /// <summary>
        /// Gets the list of clients to import.
        /// </summary>
        protected abstract List<IClientIdentification> ClientIdentificationList
        {
            get;
        }

        private void txtFilePath_ValueChanged(object sender, EventArgs e)
        {
            this.OnPathChanged();
        }

        private void btnBrowse_Click(object sender, EventArgs e)
        {
            ((IBaseImportExportDialogView)this.View).BrowseForFile();
        }

        private void selmListClients_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            this.UpdateOKButton();
        }

        private void btnDeselectAll_Click(object sender, EventArgs e)
        {
            ((ISelectBase)this.selmListClients).SelectNone();
        }

        private void btnSelectAll_Click(object sender, EventArgs e)
        {
            this.selmListClients.SelectAll();
        }
    }
}
