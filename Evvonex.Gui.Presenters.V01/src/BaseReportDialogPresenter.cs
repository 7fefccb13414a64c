/*
 * Modal report dialog base that owns a report DataLayer, built from the context and session after
 * base initialisation and disposed before base disposal; IsModalDialog returns true for any
 * container.
 */
namespace Evvonex.Gui.Presenters.V01
{
    using Evvonex.Gui.Reports.V01;
    using Evvonex.Gui.Views;
    using Evvonex.Vcl.Common;

    /// <summary>
    /// Provides base functionalities for all sort of report set dialogs.
    /// </summary>
    public class BaseReportDialogPresenter : BaseModalDialogPresenter
    {
        private DataLayer _dataLayer;

        protected override void DoInitialize()
        {
            base.DoInitialize();

            this._dataLayer = new DataLayer(this.Context, this.Session);
        }

        protected override void DoDisposeManagedResources()
        {
            DisposeSafely(ref this._dataLayer);

            base.DoDisposeManagedResources();
        }

        public override bool IsModalDialog(IViewContainer viewContainer)
        {
            return true;
        }
    }
}
