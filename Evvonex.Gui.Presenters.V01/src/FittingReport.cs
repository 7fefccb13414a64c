/*
 * Builds the fitting report from the client part of the business-layer report, followed by the
 * instrument list. Only if Initialize was given a transfer result beforehand does a transfer
 * section follow. That section holds the overall outcome, the gain and feature flags, one line per
 * program assignment and one gain line per slot. Without that call, or with null, the report ends
 * after the instruments.
 */
using System.Linq;
using Evvonex.Gui.BLFacade;
using Evvonex.Gui.Reports;

namespace Evvonex.Gui.Presenters.V01
{
    /// <summary>
    /// The fitting: the client, the instruments and, when the fitting was made from earlier
    /// instruments, what of their settings was taken over.
    /// </summary>
    public class FittingReport : ReportPresenter, ITransferReport
    {
        private ITransferSettingsResultInfo _transferResult;

        public void Initialize(ITransferSettingsResultInfo transferSettingsResultInfo)
        {
            _transferResult = transferSettingsResultInfo;
        }

        protected override void Fill(ReportDocument document)
        {
            AddBusinessLayerReport(document, "ID_REPORT_CLIENT", "RPT_FITTING");
            AddInstruments(document.AddSection("LBL_HEARING_INSTRUMENTS"));
            if (_transferResult == null)
            {
                return;
            }
            var transfer = document.AddSection("LBL_TRANSFER");
            transfer.Lines.Add("Successful: " + _transferResult.IsTransferSettingsSuccessful);
            transfer.Lines.Add("Gain: " + _transferResult.GainToBeTransferred);
            transfer.Lines.Add("Features: " + _transferResult.FeaturesToBeTransferred);
            foreach (var assignment in _transferResult.ProgramAssignments)
            {
                transfer.Lines.Add(assignment.Key + ": " + assignment.Value);
            }
            foreach (var slot in _transferResult.Slots)
            {
                // Each slot gives one line; a slot whose gains are {A: 1, B: 2} becomes "<slot>:
                // gain A 1, B 2".
                transfer.Lines.Add(slot.Key + ": gain " + string.Join(", ", slot.Value.GainTransferred.Select(g => g.Key + " " + g.Value)));
            }
        }
    }
}
