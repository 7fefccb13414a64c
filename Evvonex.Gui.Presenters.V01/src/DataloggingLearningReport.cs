/*
 * Writes one report section with a line per available side, first for the fitting period and then
 * for the final wearing period. Each line gives the side's total wearing hours and hours per day,
 * or the side's availability when it has no data. A line about data learning follows only when
 * learning info has a value.
 */
using Evvonex.Common;
using Evvonex.Gui.BLFacade;
using Evvonex.Gui.Reports;

namespace Evvonex.Gui.Presenters.V01
{
    /// <summary>What the instruments logged in each wearing period per side, and the state of data learning.</summary>
    public class DataloggingLearningReport : ReportPresenter
    {
        protected override void Fill(ReportDocument document)
        {
            var section = document.AddSection("RPT_DATALOGGING");
            var logging = ReportSession.Fitting.Logging;
            foreach (var period in new[] { WearingPeriod.Fitting, WearingPeriod.FinalWearing })
            {
                foreach (Side side in ReportSession.AvailableSides)
                {
                    Sides sides = (Sides)side;
                    var periodSides = logging[period][sides];
                    // Totals whose texts are "40" and "8" produce a line ending in ": 40 h, 8
                    // h/day".
                    section.Lines.Add(periodSides.HasData
                        ? string.Format("{0} {1}: {2} h, {3} h/day", period, sides, periodSides.Data.TotalWearingHours.Text, periodSides.Data.WearingHoursPerDay.Text)
                        : string.Format("{0} {1}: {2}", period, sides, periodSides.Availability));
                }
            }
            var learning = logging.Learning.Data;
            if (learning.LearningInfo.HasValue)
            {
                section.Lines.Add(learning.LearningInfo.Value.Text);
            }
        }
    }
}
