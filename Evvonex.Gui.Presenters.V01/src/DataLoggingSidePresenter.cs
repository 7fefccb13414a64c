/*
 * Draws the logged data of one side and wearing period into a single chart, and the logging
 * category decides which chart. Configure, the Category setter, activation and a language change
 * all end in UpdateData. UpdateData resets to a no-data state, then either picks a reason text
 * from the availability or calls the Show method for the category. Each Show method makes the
 * chart visible only when its data is present, and two of them install a tooltip callback that
 * OnGetToolTipText forwards to.
 */
namespace Evvonex.Gui.Presenters.V01 {
    using System;
    using System.Collections.Generic;
    using Evvonex.Common;
    using Evvonex.Gui.BLFacade;
    using Evvonex.Gui.BLFacade.V01;
    using Evvonex.Gui.BLFacade.V01.Data;
    using Evvonex.Gui.Common;
    using Evvonex.Gui.Views;
    using Evvonex.Localization;
    using Evvonex.Vcl.Common;

    public class DataLoggingSidePresenter : BasePresenter {
        #region Private Fields (2) 

        /// <summary>
        /// -1 means no slot is chosen. SlotDataAvailable rejects it, so slot-based charts stay
        /// hidden until OnActivate sets 0 or a caller assigns SelectedSlotIndex.
        /// </summary>
        private int _selectedSlotIndex = -1;
        public IChart chart;
        public ILabel lblNoDataAvailable;
        private WearingPeriod _wearingPeriod;
        private BaseDataLoggingPagePresenter.LoggingCategory _category;
        private Side _side;
        /// <summary>
        /// Holds the tooltip logic for the chart currently drawn. It is null when that chart has no
        /// custom tooltip, and then OnGetToolTipText leaves the result untouched.
        /// </summary>
        private Action<object, Evvonex.Common.EventArgsWithResult<string, int>> _toolTipHandler;

        #endregion Private Fields 

        /// <summary>
        /// Turns a data-point key text into the label drawn on the chart; ShowChartData applies it
        /// to every point.
        /// </summary>
        protected delegate string StringFilterDelegate(string s);

        # region Public Methods (2)

        /// <summary>
        /// Stores where the data comes from and redraws at once, so no separate call is needed for
        /// the new period, side and category to show.
        /// </summary>
        public void Configure(WearingPeriod wearingPeriod, Side side, BaseDataLoggingPagePresenter.LoggingCategory category)
        {
            _wearingPeriod = wearingPeriod;
            _side = side;
            _category = category;
            UpdateData();
        }

        #endregion Public Methods 

        # region Public Properties (4)

        public Side Side
        {
            get
            {
                // An UNDEFINED side is logged and replaced by the session's preferred side, so
                // UpdateData still indexes a concrete side.
                if (_side == Side.UNDEFINED) {
                    Log.Error("LoggingDataSidePresenter: Side should not be UNDEFINED!");
                    return Session.PreferredSide;
                }

                return _side;
            }
        }

        public BaseDataLoggingPagePresenter.LoggingCategory Category
        {
            get
            {
                return _category;
            }
            internal set
            {
                _category = value;
                // Redraws on every assignment, even when the value is unchanged.
                UpdateData();
            }
        }

        public int SelectedSlotIndex
        {
            get
            {
                return _selectedSlotIndex;
            }
            // Unlike Category, setting the slot does not redraw; callers must follow it with
            // UpdateData for the chart to change.
            set
            {
                _selectedSlotIndex = value;
            }
        }

        public virtual void UpdateData() {
            // The chart's Tag carries the side's enum name and is refreshed on each redraw.
            chart.Tag = Side.ToString();
            // Start from the no-data state. Only a Show method that finds data reverses these two
            // flags, and the tooltip callback of the previous chart is dropped here.
            lblNoDataAvailable.Visible = true;
            chart.Visible = false;
            _toolTipHandler = null;

            // Without data, the label's token explains why, chosen from the availability; any
            // status not listed falls back to the generic no-data text.
            if (!Session.Fitting.Logging[WearingPeriod][(Sides)Side].HasData)
            {
                switch (Session.Fitting.Logging[WearingPeriod][(Sides)Side].Availability)
                {
                    case LoggingAvailability.READ_ERROR_DATA_OVERFLOW:
                        lblNoDataAvailable.Token = Tokens.LBL_DL_INFO_TUNRED_ON_TOO_LONG;
                        break;

                    case LoggingAvailability.NOT_ENOUGH_USAGE_TIME:
                        lblNoDataAvailable.Token = Tokens.LBL_DL_INFO_TOTAL_WEARING_TIME_TOO_SHORT;
                        break;

                    case LoggingAvailability.DISABLED:
                        lblNoDataAvailable.Token = Tokens.LBL_DL_INFO_LOGGINGNOT_ENABLED;
                        break;

                    default:
                        lblNoDataAvailable.Token = Tokens.LBL_DL_INFO_NO_DATA_AVAILABLE;
                        break;
                }
            }
            else
            {
                // With data, the category picks the chart. A category not listed here draws
                // nothing, and the no-data label stays shown.
                switch (Category)
                {
                    case BaseDataLoggingPagePresenter.LoggingCategory.Statistics:
                        ShowStatisticsData(WearingPeriod, (Sides)Side);
                        break;
                    case BaseDataLoggingPagePresenter.LoggingCategory.Environments:
                        ShowEnvironmentsData(WearingPeriod, (Sides)Side);
                        break;
                    case BaseDataLoggingPagePresenter.LoggingCategory.VCAdjust:
                        ShowVCAdjustData(WearingPeriod, (Sides)Side);
                        break;
                    case BaseDataLoggingPagePresenter.LoggingCategory.LoopGainFeedback:
                        ShowLoopGainFeedbackData(WearingPeriod, (Sides)Side);
                        break;
                    case BaseDataLoggingPagePresenter.LoggingCategory.VCAdjustByInput:
                        ShowInputDependentVCData(WearingPeriod, (Sides)Side);
                        break;
                    case BaseDataLoggingPagePresenter.LoggingCategory.UsageDuration:
                        ShowUsageDurationData(WearingPeriod, (Sides)Side);
                        break;
                }
            }
        }

        # endregion Public Properties 

        #region Protected Methods (7)

        protected override void DoInitialize() {
            // Both subscriptions are made once. A translation of the view redraws everything, and
            // the chart's tooltip requests go through OnGetToolTipText, so _toolTipHandler can be
            // swapped per chart.
            base.DoInitialize();
            ((IViewTranslation)View).ViewTranslation += this.LanguageChanged;
            chart.GetToolTipText += OnGetToolTipText;
        }

        protected override void OnActivate() {
            base.OnActivate();
            // to force the first slot to be selected!
            _selectedSlotIndex = 0;
            UpdateData();
        }

        /// <summary>
        /// Identity filter: labels are drawn exactly as the point keys' texts.
        /// </summary>
        protected void ShowChartData(LoggingSlotData.ChartData chartData) {
            ShowChartData(chartData, delegate(string s) { return s; });
        }

        protected void ShowChartData(LoggingSlotData.ChartData chartData, StringFilterDelegate filterDelegate) {
            ShowChartData(chartData, filterDelegate, null);
        }

        /// <summary>
        /// Clears and refills the chart as a bar chart, copying title, formats and Y range from
        /// chartData. When environmentPercentages is given, each label gets a second line with that
        /// key's percentage: label Quiet with 40 gives Quiet, a newline, then (40 plus the percent
        /// unit text). Every key of chartData must then exist in the dictionary, or the lookup
        /// throws.
        /// </summary>
        protected void ShowChartData(LoggingSlotData.ChartData chartData, StringFilterDelegate filterDelegate, IDictionary<Token, double> environmentPercentages) {
            chart.Points.Clear();
            chart.Type = ChartType.BarChart;
            foreach (KeyValuePair<Token, double> point in chartData.Points) {
                if (environmentPercentages != null) {
                    chart.Points.Add(filterDelegate(point.Key.Text) + "\n(" + environmentPercentages[point.Key] + Gui.Common.Tokens.LBL_UNIT_PERCENT.Text + ")", point.Value);
                } else {
                    chart.Points.Add(filterDelegate(point.Key.Text), point.Value);
                }
            }
            chart.TitleText = chartData.TitleText.Text;
            chart.YAxisFormatString = chartData.YAxisFormat.Text;
            chart.ToolTipFormatString = chartData.ToolTipFormat.Text;
            chart.YRangeMinimum = chartData.YLower;
            chart.YRangeMaximum = chartData.YUpper;
            chart.Visible = true;
            lblNoDataAvailable.Visible = false;
        }

        protected WearingPeriod WearingPeriod
        {
            get
            {
                return _wearingPeriod;
            }
        }

        /// <summary>
        /// Returns true only for an index from 0 to Count-1 whose slot reports IsAvailable. Index 3
        /// with three slots, or the initial -1, gives false, so callers index SlotDatas only after
        /// this passes.
        /// </summary>
        protected bool SlotDataAvailable(WearingPeriod wearingPeriod, Sides sides)
        {
            IList<LoggingSlotData> slotDatas = Session.Fitting.Logging[wearingPeriod][sides].Data.SlotDatas;
            return _selectedSlotIndex > -1 && _selectedSlotIndex < slotDatas.Count && slotDatas[_selectedSlotIndex].IsAvailable;
        }

#endregion Protected Methods 
        #region Private Methods (5)

        /// <summary>
        /// Builds the program usage bar chart for the whole side, not tied to the selected slot,
        /// scaled from 0 to 100 percent.
        /// </summary>
        private void ShowStatisticsData(WearingPeriod wearingPeriod, Sides sides) {
            ILoggingPeriodSides periodSides = Session.Fitting.Logging[wearingPeriod][sides];
            ILoggingPeriodSidesData data = periodSides.Data;
            if (data.SlotUsage != null) {
                chart.Type = ChartType.BarChart;
                chart.Points.Clear();

                //use the other side for comparison if there is more information
                ICollection<Token> keys = data.SlotUsage.Points.Keys;
                // When the other side has more programs, its keys set the bars. With 2 programs
                // here and 4 on the other side, this side's 2 values appear (if both keys are
                // among those 4) plus two 0% placeholder bars.
                ILoggingPeriodSides otherSides = Session.Fitting.Logging[wearingPeriod][(Sides)Sides.Other(sides.ToSide())];
                if (otherSides.HasData && otherSides.Data.SlotUsage != null) {
                    if (otherSides.Data.SlotUsage.Points.Count > data.SlotUsage.Points.Count) {
                        keys = otherSides.Data.SlotUsage.Points.Keys;
                    }
                }

                foreach (Token t in keys) {
                    if (data.SlotUsage.Points.ContainsKey(t)) {
                        chart.Points.Add(t.Text, data.SlotUsage.Points[t]);
                    }
                    else {
                        // fill up sides with possibly less programs with 0% usage
                        string key = Tokens.SEPARATOR_MDASH.Text;
                        // Placeholders share the dash text, so each extra one gets one more
                        // trailing space to keep chart keys distinct: dash, dash plus space, dash
                        // plus two spaces.
                        while (chart.Points.ContainsKey(key)) {
                            key += " ";
                        }
                        chart.Points.Add(key, 0.0);
                    }
                }
                chart.TitleText = Tokens.LBL_DL_PROGRAM_USAGE.Text;
                chart.YAxisFormatString = "<DATA_VALUE:0>" + Tokens.LBL_UNIT_PERCENT.Text;
                chart.ToolTipFormatString = "{3}" + Tokens.LBL_UNIT_PERCENT.Text;
                chart.YRangeMinimum = 0;
                chart.YRangeMaximum = 100;
                chart.Visible = true;
                lblNoDataAvailable.Visible = false;
            }
        }

        private void ShowEnvironmentsData(WearingPeriod wearingPeriod, Sides sides) {
            ILoggingPeriodSidesData data = Session.Fitting.Logging[wearingPeriod][sides].Data;
            // Shows the environment usage of the selected slot, with multi-word environment names
            // wrapped by SplitLabel.
            if (SlotDataAvailable(wearingPeriod, sides)) {
                if (data.SlotDatas[SelectedSlotIndex].EnvironmentUsage != null) {
                    ShowChartData(data.SlotDatas[SelectedSlotIndex].EnvironmentUsage, SplitLabel);
                }
            }
        }

        private void ShowVCAdjustData(WearingPeriod wearingPeriod, Sides sides) {
            ILoggingPeriodSidesData data = Session.Fitting.Logging[wearingPeriod][sides].Data;
            // When the graph is flagged not to be shown, the no-data label, still visible from
            // UpdateData, shows the data's own reason token.
            if (!data.DisplayVCAdjustGraphVisible) {
                lblNoDataAvailable.Token = data.ReasonForNoVCAdjust;
            }
            else {
                if (SlotDataAvailable(wearingPeriod, sides)) {
                    if (data.SlotDatas[SelectedSlotIndex].EnvironmentVCAdjust != null) {
                        LoggingSlotData slotData = data.SlotDatas[SelectedSlotIndex];
                        // The bars are VC adjustments per environment, and each label carries that
                        // environment's usage percentage from the same slot.
                        ShowChartData(slotData.EnvironmentVCAdjust, SplitLabel, slotData.EnvironmentUsage.Points);
                        // The title token is formatted with the program label and the VC changes
                        // per day. Slot index 0 selects LBL_P1, and 2.34 changes per day shows
                        // with one decimal as 2.3.
                        chart.TitleText = new Token(chart.TitleText, Tokens.FromId("LBL_P" + (SelectedSlotIndex + 1)), slotData.VCChangesPerDay.ToString("N1")).Text;

                        // The Y range comes from the period-level data rather than this side's,
                        // replacing the YLower and YUpper that ShowChartData set.
                        ILoggingPeriodData nextData = Session.Fitting.Logging[wearingPeriod].Data;
                        chart.YRangeMinimum = nextData.VCAdjustMin;
                        chart.YRangeMaximum = nextData.VCAdjustMax;

                        // The handler replaces the one set by an earlier redraw (UpdateData clears it).
                        _toolTipHandler = delegate(object sender, Evvonex.Common.EventArgsWithResult<string, int> e) {
                            // EventArgs is Index
                            int i = 0;
                            // The slot is looked up when the tooltip is requested, using
                            // SelectedSlotIndex at that moment. Points are counted in enumeration
                            // order until the count equals e.Data, and an index past the end
                            // leaves e.Result unchanged.
                            LoggingSlotData toolTipSlotData = data.SlotDatas[SelectedSlotIndex];
                            foreach (KeyValuePair<Token, double> point in toolTipSlotData.EnvironmentVCAdjust.Points) {
                                if (i == e.Data) {
                                    // The result reads as the VC label, a colon, the value and the
                                    // dB unit. Below it, on a new line, comes the environment name
                                    // with its usage percentage in parentheses.
                                    e.Result = string.Format("{0}{1} {2} {3}\n{4} ({5}{6})", Tokens.TT_DL_VC.Text, Tokens.SEPARATOR_COLON.Text
                                        , point.Value, Tokens.LBL_UNIT_DB.Text
                                        , point.Key.Text, toolTipSlotData.EnvironmentUsage.Points[point.Key], Tokens.LBL_UNIT_PERCENT.Text);
                                }
                                i++;
                            }
                        };
                    }
                }
            }
        }
        private void ShowLoopGainFeedbackData(WearingPeriod wearingPeriod, Sides sides) {
            ILoggingPeriodSidesData data = Session.Fitting.Logging[wearingPeriod][sides].Data;

            if (_selectedSlotIndex >= 0) {
                if (SlotDataAvailable(wearingPeriod, sides)) {
                    if (data.SlotDatas[SelectedSlotIndex].LoopGainFeedbackHistogram != null) {
                        LoggingSlotData.ChartData chartData = data.SlotDatas[SelectedSlotIndex].LoopGainFeedbackHistogram;
                        chart.Points.Clear();
                        // This chart is a line chart, so it is filled here instead of through the
                        // bar-chart ShowChartData path.
                        chart.Type = ChartType.LineChart;
                        foreach (KeyValuePair<Token, double> point in chartData.Points) {
                            chart.Points.Add(point.Key.Text, point.Value);
                        }
                        chart.TitleText = chartData.TitleText.Text;
                        chart.YAxisFormatString = chartData.YAxisFormat.Text;
                        chart.ToolTipFormatString = chartData.ToolTipFormat.Text;
                        chart.YRangeMinimum = chartData.YLower;
                        chart.YRangeMaximum = chartData.YUpper;
                        chart.Visible = true;
                        lblNoDataAvailable.Visible = false;
                        // Ticks fall every 5 units. Of the five Y labels, the first, middle and
                        // last stay blank, and the low and high risk texts sit second and fourth.
                        chart.YTickmarkInterval = 5;
                        chart.YLabels = new List<string>() { "", Tokens.LBL_DL_FEEDBACK_RISK_LOW.Text, "", Tokens.LBL_DL_FEEDBACK_RISK_HIGH.Text, "" };
                        _toolTipHandler = delegate(object sender, Evvonex.Common.EventArgsWithResult<string, int> e) {
                            // for x, EventArgs is Index
                            int i = 0;
                            LoggingSlotData slotData = data.SlotDatas[SelectedSlotIndex];
                            foreach (KeyValuePair<Token, double> point in slotData.LoopGainFeedbackHistogram.Points) {
                                if (i == e.Data) {
                                    Token tooltip;
                                    // The thresholds are inclusive: 10 gives the low text, 12 or
                                    // 15 the some text, and 15.5 the high text.
                                    if (point.Value <= 10)
                                        tooltip = Tokens.TT_DL_FB_LIKELIHOOD_LOW;
                                    else if (point.Value <= 15)
                                        tooltip = Tokens.TT_DL_FB_LIKELIHOOD_SOME;
                                    else
                                        tooltip = Tokens.TT_DL_FB_LIKELIHOOD_HIGH;
                                    e.Result = new Token("{0}{1} {2}", point.Key.Text, Tokens.SEPARATOR_COLON, tooltip).Text;
                                }
                                i++;
                            }
                        };
                    }
                }
            }
        }

        private void ShowInputDependentVCData(WearingPeriod wearingPeriod, Sides sides) {
            ILoggingPeriodSidesData data = Session.Fitting.Logging[wearingPeriod][sides].Data;
            // The same gating applies as for the VC adjust chart: when the graph is flagged not
            // visible, the label shows the data's reason token.
            if (!data.DisplayVCAdjustGraphVisible) {
                lblNoDataAvailable.Token = data.ReasonForNoVCAdjust;
            }
            else {
                if (_selectedSlotIndex >= 0) {
                    if (SlotDataAvailable(wearingPeriod, sides)) {
                        if (data.SlotDatas[SelectedSlotIndex].InputDependentVCHistogram != null) {
                            // The chart is drawn through the bar path, then its Y range is
                            // replaced by the period-level VC limits, the same limits the VC
                            // adjust chart uses.
                            ShowChartData(data.SlotDatas[SelectedSlotIndex].InputDependentVCHistogram);
                            chart.GetToolTipText += null;

                            ILoggingPeriodData nextData = Session.Fitting.Logging[wearingPeriod].Data;
                            chart.YRangeMinimum = nextData.VCAdjustMin;
                            chart.YRangeMaximum = nextData.VCAdjustMax;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Forwards tooltip requests to the current chart's handler; with none set, e is passed
        /// back unchanged.
        /// </summary>
        private void OnGetToolTipText(object sender, Evvonex.Common.EventArgsWithResult<string, int> e) {
            if (_toolTipHandler != null) {
                _toolTipHandler(sender, e);
            }
        }

        /// <summary>
        /// Usage duration is per side and period, so no slot check applies.
        /// </summary>
        private void ShowUsageDurationData(WearingPeriod wearingPeriod, Sides sides) {
            ILoggingPeriodSidesData data = Session.Fitting.Logging[wearingPeriod][sides].Data;
            if (data.UsageDurationHistogram != null) {
                ShowChartData(data.UsageDurationHistogram);
            }
        }

        /// <summary>
        /// Event handler for the ViewTranslation event of the associated view
        /// </summary>
        /// <param name="sender">The object that sends this event</param>
        /// <param name="e">The event arguments</param>
        private void LanguageChanged(object sender, EventArgs e) {
            // A full redraw rebuilds every chart label and title from tokens, because the chart
            // holds them as resolved strings.
            UpdateData();
        }

        /// <summary>
        /// Wraps a label on spaces, two words per line, except that exactly two words go on
        /// separate lines. Speech noise becomes Speech, newline, noise; Speech in noise becomes
        /// Speech in, newline, noise; a b c d becomes a b, newline, c d. Each single space is a
        /// split point, so doubled spaces produce empty words.
        /// </summary>
        private static string SplitLabel(string text) {
            string[] aString = text.Split(" ".ToCharArray());
            string s = "";
            switch (aString.Length) {
                case 1:
                    s = aString[0];
                    break;
                case 2:
                    s = aString[0] + "\n" + aString[1];
                    break;
                default:
                    s = aString[0];
                    for (int i = 1; i < aString.Length; i++) {
                        // Odd positions join the current line with a space; even positions start a
                        // new line.
                        if (i % 2 == 0) {
                            s = s + "\n" + aString[i];
                        }
                        else {
                            s = s + " " + aString[i];
                        }
                    }
                    break;
            }
            return s;
        }

        #endregion Private Methods 
    }
}
