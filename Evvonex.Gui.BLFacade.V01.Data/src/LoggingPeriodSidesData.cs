/*
 * Exposes one wearing period's data-logging results for the requested hearing-aid sides to the
 * GUI. The business-layer logging object is fetched lazily through BlLoggingData and then read by
 * the summary properties, the usage and histogram charts and the per-slot SlotDatas list.
 * SlotDatas holds one entry per slot id and is cached until the slots data raise Changed or the
 * logging start date moves. GetSlots builds the selection bands by pairing each listed slot with
 * its SlotDatas entry. Disposal unhooks the slots event and releases the cached logging object.
 */
using System;
using System.Collections.Generic;
using Evvonex.Bl.Fitting;
using Evvonex.Common;
using Evvonex.Localization;
using Evvonex.Gui.Common;

using Evvonex.Bl.Audiometry;
using Evvonex.Bl.Interop;

using Evvonex.Bl.Fitting.Datalogging;
using System.Collections.Specialized;

namespace Evvonex.Gui.BLFacade.V01.Data
{
    /// <remarks />
    internal class LoggingPeriodSidesData : BaseData, ILoggingPeriodSidesData
    {
        #region private types

        #region DataAvailable

        /// <summary>
        /// Returns true if the data for the specified data logging slot are available.
        /// </summary>
        private delegate bool DataAvailable(int index);

        #endregion

        #endregion

        #region helpers

        /// <summary>
        /// Creates a <seealso cref="SingleGroupBand"/> consisting of the available slots.
        /// </summary>
        /// <param name="dataAvailable">Callback to return true for each slot that should be visible or false for those that shouldn't.</param>
        /// <returns>The selection band comprising the used slots.</returns>
        private ISingleGroupBand GetSlots(DataAvailable dataAvailable)
        {
            // ids, tokens and slotIndexes grow together, so position i in each describes the same
            // band item.
            StringCollection ids = new StringCollection();
            List<Token> tokens = new List<Token>();
            List<int> slotIndexes = new List<int>();
            int slotIndex = 0;
            // Example: for slots A, B and C where only B lacks a program statistic, ids becomes
            // [A, C] and slotIndexes [0, 2].
            foreach (var slotId in BlLoggingData.GetSlotIdList())
            {
                // Slots without a program statistic are left out of the band entirely; slotIndexes
                // maps each band index to its SlotDatas index.
                using (IProgramStatistic progStats = BlLoggingData.GetProgramStatistic(slotId))
                {
                    if (progStats != null)
                    {
                        ids.Add(slotId);
                        slotIndexes.Add(slotIndex);
                        // With a template id the label reads "slot template"; without one it is
                        // just the translated slot name.
                        string content = progStats.GetProgramTemplateId();
                        tokens.Add(content != null
                                       ? new Token("{0} {1}", TranslationHelper.GetToken(slotId), TranslationHelper.GetToken(content))
                                       : TranslationHelper.GetToken(slotId));
                    }
                }
                // Counted for every slot, kept or skipped, so it keeps matching the SlotDatas
                // index of the same slot id.
                slotIndex++;
            }
            SingleGroupBand result = new SingleGroupBand(new Group("Slots", String.Empty, false, ids, tokens, true, false, ""));

            // Only the first enabled item becomes the selected one; if none is enabled,
            // SelectedItemId is not set here.
            bool selected = false;
            // The loop stops at the first band item whose slot lies past the end of SlotDatas, so
            // any extra band items keep their default enabled state and SlotDatas is never indexed
            // past its end.
            for (int index = 0; index < ids.Count && slotIndexes[index] < SlotDatas.Count; index++)
            {
                // An item is enabled only when its slot has program data and the band's own
                // callback accepts it; the callback gets the SlotDatas index, not the band index.
                bool enabled = SlotDatas[slotIndexes[index]].IsAvailable && dataAvailable(slotIndexes[index]);
                result.Group.Items[index].IsEnabled = enabled;
                if (!selected && enabled)
                {
                    selected = true;
                    // In the example above, if A is disabled and C enabled, C's id is selected.
                    result.Group.SelectedItemId = result.Group.Items[index].Id;
                }
            }
            return result;
        }

        #endregion

        #region fields

        /// <summary>
        /// Held so the constructor can subscribe to Changed and disposal can unsubscribe from the
        /// same object.
        /// </summary>
        private readonly SlotsData _slotsData;

        private readonly EWearingPeriod _wearingPeriod;
        private readonly ESides _blSides;
        /// <summary>
        /// Built on the first read of UsageDurationHistogram and kept from then on; the slot change
        /// handler does not clear it.
        /// </summary>
        private LoggingSlotData.ChartData _usageDurationHistogram;
        private IList<LoggingSlotData> _loggingSlotDatas;
        /// <summary>
        /// The logging start date that the cached SlotDatas list was built for; a different date
        /// forces a rebuild.
        /// </summary>
        private DateTime _loggingSlotDatasStart;
        /// <summary>
        /// Fetched on first use through BlLoggingData and released when this object is disposed.
        /// </summary>
        private Evvonex.Bl.Fitting.Datalogging.ILoggingData _blLoggingData;
        #endregion

        /// <summary>
        /// Fails on empty sides and disposes itself when the business layer cannot supply the
        /// requested sides for this period.
        /// </summary>
        internal LoggingPeriodSidesData(SessionNode session, WearingPeriod wearingPeriod, Evvonex.Common.Sides sides)
            : base(session)
        {
            if (sides.IsEmpty)
            {
                throw new ArgumentOutOfRangeException("sides", sides, "LoggingPeriodSidesData(): Must specify Left, Right, or Both!");
            }
            _wearingPeriod = (EWearingPeriod)wearingPeriod;
            // The sides for which the business layer has logging data in this wearing period.
            var blSides = BlDataLogging.GetAvailableSides(_wearingPeriod);
            _slotsData = ((SlotsData)session.Fitting.Slots.Data);
            _slotsData.Changed += SlotsData_Changed;

            // && binds tighter than ||. Examples: Both requested but only Left logged disposes the
            // object; Left requested while Both are logged keeps it.
            if (blSides == 
                ESides.ENone || 
                sides.HasBoth && blSides != ESides.EBoth ||
                sides.HasLeft && blSides == ESides.ERight ||
                sides.HasRight && blSides == ESides.ELeft)
            {
                // The object is disposed but construction still finishes, so _blSides is set below
                // either way.
                Dispose();
            }
            // Both takes precedence, then Left; a request holding only Right maps to ERight.
            _blSides = sides.HasBoth ? ESides.EBoth : sides.HasLeft ? ESides.ELeft : ESides.ERight;
        }

        protected override void DoDisposeManagedResources()
        {
            // Balances the subscription made in the constructor.
            _slotsData.Changed -= SlotsData_Changed;

            BaseData.DisposeSafely(ref _blLoggingData);

            base.DoDisposeManagedResources();
        }

        #region ILoggingPeriodSidesData Members

        /// <remarks />
        public LoggingAvailability Availability
        {
            get
            {
                // Queries by period and sides directly, without going through BlLoggingData, so it
                // does not trigger the lazy fetch or its exception.
                return BlDataLogging.GetLoggingAvailability(_wearingPeriod, _blSides);

            }
        }

        /// <remarks />
        public bool DisplayProgramChangeStatsVisible
        {
            get
            {
                return BlLoggingData.GetDisplayProgramChangeStatsVisible();
            }
        }

        /// <remarks />
        public bool DisplayProgramChangeStatsEnabled
        {
            get
            {
                return BlLoggingData.GetDisplayProgramChangeStatsEnabled(); 
            }
        }

        /// <remarks />
        public bool DisplayVCAdjustStatsVisible
        {
            get
            { 
                return BlLoggingData.GetDisplayVCAdjustStatsVisible(); 
            }
        }

        /// <remarks />
        public bool DisplayVCAdjustStatsEnabled
        { 
            get 
            { 
                return BlLoggingData.GetDisplayVCAdjustStatsEnabled(); 
            }
        }

        /// <remarks />
        public bool DisplayVCAdjustGraphVisible
        { 
            get 
            { 
                return BlLoggingData.GetDisplayVCAdjustsGraphsVisible(); 
            }
        }

        /// <remarks />
        public Token ReasonForNoVCAdjust
        { 
            get 
            { 
                return TranslationHelper.GetToken(BlLoggingData.GetReasonForNoVCAdjust()); 
            }
        }

        /// <remarks />
        public Token TotalWearingHours
        { 
            get 
            { 
                // The value from GetTotalWearingTime is divided by 3600 and shown with no
                // decimals, so 7200 shows as "2".
                return new Token("{0}", (BlLoggingData.GetTotalWearingTime() / 3600.0f).ToString("N0")); 
            }
        }

        /// <remarks />
        public Token WearingHoursPerDay
        { 
            get 
            { 
                // Same division by 3600 with one decimal, so 9000 shows as "2.5".
                return new Token("{0}", (BlLoggingData.GetAvgWearingTimePerDay() / 3600.0f).ToString("N1")); 
            }
        }

        /// <remarks />
        public Token RebootsPerDay
        { 
            get 
            { 
                // Cast to float so the N1 format yields one decimal.
                return new Token("{0}", ((float)BlLoggingData.GetRebootsPerDay()).ToString("N1")); 
            }
        }

        /// <remarks />
        public Token ProgramChangesPerDay
        { 
            get 
            {
                // When program-change statistics are disabled, an em dash token is shown instead
                // of a number.
                return DisplayProgramChangeStatsEnabled 
                    ? new Token("{0}", ((float)BlLoggingData.GetProgramChangesPerDay()).ToString("N1"))
                    : Tokens.SEPARATOR_MDASH; 
            }
        }

        /// <remarks />
        public Token VCChangesPerDay
        { 
            get
            {
                // When VC adjustment statistics are disabled, an em dash token is shown instead of
                // a number.
                return DisplayVCAdjustStatsEnabled
                    ? new Token("{0}", ((float)BlLoggingData.GetVCChangesPerDay()).ToString("N1"))
                    : Tokens.SEPARATOR_MDASH; 
            }
        }

        /// <remarks />
        public LoggingSlotData.ChartData SlotUsage
        {
            get
            {
                // Built anew on each read and not cached, unlike the histogram and SlotDatas.
                LoggingSlotData.ChartData result = new LoggingSlotData.ChartData();

                string text = "LoggingPeriodSidesData.SlotUsage  <= ( ";

                foreach (var slotId in BlLoggingData.GetSlotIdList())
                {
                    // Slots without a program statistic get no point in the chart.
                    if (BlLoggingData.HasProgramStatistic(slotId))
                    {
                        using (var blProgStats = BlLoggingData.GetProgramStatistic(slotId))
                        {
                            int value = blProgStats.GetProgramUsagePercent();
                            // Points are keyed by the translated slot name, so the chart's x-axis
                            // shows slot labels.
                            result.Points[TranslationHelper.GetToken(slotId)] = value;
                            text += string.Format("{0}: {1}, ", slotId, value);
                        }
                    }
                }

                // The trace lists every slot id with its percentage.
                Log.DebugDump(text + ")");

                return result;
            }
        }

        /// <remarks />
        public bool HasUsageDurationHistogram
        { 
            get 
            {
                return BlLoggingData.HasUsageDurationHistogram(); 
            }
        }

        /// <remarks />
        public LoggingSlotData.ChartData UsageDurationHistogram
        {
            get
            {
                // A missing histogram returns null without caching, so HasUsageDurationHistogram
                // is asked again on each read.
                if (_usageDurationHistogram == null)
                {
                    if (!HasUsageDurationHistogram)
                    {
                        Log.DebugDump("LoggingPeriodSidesData.UsageDurationHistogram  <= (null)");
                        return null;
                    }

                    _usageDurationHistogram = new LoggingSlotData.ChartData();

                    using (var tempHg = BlLoggingData.GetUsageDurationHistogram())
                    {
                        double maxPercent = 0.0;
                        string text = "LoggingPeriodSidesData.UsageDurationHistogram  <= ( ";
                        // rgCount is read once before the loop; each range is disposed after its
                        // point is added.
                        for (int rgCount = tempHg.GetRangeCount(), rgIndex = 0; rgIndex < rgCount; rgIndex++)
                        {
                            using (Evvonex.Bl.Fitting.Datalogging.IHistogramRange hgr = tempHg.GetRange(rgIndex))
                            {
                                // The last range gets an open-ended label ">lower hours"; all
                                // earlier ones read "lower–upper hours".
                                Token xTokenFormat = rgIndex < rgCount - 1
                                    ? new Token("{0}{1}{2} {3}", hgr.GetLowerRange(), Tokens.SEPARATOR_NDASH, hgr.GetUpperRange(),
                                                Tokens.LBL_UNIT_HOURS)
                                    : new Token(">{0} {1}", hgr.GetLowerRange(), Tokens.LBL_UNIT_HOURS);
                                double dataValue = hgr.GetValue();
                                _usageDurationHistogram.Points[xTokenFormat] = dataValue;
                                // Tracks the tallest bar for the y-axis scale.
                                maxPercent = Math.Max(maxPercent, dataValue);
                                text += string.Format("{0}: {1}, ", xTokenFormat.Text, dataValue);
                            }
                        }
                        Log.DebugDump(text + ")");
                        _usageDurationHistogram.TitleText = Tokens.LBL_USAGE_DURATION;
                        // The y-axis tops out at the largest value, so the tallest bar fills the
                        // chart; with no ranges, or only zero values, it stays 0.
                        _usageDurationHistogram.YUpper = maxPercent;
                        _usageDurationHistogram.YLower = 0.0;
                        _usageDurationHistogram.YAxisFormat = new Token("<DATA_VALUE:0>{0}", Tokens.LBL_UNIT_PERCENT);
                        // Doubled braces keep {0} and {3} as literal placeholders in the tooltip,
                        // for the chart to fill in later.
                        _usageDurationHistogram.ToolTipFormat = new Token("{{0}}{0} {{3}}{1}", Tokens.SEPARATOR_COLON, Tokens.LBL_UNIT_PERCENT);
                    }
                }

                return _usageDurationHistogram;
            }
        }

        /// <remarks />
        public IList<LoggingSlotData> SlotDatas
        {
            get
            {
                // The list is built when first read (again once the slots change or a new period
                // began) and holds one entry per slot id, in slot list order, including slots without
                // data (IsAvailable false), so its indexes line up with the slot id list.
                if (_loggingSlotDatas == null || _loggingSlotDatasStart != BlLoggingData.GetStartDate())
                {
                    // The new list is assigned before it is filled, and the start date recorded,
                    // so the cache test above sees the new state.
                    _loggingSlotDatas = new List<LoggingSlotData>();
                    _loggingSlotDatasStart = BlLoggingData.GetStartDate();

                    foreach (var slotId in BlLoggingData.GetSlotIdList())
                    {
                        // Every slot gets an entry, even one with no data, so SlotDatas indexes
                        // match slot list positions.
                        LoggingSlotData loggingSlotData = new LoggingSlotData { SlotName = TranslationHelper.GetToken(slotId) };

                        // IsAvailable becomes true only when a slot has both a program statistic
                        // and program data; otherwise only SlotName is set.
                        if (BlLoggingData.HasProgramStatistic(slotId))
                        {
                            using (var blProgStats = BlLoggingData.GetProgramStatistic(slotId))
                            {
                                if (blProgStats.HasProgramData())
                                {
                                    loggingSlotData.SlotContentName = TranslationHelper.GetToken(blProgStats.GetProgramTemplateId());

                                    using (var blProgData = blProgStats.GetProgramData())
                                    {
                                        loggingSlotData.IsAvailable = true;

                                        var envids = blProgData.GetEnvironmentIdList();
                                        // The two environment charts are assigned only when at
                                        // least one environment is listed; the band callbacks for
                                        // environment graphs test these properties against null.
                                        if (envids.Count > 0)
                                        {
                                            loggingSlotData.EnvironmentUsage = new LoggingSlotData.ChartData();
                                            loggingSlotData.EnvironmentVCAdjust = new LoggingSlotData.ChartData();

                                            foreach (string envId in envids)
                                            {
                                                var xLabel = TranslationHelper.GetToken(envId);
                                                using (var blEnvData = blProgData.GetEnvironmentData(envId))
                                                {
                                                    // Usage and VC offset for an environment share the
                                                    // same x label, so both charts line up environment
                                                    // by environment.
                                                    loggingSlotData.EnvironmentUsage.Points[xLabel] = blEnvData.GetUsagePercent();
                                                    loggingSlotData.EnvironmentVCAdjust.Points[xLabel] = blEnvData.GetVCOffset();
                                                }
                                            }

                                            loggingSlotData.EnvironmentUsage.TitleText = Tokens.LBL_DL_ENVIRONMENTS;
                                            loggingSlotData.EnvironmentUsage.YAxisFormat = new Token("<DATA_VALUE:0>{0}", Tokens.LBL_UNIT_PERCENT.Text);
                                            loggingSlotData.EnvironmentUsage.ToolTipFormat = new Token("{{0}}{0} {{3}}{1}",
                                                                                                       Tokens.SEPARATOR_COLON, Tokens.LBL_UNIT_PERCENT);
                                            // Usage is drawn on a fixed 0 to 100 scale.
                                            loggingSlotData.EnvironmentUsage.YUpper = 100.0;
                                            loggingSlotData.EnvironmentUsage.YLower = 0.0;

                                            // The title puts the average VC offset on the first
                                            // line and a VC-changes-per-day line below; the
                                            // doubled braces leave {0} and {1} for later filling.
                                            loggingSlotData.EnvironmentVCAdjust.TitleText = new
                                                Token("{0}\n{1} {{0}}{2} {{1}} {3}", Tokens.LBL_DL_AVERAGE_VC_OFFSET,
                                                                                     Tokens.LBL_DL_VC_CHANGES, Token.ColonToken, Tokens.LBL_DL_PER_DAY);
                                            loggingSlotData.EnvironmentVCAdjust.YAxisFormat = new Token("<DATA_VALUE:0> {0}", Tokens.LBL_UNIT_DB);
                                        }

                                        loggingSlotData.VCChangesPerDay = blProgData.GetVCChangesPerDay();

                                        ERisk blRisk = blProgData.GetFeedbackRisk();
                                        // Each known risk level maps to a label token; ENone
                                        // leaves no label, and any other value throws and stops
                                        // the list build.
                                        switch (blRisk)
                                        {
                                            case ERisk.ELow:
                                                loggingSlotData.FeedbackLikelyhood = Tokens.LBL_DL_FEEDBACK_RISK_LOW;
                                                break;
                                            case ERisk.EMedium:
                                                loggingSlotData.FeedbackLikelyhood = Tokens.LBL_DL_FEEDBACK_RISK_MEDIUM;
                                                break;
                                            case ERisk.EHigh:
                                                loggingSlotData.FeedbackLikelyhood = Tokens.LBL_DL_FEEDBACK_RISK_HIGH;
                                                break;
                                            case ERisk.ENone:
                                                loggingSlotData.FeedbackLikelyhood = null;
                                                break;
                                            default:
                                                throw new ApplicationException(
                                                    string.Format(
                                                        "LoggingPeriodSidesData.SlotDatas: Unexpected value from BL.IProgramData.GetFeedbackRisk(): {0}!",
                                                        blRisk));
                                        }
                                        loggingSlotData.FeedbackLikelyhoodPercent = blProgData.GetFeedbackLikelihood();

                                        loggingSlotData.HasTimeInWindNoise = blProgData.SupportsTimeInWindNoise();
                                        loggingSlotData.TimeInWindNoise = blProgData.GetTimeInWindNoise();

                                        if (blProgData.HasFeedbackHistogram())
                                        {
                                            loggingSlotData.FeedbackHistogram = new LoggingSlotData.ChartData();

                                            using (var blHg = blProgData.GetFeedbackHistogram())
                                            {
                                                // rgCount is read once; each range object is
                                                // disposed right after its point is added.
                                                for (int rgCount = blHg.GetRangeCount(), rgIndex = 0; rgIndex < rgCount; rgIndex++)
                                                {
                                                    using (var blHgr = blHg.GetRange(rgIndex))
                                                    {
                                                        // Bounds are cast to int and divided by 1000 with
                                                        // integer division, so a lower bound of 2500 shows
                                                        // as 2.
                                                        var xLabel = new Token("{0}{1}{2} {3}", ((int)blHgr.GetLowerRange()) / 1000,
                                                                               Tokens.SEPARATOR_NDASH, ((int)blHgr.GetUpperRange()) / 1000,
                                                                               Tokens.LBL_UNIT_KHZ);
                                                        // The value is cast to int, dropping any fraction,
                                                        // before it is plotted on the 0 to 100 scale set
                                                        // below.
                                                        loggingSlotData.FeedbackHistogram.Points[xLabel] = (int)blHgr.GetValue();
                                                    }
                                                }
                                                loggingSlotData.FeedbackHistogram.TitleText = Tokens.LBL_DL_FEEDBACK_RISK_OVER_FREQUENCY;
                                                loggingSlotData.FeedbackHistogram.YUpper = 100.0;
                                                loggingSlotData.FeedbackHistogram.YLower = 0.0;
                                                loggingSlotData.FeedbackHistogram.YAxisFormat = new Token("<DATA_VALUE:0>{0}", Tokens.LBL_UNIT_PERCENT);
                                                loggingSlotData.FeedbackHistogram.ToolTipFormat = new Token("{{3}}{0}", Tokens.LBL_UNIT_PERCENT);
                                            }
                                        }

                                        if (blProgData.HasLoopGainFeedbackHistogram())
                                        {
                                            loggingSlotData.LoopGainFeedbackHistogram = new LoggingSlotData.ChartData();

                                            using (var blHg = blProgData.GetLoopGainFeedbackHistogram())
                                            {
                                                for (int rgCount = blHg.GetRangeCount(), rgIndex = 0; rgIndex < rgCount; rgIndex++)
                                                {
                                                    using (var blHgr = blHg.GetRange(rgIndex))
                                                    {
                                                        var xLabel = new Token("{0}{1}{2} {3}", ((int)blHgr.GetLowerRange()) / 1000,
                                                                               Tokens.SEPARATOR_NDASH, ((int)blHgr.GetUpperRange()) / 1000,
                                                                               Tokens.LBL_UNIT_KHZ);
                                                        // Each value is shifted up by 10 before it is
                                                        // plotted, so a value of -3 is drawn at 7 on the 0
                                                        // to 20 axis set below.
                                                        loggingSlotData.LoopGainFeedbackHistogram.Points[xLabel] = (int)blHgr.GetValue() + 10;
                                                    }
                                                }
                                                loggingSlotData.LoopGainFeedbackHistogram.TitleText = Tokens.LBL_DL_LOOP_GAIN_FEEDBACK;
                                                loggingSlotData.LoopGainFeedbackHistogram.YUpper = 20.0;
                                                loggingSlotData.LoopGainFeedbackHistogram.YLower = 0.0;
                                                // The y-axis format has no unit, so only the number
                                                // is shown.
                                                loggingSlotData.LoopGainFeedbackHistogram.YAxisFormat = new Token("<DATA_VALUE:0>", new object[1]);
                                                loggingSlotData.LoopGainFeedbackHistogram.ToolTipFormat = new Token("{{0}}{0} {{3}}", Tokens.SEPARATOR_COLON);
                                            }
                                        }

                                        if (blProgData.HasInputDependentVCHistogram())
                                        {
                                            loggingSlotData.InputDependentVCHistogram = new LoggingSlotData.ChartData();

                                            using (var blHg = blProgData.GetInputDependentVCHistogram())
                                            {
                                                // The first three ranges get the Low, Medium and
                                                // High labels in this order.
                                                var displayNames = new List<Token>
                                                        {
                                                            Tokens.LBL_DL_LOW,
                                                            Tokens.LBL_DL_MEDIUM,
                                                            Tokens.LBL_DL_HIGH
                                                        };
                                                for (int rgCount = blHg.GetRangeCount(), rgIndex = 0; rgIndex < rgCount; rgIndex++)
                                                {
                                                    using (var blHgr = blHg.GetRange(rgIndex))
                                                    {
                                                        // Ranges past the third fall back to a numeric
                                                        // "lower–upper dB SPL" label; at rgIndex 3, for
                                                        // example, the label comes from that range's bounds.
                                                        Token xLabel = rgIndex < displayNames.Count ? displayNames[rgIndex] : new Token("{0}{1}{2} {3}",
                                                                                                blHgr.GetLowerRange(), Tokens.SEPARATOR_NDASH,
                                                                                                blHgr.GetUpperRange(), Tokens.LBL_UNIT_DB_SPL);

                                                        loggingSlotData.InputDependentVCHistogram.Points[xLabel] = blHgr.GetValue();
                                                    }
                                                }
                                                loggingSlotData.InputDependentVCHistogram.TitleText = Tokens.LBL_DL_INPUT_DEPENDENT_VC_HISTOGRAM;
                                                loggingSlotData.InputDependentVCHistogram.YUpper = 10.0;
                                                // The y-axis is fixed at -10 to 10 so that negative
                                                // and positive values fit on the same chart.
                                                loggingSlotData.InputDependentVCHistogram.YLower = -10.0;
                                                loggingSlotData.InputDependentVCHistogram.YAxisFormat = new Token("<DATA_VALUE:0> {0}", Tokens.LBL_UNIT_DB);
                                                loggingSlotData.InputDependentVCHistogram.ToolTipFormat = new Token("{{0}}{0} {{3}} {1}", Tokens.SEPARATOR_COLON,
                                                                                                                    Tokens.LBL_UNIT_DB);
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        // Added whether or not data were found, which keeps one entry per slot id.
                        _loggingSlotDatas.Add(loggingSlotData);
                    }
                }

                return _loggingSlotDatas;
            }
        }

        #endregion

        #region helpers

        /// <summary>
        /// Returns the selection band for the environments.
        /// </summary>
        internal ISingleGroupBand EnvironmentSlotsBand
        {
            // Enables slots whose environment usage chart was built.
            get { return GetSlots(index => SlotDatas[index].EnvironmentUsage != null); }
        }

        /// <summary>
        /// Returns the selection band for the environment VC adjustment graphs.
        /// </summary>
        internal ISingleGroupBand VCAdjustSlotsBand
        {
            // Enables slots whose environment VC offset chart was built.
            get { return GetSlots(index => SlotDatas[index].EnvironmentVCAdjust != null); }
        }

        /// <summary>
        /// Returns the selection band for the input dependent VC adjustment graphs.
        /// </summary>
        internal ISingleGroupBand VCAdjustByInputSlotsBand
        {
            // Enables slots that have an input-dependent VC histogram.
            get { return GetSlots(index => SlotDatas[index].InputDependentVCHistogram != null); }
        }

        /// <summary>
        /// Returns the selection band for the feedback behavior.
        /// </summary>
        internal ISingleGroupBand FeedbackSlotsBand
        {
            // The callback accepts every slot, so only SlotDatas' IsAvailable decides which items
            // are enabled.
            get { return GetSlots(index => true); }
        }

        /// <summary>
        /// Returns the selection band for the input dependent VC histograms.
        /// </summary>
        internal ISingleGroupBand InputDependentVCSlotsBand
        {
            // Enables slots that have an input-dependent VC histogram, the same test as
            // VCAdjustByInputSlotsBand.
            get { return GetSlots(index => SlotDatas[index].InputDependentVCHistogram != null); }
        }

        /// <summary>
        /// Every BL-backed member except Availability reads through this getter, so all of them
        /// throw once the business layer has no logging data for this period and side.
        /// </summary>
        private Evvonex.Bl.Fitting.Datalogging.ILoggingData BlLoggingData
        {
            // The debugger steps over this getter, so stepping into a member lands on its own
            // code.
            [System.Diagnostics.DebuggerStepThrough]
            get
            {
                if (_blLoggingData == null)
                {
                    // Fetched once; the result is cached until disposal releases it.
                    _blLoggingData = BlDataLogging.GetLoggingData(_wearingPeriod, _blSides);
                    if (_blLoggingData == null)
                    {
                        throw new InvalidOperationException(string.Format("LoggingPeriodSidesData: Cannot retrieve BLLoggingData for {0} side! Did you check HasData?", _blSides));
                    }
                }
                return _blLoggingData;
            }
        }

        #endregion

        /// <summary>
        /// Clears only the SlotDatas cache; the next read rebuilds it, and with it the data the
        /// bands read.
        /// </summary>
        private void SlotsData_Changed(object sender, System.EventArgs e)
        {
            // another program played while logging runs has its share of the period: the slot data are read again
            _loggingSlotDatas = null;
        }
    }
}
