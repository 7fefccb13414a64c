using Evvonex.Localization;

namespace Evvonex.Gui.Presenters.V01
{
    public partial class ReportSelectionDialogPresenter
    {
        /// <summary>
        /// Selects the given report alone, e.g. the in-situ audiogram when printing from the
        /// in-situ audiometry; the buttons follow the new selection.
        /// </summary>
        public void SetReportSelection(Token report)
        {
            foreach (var item in selmReportSelector.Items)
            {
                item.Selected = item.Id == report.Id;
            }
            CheckButtonsOnReportSelection();
        }
    }
}
