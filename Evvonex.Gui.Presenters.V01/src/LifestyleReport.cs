/*
 * Writes one line per user listening situation in list order: its description, followed by ": "
 * and the note when the note is not null or empty.
 */
using Evvonex.Gui.Reports;

namespace Evvonex.Gui.Presenters.V01
{
    /// <summary>The client's lifestyle profile: each listening situation with its note.</summary>
    public class LifestyleReport : ReportPresenter
    {
        protected override void Fill(ReportDocument document)
        {
            var section = document.AddSection("RPT_LIFESTYLE");
            var lifestyle = ReportSession.Client.Lifestyle.Data;
            for (int index = 0; index < lifestyle.UserClsIdList.Count; index++)
            {
                string note = lifestyle.GetUserClsNote(index);
                section.Lines.Add(string.IsNullOrEmpty(note) ? lifestyle.GetUserClsDescription(index).Text : lifestyle.GetUserClsDescription(index).Text + ": " + note);
            }
        }
    }
}
