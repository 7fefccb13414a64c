/*
 * Lets the user pick reports to print or preview. DoInitialize chooses a report set from the
 * session state and the preferred side's marketing family. It then fills the selector from that
 * set's "AllReports" group with only the reports that apply to the session, and wires up the
 * selector and buttons. Every selection change re-evaluates the button state and the rule that the
 * order form excludes other reports. Print and preview both build a report container from the
 * selected tokens and dispose of it after its dialog.
 */
using System;
using System.Drawing.Printing;
using System.Linq;
using Evvonex.Common;
using Evvonex.Gui.BLFacade;
using Evvonex.Gui.BLFacade.V01;
using Evvonex.Gui.BLFacade.V01.Data;
using Evvonex.Gui.Common;
using Evvonex.Gui.Presenters;
using Evvonex.Gui.Reports.V01;
using Evvonex.Vcl;
using Evvonex.Vcl.Common;
using File = System.IO.File;

namespace Evvonex.Gui.Presenters.V01
{
    public partial class ReportSelectionDialogPresenter : BaseReportDialogPresenter
    {
        #region Components

        public ISelectMany selmReportSelector;
        public ITrigger btnPrint;
        public ITrigger btnPreview;

        #endregion

        /// <summary>
        /// Chosen once in DoInitialize; UpdateReportList reads its item groups.
        /// </summary>
        private ReportSet _reportSet;

        protected override void DoInitialize()
		{
            base.DoInitialize();

            // Without any available side there is no instrument to ask, so an empty id is used.
            var familyId = Session.AvailableSides == Sides.None ? "" : Session[Session.PreferredSide].Instrument.Data.MarketingFamily.Id;

            // Profile precedence is the PreFitting state first, then a report set named after the
            // family, and otherwise "AllFamilies". For example, a session in PreFitting uses
            // "PreFitting" even when its family has its own set.
            var profile = "AllFamilies";
            if (Session.SessionState == SessionState.PreFitting)
            {
                profile = "PreFitting";
            }
            else if (ReportConfiguration.Instance().ReportSetsByName.ContainsKey(familyId))
            {
                profile = familyId;            
            }
            _reportSet = ReportConfiguration.Instance().ReportSetsByName[profile];

			UpdateReportList();

            selmReportSelector.SelectionChanged += SelmReportSelector_SelectionChanged;
            btnPreview.Click += BtnPreview_Click;
            btnPrint.Click += BtnPrint_Click;
        }

        /// <summary>
        /// Updates the report list.
        /// </summary>
        private void UpdateReportList()
        {
            // Note: Actually this method has to be called via Activated not Initialized
            // event because the components will be calculated. But the method has to be executed
            // only once. So there is no need to refresh it via Activated.

            var reports = ReportConfiguration.Instance().ReportsByName;
            var reporting = Session.Reporting.Data;

            // Clearing the selection and items first makes each call rebuild the list from
            // scratch.
            selmReportSelector.SelectNone();
            selmReportSelector.Items.Clear();

            foreach (var itemGroupItem in _reportSet.ItemGroupsByName["AllReports"].Items)
            {
                Report report;
                // Group entries naming a report absent from ReportsByName are skipped without
                // notice.
                if (!reports.TryGetValue(itemGroupItem.Report, out report)) continue;

                bool visible;
                switch(report.Name)
                {
                    case "DataloggingLearningReport":
                        var logging = Session.Fitting.Logging;
                        // && binds tighter than ||, so the report is visible when there is fitting
                        // data, or final wearing data, or when display learning is visible and has
                        // at least one available side.
                        visible =
                            (logging[WearingPeriod.Fitting].HasData || logging[WearingPeriod.FinalWearing].HasData
                            || logging.Learning.Data.DisplayLearningVisible
                            && !logging.Learning.Data.GetAvailableSides(LearningType.DisplayLearning).IsEmpty); break;
                    case "LifestyleReport":
                        var lifestyle = Session.Client.Lifestyle;
                        visible = lifestyle.IsAvailable && lifestyle.Data.UserClsIdList.Count > 0; break;
                    case "InSituAudiogramReport":
                        visible = Session.Client.Audiometry.Data.HasAudiogram(AudiogramSource.InSituDisplay)
                            || ReportGraphData.IsInsituMeasurementActive;
                        // Listed when an in-situ audiogram exists or a measurement is active, but
                        // pre-checked only while a measurement is active.
                        itemGroupItem.Checked = visible && ReportGraphData.IsInsituMeasurementActive; break;
                    case "OrderFormReport":
                        visible = reporting.IsReportVisible("ID_REPORT_ORDER_FORM"); break;
                    case "QuickGuideReport":
                        visible = reporting.IsReportVisible("ID_REPORT_SHORT_IFU_HI"); break;
                    case "PocketGuideReport":
                        visible = reporting.IsReportVisible("ID_REPORT_POCKET_GUIDE_HI"); break;
                    // Reports without a rule of their own are always listed.
                    default:
                        visible = true; break;
                }

                if (visible)
                {
                    selmReportSelector.Items.AddToken(Tokens.FromId(report.TokenId));
                    // The item just added is the last one; its initial selection comes from the
                    // group item's Checked value.
                    selmReportSelector.Items[selmReportSelector.Items.Count - 1].Selected = itemGroupItem.Checked;
                }
            }

            // Runs before the default item is marked, so button state and order-form exclusivity
            // reflect the initial check marks.
            CheckButtonsOnReportSelection();

            if(selmReportSelector.Items.Count > 0)
            {
                selmReportSelector.Items[0].IsDefault = true;
            }
        }

        private bool HasPrinter
        {
            // Queried on every read, so the button state follows the printers installed at that
            // moment.
            get { return PrinterSettings.InstalledPrinters.Count > 0; }
        }
        private void SelmReportSelector_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            CheckButtonsOnReportSelection();
        }
        
        private void BtnPrint_Click(object sender, EventArgs e)
        {
            Context.ShowWaitCursor(true);

            // Add the selected reports to the report container
            using (IReportContainer container = (IReportContainer)PresenterProvider.CreatePresenter<BasePresenter>("ReportContainer", this))
            { 
            // Each selected item's token value looks up its report, whose ClassName names the
            // presenter to create. This relies on the button being enabled only when something is
            // selected.
            foreach (ISelectItem selectedItem in selmReportSelector.SelectedItems)
            {
                Report report = ReportConfiguration.Instance().ReportsByToken[selectedItem.Token.Value];
                    IReport reportPresenter = (IReport)PresenterProvider.CreatePresenter<BasePresenter>(report.ClassName, this);
                container.Add(reportPresenter);
            }

                // Create the document
                // Note: Don't use PrintPreview here
                // Print - Displays also a dialog
                // PrintPreview - Does not
                ((IPrintable)container).ShowPrintDialog();
        }
		}
        
        private void BtnPreview_Click(object sender, EventArgs e)
        {
            try
            {
                Context.ShowWaitCursor(true);
                System.Threading.Thread.Yield();

                // With nothing selected, no container is built and only the wait cursor is set.
                if (selmReportSelector.SelectedItems.Count > 0)
                {
                    using (IReportContainer reports = (IReportContainer)PresenterProvider.CreatePresenter<BasePresenter>("ReportContainer", this))
                    { 
                        foreach (ISelectItem selectedItem in selmReportSelector.SelectedItems)
                        {
                            Report report = ReportConfiguration.Instance().ReportsByToken[selectedItem.Token.Value];
                            IReport reportPresenter = (IReport)PresenterProvider.CreatePresenter<BasePresenter>(report.ClassName,this);
                            reports.Add(reportPresenter);
                        }

                        ((IPrintable)reports).ShowPagedPreviewDialog();
                    }
                }
            }
            catch(Exception ex)
            {
                string msg = "Report Preview failed!";  // Hardcoded cause exception might be cause of token loader corruption...
                Log.Error(ex, msg);

                // The GlobalExceptionHandler will take care about that
                if (Context.ShowExceptionDialog != null)
                {
                    Context.ShowExceptionDialog(ex, msg);
                }
                else
                {
                    throw new ApplicationException(msg,ex);
                }
            }            
        }

        private void CheckButtonsOnReportSelection()
        {
            // Both buttons need at least one selected report and an installed printer.
            bool accept = selmReportSelector.SelectedItems.Count > 0;
            btnPreview.Enabled = accept && HasPrinter;
            btnPrint.Enabled = accept && HasPrinter;

            MakeOrderFormReportItemexclusive();
        }

        private void MakeOrderFormReportItemexclusive()
        {
            // When the order form is selected, every other item except the NOAH audiogram is
            // deselected and disabled. The handler is detached meanwhile so these deselections do
            // not re-enter CheckButtonsOnReportSelection. The button state computed just before
            // stays valid because the order form remains selected.
            if (selmReportSelector.SelectedItems.Any(item => item.Id == "RPT_ORDER_FORM"))
            {
				selmReportSelector.SelectionChanged -= SelmReportSelector_SelectionChanged;
                foreach (var reportItem in selmReportSelector.Items.Where(item => item.Id != "RPT_ORDER_FORM" && item.Id != "RPT_NOAH_AUDIOGRAM"))
                {
                    reportItem.Selected = false;
                    reportItem.Enabled = false;
                }
				selmReportSelector.SelectionChanged += SelmReportSelector_SelectionChanged;
            }
            else
            {
                // Otherwise every item is re-enabled, undoing an earlier exclusive state.
                foreach (var reportItem in selmReportSelector.Items)
                {
                    reportItem.Enabled = true;
                }
            }
        }
    }
}
