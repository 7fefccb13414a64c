using Evvonex.Vcl.Common;

namespace Evvonex.Gui.Presenters.V01
{
    public partial class ClientManagerStatePresenter
    {
        /// <summary>
        /// Opens the import dialog and shows the client list again afterwards, with any clients
        /// the import added.
        /// </summary>
        void CommandHandler_ImportClients(SimpleAction action)
        {
            using (ImportDialogPresenter importDialog = PresenterProvider.CreateAndInitializePresenter<ImportDialogPresenter>("ImportDialogPresenter", this))
            {
                importDialog.Show();
            }

            ReloadAllClients();
        }
    }
}
