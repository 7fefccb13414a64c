using Evvonex.Gui.Reports;

namespace Evvonex.Gui.Presenters.V01
{
    /// <summary>The client's audiogram: the points of each curve per side.</summary>
    public class NoahAudiogramReport : ReportPresenter
    {
        protected override void Fill(ReportDocument document)
        {
            AddBusinessLayerReport(document, "ID_REPORT_AUDIOGRAM", "RPT_NOAH_AUDIOGRAM");
        }
    }
}
