using System;
using System.ComponentModel;

namespace Evvonex.Gui.Presenters.V01
{
    /// <summary>
    /// Functionality to print.
    /// </summary>
    public interface IPrintable : IPresenter, IDisposable, INotifyPropertyChanged
    {
        /// <summary>
        /// Shows a print preview dialog
        /// </summary>
        void ShowPagedPreviewDialog();

        /// <summary>
        /// Shows a print dialog
        /// </summary>
        void ShowPrintDialog();

        /// <summary>
        /// Prints immediately. No Dialog is shown.
        /// </summary>
        void PrintImmediately();
    }
}
