/*
 * Collects reports for preview, the print dialog or direct printing. Each of these builds a fresh
 * document by letting every report add itself in the order added, and disposes the document
 * afterwards. The container owns the reports: disposing it disposes each one and empties the list.
 */
using System.Collections.Generic;
using Evvonex.Gui.Reports;

namespace Evvonex.Gui.Presenters.V01
{
    /// <summary>
    /// The reports the user picked, printed or previewed as one document in the order they were added.
    /// </summary>
    public class ReportContainer : BasePresenter, IReportContainer
    {
        private readonly List<ReportPresenter> _reports = new List<ReportPresenter>();

        public void Add(IReport report)
        {
            // The cast means only ReportPresenter instances are accepted; any other IReport throws
            // InvalidCastException.
            _reports.Add((ReportPresenter)report);
        }

        private ReportDocument CreateDocument()
        {
            var document = new ReportDocument();
            foreach (var report in _reports)
            {
                report.AddTo(document);
            }
            return document;
        }

        public void ShowPagedPreviewDialog()
        {
            using (var document = CreateDocument())
            {
                document.ShowPreview();
            }
        }

        public void ShowPrintDialog()
        {
            using (var document = CreateDocument())
            {
                document.ShowPrintDialog();
            }
        }

        public void PrintImmediately()
        {
            using (var document = CreateDocument())
            {
                document.Print();
            }
        }

        protected override void DoDisposeManagedResources()
        {
            foreach (var report in _reports)
            {
                report.Dispose();
            }
            _reports.Clear();
            base.DoDisposeManagedResources();
        }
    }
}
