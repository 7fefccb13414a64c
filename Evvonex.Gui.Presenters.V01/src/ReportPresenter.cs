using System.Linq;
using Evvonex.Common;
using Evvonex.Gui.BLFacade;
using Evvonex.Gui.BLFacade.V01;
using Evvonex.Gui.Reports;
using Evvonex.Gui.Reports.V01;

namespace Evvonex.Gui.Presenters.V01
{
    /// <summary>
    /// A report: it writes its sections into a report document, from the session of the open
    /// DataLayer (or its own). Shown alone or through a ReportContainer with others.
    /// </summary>
    public abstract class ReportPresenter : BasePresenter, IReport
    {
        /// <summary>The session the report reads: the one the opener handed to the DataLayer, else the active one.</summary>
        protected ISession ReportSession
        {
            get { return DataLayer.Current != null && DataLayer.Current.Session is ISession session ? session : Session; }
        }

        /// <summary>Writes the report's sections into the document.</summary>
        protected abstract void Fill(ReportDocument document);

        internal void AddTo(ReportDocument document)
        {
            Fill(document);
        }

        private ReportDocument CreateDocument()
        {
            var document = new ReportDocument();
            Fill(document);
            return document;
        }

        public void ShowPagedPreviewDialog()
        {
            using (var document = CreateDocument())
            {
                document.ShowPreview();
            }
        }

        public void ShowFlowPreviewDialog()
        {
            ShowPagedPreviewDialog();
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

        /// <summary>A section with the business layer's report of this id, one line per element (nested ones indented).</summary>
        protected void AddBusinessLayerReport(ReportDocument document, string reportId, string title)
        {
            var reporting = ReportSession.Reporting.Data;
            if (!reporting.IsReportVisible(reportId))
            {
                return;
            }
            var section = document.AddSection(title);
            AddParts(section, reporting.GetReport(reportId), "");
        }

        private static void AddParts(ReportDocument.Section section, BfReportPart part, string indent)
        {
            foreach (var child in part.Children.Values.Where(c => c.IsVisible))
            {
                section.Lines.Add(string.IsNullOrEmpty(child.Value) ? indent + child.Id : indent + child.Id + ": " + child.Value);
                AddParts(section, child, indent + "    ");
            }
        }

        /// <summary>The instrument of each available side: name and serial number.</summary>
        protected void AddInstruments(ReportDocument.Section section)
        {
            var session = ReportSession;
            foreach (Side side in new[] { Side.Left, Side.Right }.Where(s => session.AvailableSides.Contains(s)))
            {
                var instrument = session[side].Instrument.Data;
                section.Lines.Add(string.Format("{0}: {1} {2}", side, instrument.MarketingName.Text, instrument.SerialNumber));
            }
        }
    }
}
