/*
 * Shows logging statistics for the left and right side of the current wearing period: total and
 * average wearing time, power, program changes and VC adjustments. The view hands in each per-side
 * value label through a write-only property, which stores it in a dictionary keyed by side, while
 * the shared description and unit labels are plain fields. On every activation, Update hides all
 * labels and refreshes each available side's data and label tokens. It then reveals the rows for
 * the sides that have data. The program-change and VC-adjustment rows also depend on per-side
 * display flags.
 */
using Evvonex.Common;
using Evvonex.Gui.Common;
using Evvonex.Gui.Views.V01.Types;
using Evvonex.Localization;
using Evvonex.Vcl.Common;
using System.Collections.Generic;

namespace Evvonex.Gui.Presenters.V01
{
    public class DataLoggingStatisticsPagePresenter : BaseDataLoggingPagePresenter
    {
        #region Fields
        
        /// <summary>
        /// Filled only through the write-only properties below, so the view must set both the Left
        /// and the Right label before Update runs; otherwise the indexer lookups throw
        /// KeyNotFoundException.
        /// </summary>
        private readonly Dictionary<Side, ILabel> _labelsTotalWearingTime = new Dictionary<Side, ILabel>();
        private readonly Dictionary<Side, ILabel> _labelsAvgWearingTime = new Dictionary<Side, ILabel>();
        private readonly Dictionary<Side, ILabel> _labelsPower = new Dictionary<Side, ILabel>();
        private readonly Dictionary<Side, ILabel> _labelsProgramChanges = new Dictionary<Side, ILabel>();
        private readonly Dictionary<Side, ILabel> _labelsVCAdjustments = new Dictionary<Side, ILabel>();
        /// <summary>
        /// Column headers for each side; shown and hidden together with that side's value labels.
        /// </summary>
        private readonly Dictionary<Side, ILabel> _labelsSide = new Dictionary<Side, ILabel>();

        #endregion

        #region Public Properties
        
        /// <summary>
        /// Description and unit labels are shared by both sides and are set directly as fields,
        /// unlike the per-side value labels.
        /// </summary>
        public ILabel lblTotalWearingTimeLabel;
        /// <summary>
        /// The label is stored by side, so later code can loop over sides instead of naming each
        /// label.
        /// </summary>
        public ILabel lblTotalWearingTimeLeft { set { _labelsTotalWearingTime[Side.Left] = value; } }
        public ILabel lblTotalWearingTimeRight { set { _labelsTotalWearingTime[Side.Right] = value; } }
        public ILabel lblTotalWearingTimeUnit;

        public ILabel lblAvgWearingTimeLabel;
        public ILabel lblAvgWearingTimeLeft { set { _labelsAvgWearingTime[Side.Left] = value; } }
        public ILabel lblAvgWearingTimeRight { set { _labelsAvgWearingTime[Side.Right] = value; } }
        public ILabel lblAvgWearingTimeUnit;

        public ILabel lblPowerLabel;
        public ILabel lblPowerLeft { set { _labelsPower[Side.Left] = value; } }
        public ILabel lblPowerRight { set { _labelsPower[Side.Right] = value; } }
        public ILabel lblPowerUnit;

        public ILabel lblProgramChangesLabel;
        public ILabel lblProgramChangesLeft { set { _labelsProgramChanges[Side.Left] = value; } }
        public ILabel lblProgramChangesRight { set { _labelsProgramChanges[Side.Right] = value; } }
        public ILabel lblProgramChangesUnit;

        public ILabel lblVCAdjustmentsLabel;
        public ILabel lblVCAdjustmentsLeft { set { _labelsVCAdjustments[Side.Left] = value; } }
        public ILabel lblVCAdjustmentsRight { set { _labelsVCAdjustments[Side.Right] = value; } }
        public ILabel lblVCAdjustmentsUnit;

        public ILabel lblLeft { set { _labelsSide[Side.Left] = value; } }
        public ILabel lblRight { set { _labelsSide[Side.Right] = value; } }

        /// <summary>
        /// Tells the base class which logging category this page shows.
        /// </summary>
        public override LoggingCategory Category
        {
            get
            {
                return LoggingCategory.Statistics;
            }
        }

        #endregion

        protected override void DoInitialize()
        {
            base.DoInitialize();

            // Each description label gets its text token merged with a colon separator; the value
            // labels get their tokens later from the logging data.
            this.lblProgramChangesLabel.Token = Token.Merge(Tokens.LBL_DL_PROG_CHANGE_FREQ, Tokens.SEPARATOR_COLON);
            this.lblPowerLabel.Token = Token.Merge(Tokens.LBL_DL_POWER_ONOFF, Tokens.SEPARATOR_COLON);
            this.lblVCAdjustmentsLabel.Token = Token.Merge(Tokens.LBL_DL_VC_USAGE, Tokens.SEPARATOR_COLON);
            this.lblAvgWearingTimeLabel.Token = Token.Merge(Tokens.LBL_DL_AVG_WEARING_TIME, Tokens.SEPARATOR_COLON);
            this.lblTotalWearingTimeLabel.Token = Token.Merge(Tokens.LBL_DL_TOTAL_WEARING_TIME, Tokens.SEPARATOR_COLON);
        }

        protected override void DoInitializeAfterView()
        {
            base.DoInitializeAfterView();

            // The command is looked up through the action manager by the string form of the
            // constant, so that string must match the registered command name.
            if (this.Session.Fitting.Logging.Learning.Data.IsPending)
            {
                // HACK TO CHECK FOR PENDING LEARNING
                ((VclContext)Context).ActionManager.GetCommand<SimpleCommand>(Evvonex.Gui.Common.Constants.Commands.LOGGING_LEARING_COMPLETED.ToString()).Execute();
            }
        }

        protected override void OnActivate()
        {
            base.OnActivate();

            // Runs on every activation, so data read since the page was last shown appears.
            Update();
        }

        #region Private methods

        private void Update()
        {
            // Starting from all hidden means a side with no data, or one that is not available,
            // keeps nothing visible from an earlier update.
            SetLabelsVisible(false);
            // Both sides are preset to false so the later reads for Left and Right work even when
            // only one side is in AvailableSides.
            Dictionary<Side, bool> SidesHaveData = new Dictionary<Side, bool>() { { Side.Left, false }, { Side.Right, false } };

            foreach (var side in this.Session.AvailableSides)
            {
                // The side presenter refreshes its data first; the local UpdateData then fills
                // this page's labels for the same side.
                this.SidePresenters[side].UpdateData();
                SidesHaveData[side] = UpdateData(side);
            }

            // When neither side has data, the whole page stays hidden.
            if (SidesHaveData[Side.Left] || SidesHaveData[Side.Right])
            {
                // For program changes and VC adjustments, this call does not show the description
                // and unit labels; the loop below turns them on only when some side displays that
                // row.
                this.SetDescriptionAndUnitLabelsVisible(true);

                foreach (var side in this.Session.AvailableSides)
                {
                    // A side without data keeps its value labels hidden even when the other side
                    // has data.
                    this.SetValueLabelsVisible(side, SidesHaveData[side]);
                    var sideData = Session.Fitting.Logging[WearingPeriod][side];
                                      
                    // Example: left has data with program-change stats visible and right has no
                    // data; the left value shows, the shared description and unit turn on, and the
                    // right stays hidden, so one side is enough to show the shared labels.
                    var programChangeVisiblility = SidesHaveData[side] && sideData.Data.DisplayProgramChangeStatsVisible;
                    this._labelsProgramChanges[side].Visible = programChangeVisiblility;
                    // Enabled is set apart from Visible, so a visible row can still be disabled by
                    // its own flag.
                    this._labelsProgramChanges[side].Enabled = SidesHaveData[side] && sideData.Data.DisplayProgramChangeStatsEnabled;
                    if(programChangeVisiblility)
                    {
                        this.lblProgramChangesLabel.Visible = this.lblProgramChangesUnit.Visible = true;
                    }

                    var vcAjustmentVisibility = SidesHaveData[side] && sideData.Data.DisplayVCAdjustStatsVisible;
                    this._labelsVCAdjustments[side].Visible = vcAjustmentVisibility;
                    this._labelsVCAdjustments[side].Enabled = SidesHaveData[side] && sideData.Data.DisplayVCAdjustStatsEnabled;
                    if (vcAjustmentVisibility)
                    {
                        this.lblVCAdjustmentsLabel.Visible = this.lblVCAdjustmentsUnit.Visible = true;
                    }
                }
            }
        }

        /// <summary>
        /// Returns false without touching the labels when the side has no data for the current
        /// wearing period; Update keeps those labels hidden.
        /// </summary>
        private bool UpdateData(Side side)
        {
            var sideData = Session.Fitting.Logging[WearingPeriod][side];
            if (!sideData.HasData)
            {
                return false;
            }

            // The logging values are assigned directly as label tokens.
            _labelsTotalWearingTime[side].Token = sideData.Data.TotalWearingHours;
            _labelsAvgWearingTime[side].Token = sideData.Data.WearingHoursPerDay;
            _labelsPower[side].Token = sideData.Data.RebootsPerDay;
            _labelsProgramChanges[side].Token = sideData.Data.ProgramChangesPerDay;
            _labelsVCAdjustments[side].Token = sideData.Data.VCChangesPerDay;

            return true;
        }

        private void SetLabelsVisible(bool visible)
        {
            SetDescriptionAndUnitLabelsVisible(visible);
            SetValueLabelsVisible(visible);
        }

        /// <summary>
        /// With true, only the three rows that are always present are shown; the program-change and
        /// VC-adjustment description and unit labels are only hidden here.
        /// </summary>
        private void SetDescriptionAndUnitLabelsVisible(bool visible)
        {
            this.lblTotalWearingTimeLabel.Visible = this.lblTotalWearingTimeUnit.Visible = visible;
            this.lblAvgWearingTimeLabel.Visible = this.lblAvgWearingTimeUnit.Visible = visible; 
            this.lblPowerLabel.Visible = this.lblPowerUnit.Visible = visible;

            // The below labels could be made visible based on the sideData value
            if(!visible)
            {
                this.lblProgramChangesLabel.Visible = this.lblProgramChangesUnit.Visible = false;
                this.lblVCAdjustmentsLabel.Visible = this.lblVCAdjustmentsUnit.Visible = false;
            }
        }
        
        /// <summary>
        /// Loops over both sides whether or not they are available, so every per-side dictionary
        /// needs both entries.
        /// </summary>
        private void SetValueLabelsVisible(bool visible)
        {
            foreach (var side in Sides.Both)
            {
                SetValueLabelsVisible(side, visible);
            }
        }

        /// <summary>
        /// Sets the side header and all five value labels; Update then overrides program-change and
        /// VC-adjustment visibility with the per-side flags.
        /// </summary>
        private void SetValueLabelsVisible(Side side, bool visible)
        {
            this._labelsSide[side].Visible = visible;
            this._labelsTotalWearingTime[side].Visible = visible;
            this._labelsAvgWearingTime[side].Visible = visible;
            this._labelsPower[side].Visible = visible;
            this._labelsProgramChanges[side].Visible = visible;
            this._labelsVCAdjustments[side].Visible = visible;
        }

        #endregion
    }
}
