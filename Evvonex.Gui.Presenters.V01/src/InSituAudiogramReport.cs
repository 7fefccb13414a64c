/*
 * Lists the in-situ audiogram of each available side, one line per curve, with air conduction
 * first and the uncomfortable level second. Curves without points are left out.
 */
using System.Linq;
using Evvonex.Common;
using Evvonex.Gui.BLFacade;
using Evvonex.Gui.Reports;

namespace Evvonex.Gui.Presenters.V01
{
    /// <summary>The in-situ audiogram measured through the instruments: its curves per side.</summary>
    public class InSituAudiogramReport : ReportPresenter
    {
        protected override void Fill(ReportDocument document)
        {
            var section = document.AddSection("RPT_INSITU_AUDIOGRAM");
            var editors = ReportSession.Client.Audiometry.Editors;
            foreach (Side side in ReportSession.AvailableSides)
            {
                var audiogram = editors.InSituAudiogram(side);
                foreach (var measurement in new[] { AudiogramMeasurement.AirConduction, AudiogramMeasurement.UncomfortableLevel })
                {
                    var curve = audiogram.GetCurve(measurement);
                    if (curve.XValues.Length > 0)
                    {
                        section.Lines.Add(string.Format("{0} {1}: {2}", side, measurement,
                            string.Join("  ", curve.XValues.Zip(curve.YValues, (x, y) => x + " Hz " + y + " dB"))));
                    }
                }
            }
        }
    }
}
