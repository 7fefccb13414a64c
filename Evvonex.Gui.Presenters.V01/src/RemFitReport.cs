/*
 * Lists the instruments first. Then, for the UG and then the FIT measurement, it writes one line
 * per available side in left-then-right order. Each line holds the points of the predicted curve
 * when the data's source is PREDICTED, and of the client-specific curve otherwise.
 */
using Evvonex.Common;
using Evvonex.Gui.BLFacade;
using Evvonex.Gui.Reports;

namespace Evvonex.Gui.Presenters.V01
{
    /// <summary>The real-ear measurements the fitting was adjusted to: per REM type and side the curve in use.</summary>
    public class RemFitReport : ReportPresenter
    {
        protected override void Fill(ReportDocument document)
        {
            var section = document.AddSection("RPT_REMFIT");
            var session = ReportSession;
            AddInstruments(section);
            foreach (var type in new[] { RemDataType.UG, RemDataType.FIT })
            {
                foreach (Side side in new[] { Side.Left, Side.Right })
                {
                    if (!session.AvailableSides.Contains(side))
                    {
                        continue;
                    }
                    var data = session.Client.RemData[type][side].Data;
                    var curve = data.Source == RemDataSource.PREDICTED ? data.CurvePredicted : data.CurveClientSpecific;
                    var values = new System.Collections.Generic.List<string>();
                    // YValues is read at every index of XValues, so it must hold at least as many
                    // entries.
                    for (int i = 0; i < curve.XValues.Length; i++)
                    {
                        values.Add(curve.XValues[i] + " Hz " + curve.YValues[i] + " dB");
                    }
                    // A line reads like "UG Left (PREDICTED): 500 Hz 10 dB  1000 Hz 12 dB".
                    section.Lines.Add(string.Format("{0} {1} ({2}): {3}", type, side, data.Source, string.Join("  ", values)));
                }
            }
        }
    }
}
