/*
 * Draws one ear's response graph by reading every curve of the session's response-graph data and
 * handing it to the audio graph, together with frequency-compression regions, display state,
 * subtitle and program name. Activation subscribes to instrument, slot and graph change events.
 * Each of these ends in UpdateGraphData, which drops the request while the fitting's update lock
 * is held and otherwise queues LazyUpdateGraphData for idle time. DoInitialize must run before any
 * update, because it creates the lock observer that UpdateGraphData reads. UpdateSelectionData
 * marks frequency ranges on the level and MPO curves, and the static SetYAxisScaleEqual aligns the
 * Y ranges of the per-ear presenters.
 */
#region

using System.Collections.Generic;
using Evvonex.AudioGraph.Common;
using Evvonex.Common;
using Evvonex.Gui.BLFacade.V01;
using Evvonex.Gui.BLFacade.V01.Data;
using Evvonex.Gui.Common;
using Evvonex.Gui.Presenters.V01;
using Evvonex.Localization;
using Evvonex.Vcl.Common;
using IResponseGraphData = Evvonex.Gui.BLFacade.V01.Data.IResponseGraphData;

#endregion

namespace Evvonex.Gui.Presenters.V01
{
    /// <summary>Display an up to three response curves and input levels, mpo, uncomfortable-level, safe-gain curves and
    ///     performance limit areas
    ///     in this graph.</summary>
    public class ResponseGraphPresenter : BaseResponseGraphPresenter
    {
        #region Public Members

        /// <summary>Gets the session object from base class sets it to the V01 interface.</summary>
        protected ISession Session
        {
            // The cast throws InvalidCastException if the base session does not implement this
            // namespace's ISession.
            get { return (ISession) base.Session; }
        }

        /// <summary>
        ///     Stores the selection bounds.
        /// </summary>
        private SelectionBounds _selectionBounds;

        /// <summary>
        ///     Stores the HTL point curve attributes.
        /// </summary>
        private CurveAttributes _attrCurveHtlPoints;

        /// <summary>
        ///     Observes the update lock of the fitting.
        /// </summary>
        private ILockObserver _updateLockObserver;

        /// <summary>
        ///     Store curve attributes for the diffenrent graph characteristics curves.
        /// </summary>
        private CurveAttributes _attrCurveMpo = new CurveAttributes(CurveType.Mpo, Gui.Common.Tokens.TT_CurveMpo);

        private CurveAttributes _attrCurveCriticalGain = new CurveAttributes(CurveType.CriticalGain,
            Gui.Common.Tokens.TT_CurveFeedbackMarginIndication);

        private CurveAttributes _attrCurveFeedbackMarginIndication = new CurveAttributes(
            CurveType.FeedbackMarginIndication, Gui.Common.Tokens.TT_CurveCriticalGain);

        /// <summary>
        /// Carries no tooltip token; LazyUpdateGraphData adds this curve and then sets it
        /// invisible.
        /// </summary>
        private CurveAttributes _attrCurvePerformanceLimit = new CurveAttributes(CurveType.PerformanceLimit);

        /// <summary>
        /// Input-level curves carry the level in dB. These same instances are passed to
        /// CurveSelection in UpdateSelectionData to mark the selected frequency range on them.
        /// </summary>
        private CurveAttributes _attrCurveInputLevel80dB = new CurveAttributes(CurveType.InputLevel, 80,
            Gui.Common.Tokens.TT_CurveInputLevel80dB);

        private CurveAttributes _attrCurveInputLevel65dB = new CurveAttributes(CurveType.InputLevel, 65,
            Gui.Common.Tokens.TT_CurveInputLevel65dB);

        private CurveAttributes _attrCurveInputLevel50dB = new CurveAttributes(CurveType.InputLevel, 50,
            Gui.Common.Tokens.TT_CurveInputLevel50dB);

        private CurveAttributes _attrCurveTarget80dB = new CurveAttributes(CurveType.Target, 80,
            Gui.Common.Tokens.TT_CurveTarget80dB);

        private CurveAttributes _attrCurveTarget65dB = new CurveAttributes(CurveType.Target, 65,
            Gui.Common.Tokens.TT_CurveTarget65dB);

        private CurveAttributes _attrCurveTarget50dB = new CurveAttributes(CurveType.Target, 50,
            Gui.Common.Tokens.TT_CurveTarget50dB);

        private CurveAttributes _attrCurveUcl = new CurveAttributes(CurveType.UclLine, Tokens.TT_UncomfortableLevel);

        /// <summary>
        /// A minimum of one point lets a single UCL value still be drawn as a down arrow.
        /// </summary>
        private CurveAttributes _attrCurveUclPoints = new CurveAttributes(CurveType.UclPoints, Tokens.TT_UncomfortableLevel,
            AudioSymbol.Arrow_Single_Down) {MinimumNumberOfPoints = 1};

        private CurveAttributes _attrCurveHtl = new CurveAttributes(CurveType.TargetHtl, Tokens.TT_AirConduction);

        private CurveAttributes _attrCurveRemFitMeasuredReug = new CurveAttributes(CurveType.RemfitMeasured,
            Tokens.TT_AUTOFIT_CURVE_REUG_MEASURED);

        /// <summary>
        /// The Reag1 and Reag2 measured-signal curves share levels and tooltip tokens and differ
        /// only in curve type.
        /// </summary>
        private CurveAttributes _attrCurveRemFitReag1Measured50dB = new CurveAttributes(CurveType.RemfitMeasuredSignal,
            50, Tokens.TT_CurveInputLevel50dB);

        private CurveAttributes _attrCurveRemFitReag1Measured65dB = new CurveAttributes(CurveType.RemfitMeasuredSignal,
            65, Tokens.TT_CurveInputLevel65dB);

        private CurveAttributes _attrCurveRemFitReag1Measured80dB = new CurveAttributes(CurveType.RemfitMeasuredSignal,
            80, Tokens.TT_CurveInputLevel80dB);

        private CurveAttributes _attrCurveRemFitReag2Measured50dB = new CurveAttributes(CurveType.RemfitMeasuredSignal2,
            50, Tokens.TT_CurveInputLevel50dB);

        private CurveAttributes _attrCurveRemFitReag2Measured65dB = new CurveAttributes(CurveType.RemfitMeasuredSignal2,
            65, Tokens.TT_CurveInputLevel65dB);

        private CurveAttributes _attrCurveRemFitReag2Measured80dB = new CurveAttributes(CurveType.RemfitMeasuredSignal2,
            80, Tokens.TT_CurveInputLevel80dB);

        private CurveAttributes _attrCurveRemFitPredictedReug = new CurveAttributes(CurveType.RemfitPredicted,
            Tokens.TT_AUTOFIT_CURVE_REUG_PREDICTED);

        private CurveAttributes _attrCurveMpoSnapshot = new CurveAttributes(CurveType.MpoSnapshot, Tokens.TT_CurveMpo);

        private CurveAttributes _attrCurveSafeGainLimitSnapshot = new CurveAttributes(CurveType.SafeGainLimitSnapshot,
            Tokens.TT_CurveFeedbackMarginIndication);

        private CurveAttributes _attrCurveResponse50Snapshot = new CurveAttributes(CurveType.ResponseSnapshot,
            50, Tokens.TT_CurveInputLevel50dB);

        private CurveAttributes _attrCurveResponse65Snapshot = new CurveAttributes(CurveType.ResponseSnapshot,
            65, Tokens.TT_CurveInputLevel65dB);

        private CurveAttributes _attrCurveResponse80Snapshot = new CurveAttributes(CurveType.ResponseSnapshot,
            80, Tokens.TT_CurveInputLevel80dB);

        /// <summary>Called after this presenter was initialized.</summary>
        protected override void DoInitialize()
        {
            // Base initialization runs first, so AudioGraph and Side are available to the steps
            // below.
            base.DoInitialize();

            // Set the attenuated signal name
            AudioGraph.InputSignalTypeToken = Gui.Common.Tokens.GPH_PURETONE;
            // UpdateGraphData is handed to the observer as its callback. UpdateGraphData reads
            // IsLocked on this field, so an update requested before DoInitialize would throw
            // NullReferenceException.
            _updateLockObserver = Session.Fitting.GetUpdateLockModalObserver(null, UpdateGraphData);
            // Built here and not at its declaration because the symbol depends on Side: Cross for
            // the left ear and X for any other side.
            _attrCurveHtlPoints = new CurveAttributes(CurveType.HtlPoints, Gui.Common.Tokens.TT_AirConduction,
                Side == Side.Left ? AudioSymbol.Cross : AudioSymbol.X) {MinimumNumberOfPoints = 1};
        }

        /// <summary>Called, when the view is activated.</summary>
        protected override void OnActivate()
        {
            base.OnActivate();

            // Update the graph's data on display port data changes.
            if (Session.AvailableSides.Contains((Sides) Side))
                Session[Side].Instrument.NodeChanged += Instrument_NodeChanged;

            if (Session.SessionState == BLFacade.SessionState.Fitting)
            {
                Session.Fitting.Slots.NodeChanged += Slots_NodeChanged;
                // The direct call with a null sender sets the program name and requests a redraw
                // at once, instead of waiting for the first slot change.
                Slots_NodeChanged(null, System.EventArgs.Empty);
            }

            // Update the graph's data on node changed and response type.
            if (ResponseGraph != null)
            {
                ResponseGraph.NodeChanged += Graph_NodeChanged;
                // Applies the current response type immediately; LazyUpdateGraphData applies it
                // again on every redraw.
                UpdateOnResponseType(ResponseGraph.Data.ResponseType);
            }

            // Requests a redraw even if no event has fired yet. It is deferred to idle time and
            // skipped while the update lock is held.
            UpdateGraphData();
        }

        /// <summary>Called, when the presenter is deactivated.</summary>
        protected override void OnDeactivate()
        {
            // Each removal repeats the condition used in OnActivate for the matching subscription.
            if (Session.AvailableSides.Contains((Sides) Side))
                Session[Side].Instrument.NodeChanged -= Instrument_NodeChanged;

            if (Session.SessionState == BLFacade.SessionState.Fitting)
                Session.Fitting.Slots.NodeChanged -= Slots_NodeChanged;

            if (ResponseGraph != null)
                ResponseGraph.NodeChanged -= Graph_NodeChanged;

            base.OnDeactivate();
        }

        /// <summary>Called when the Script unloads</summary>
        protected override void DoDisposeManagedResources()
        {
            // The observer is released before base disposal, so it is gone before the base class
            // releases its own resources.
            DisposeSafely(ref _updateLockObserver);
            base.DoDisposeManagedResources();
        }

        /// <summary>
        ///     Sets each specified graph params to the highest maximum and lowest minimum that it can be in the context of
        ///     the available ears. That is, if the left ear has a minimum of -10 and the right ear
        ///     has a minimum of 30, both will be set to -10. If left ear has a maximum of 100, and right ear has a maximum of
        ///     120, both will be set to 120.
        /// </summary>
        /// <typeparam name="T">The underlying type for the graphs,  typically types that implement IBaseGraphPresenter.</typeparam>
        /// <param name="availableSides">The container listing the availble sides using this concept.</param>
        /// <param name="graphs">
        ///     Each graph object to process. Keys will be ears and values
        ///     graphs.
        /// </param>
        public static void SetYAxisScaleEqual<T>(Sides availableSides, Dictionary<Side, T> graphs) where T : ResponseGraphPresenter
        {
            // Example: the left ear reports -10..100 and the right 30..120, so both get -10..120.
            // With one side, yMin and yMax still hold that side's values after the first loop, so
            // it keeps its own range. With no sides, nothing is assigned.
            double yMin = 0;
            double yMax = 0;
            var minimumBySide = new Dictionary<Side, double> {{Side.Left, 0}, {Side.Right, 0}};
            var maximumBySide = new Dictionary<Side, double> {{Side.Left, 0}, {Side.Right, 0}};
            foreach (var side in availableSides)
            {
                // graphs must hold an entry for every side in availableSides; a missing key makes
                // the dictionary indexer throw KeyNotFoundException.
                var g = graphs[side];
                g.GetScale(out yMin, out yMax);
                minimumBySide[side] = yMin;
                maximumBySide[side] = yMax;
            }

            // The ranges are combined only when both ears are present; the 0 defaults of an absent
            // side never enter Min or Max.
            if (availableSides.HasBoth)
            {
                yMin = System.Math.Min(minimumBySide[Side.Left], minimumBySide[Side.Right]);
                yMax = System.Math.Max(maximumBySide[Side.Left], maximumBySide[Side.Right]);
            }

            foreach (var side in availableSides)
            {
                var g = graphs[side];
                g.AudioGraph.MinY = yMin;
                g.AudioGraph.MaxY = yMax;
            }
        }

        /// <summary>
        ///     Updates the graphs y axis to the max and min of the ResponseGraph BaseDataAdapter
        /// </summary>
        private void GetScale(out double Ymin, out double Ymax)
        {
            // ResponseGraph and its Data must be non-null here, since neither is checked.
            Ymin = ResponseGraph.Data.YRangeMin;
            Ymax = ResponseGraph.Data.YRangeMax;

            // Side + "" turns the side into a string for the log line.
            Log.Debug("YRange {0}=({1}-{2})", Side + "", Ymin, Ymax);
        }

        /// <summary>
        ///     Updates the appearance of the curve according to the given response type
        /// </summary>
        /// <param name="responseType">the type feature to display</param>
        public override void UpdateOnResponseType(ResponseType responseType)
        {
            base.UpdateOnResponseType(responseType);
        }

        /// <summary>Refreshes this presenter's controls.</summary>
        protected override void DoRefresh()
        {
            // A refresh draws at once, without the side check, the lock check and the idle
            // deferral that UpdateGraphData applies.
            LazyUpdateGraphData();
        }

        /// <summary>Updates the graph's data in an non-locked context.</summary>
        protected virtual void UpdateGraphData()
        {
            // Sides that are not available in the session are never drawn.
            if (!Session.AvailableSides.Contains((Sides) Side))
                return;
            // While the fitting's update lock is held, the request is dropped instead of queued.
            if (_updateLockObserver.IsLocked)
                return;
            // Several requests before idle time each queue a call; every call re-reads all the
            // data, so the last one shows the current state.
            Context.RunWhenIdle(LazyUpdateGraphData);
        }

        /// <summary>
        ///     Lazy update graph data called from the Context.RunWhenIdle method.
        /// </summary>
        private void LazyUpdateGraphData()
        {
            // A disposed audio graph is left untouched, so nothing is drawn into a disposed
            // control.
            if (AudioGraph != null && AudioGraph.IsDisposed)
                return;

            if (ResponseGraph != null && AudioGraph != null)
            {
                // The doubled braces are format escapes. For the left side the scope name becomes
                // ResponseGraphPresenter{Left}.UpdateGraphData().
                using (Performance.GetScope(string.Format("ResponseGraphPresenter{{{0}}}.UpdateGraphData()", Side)))
                {
                    var data = ResponseGraph.Data;

                    if (data != null)
                    {
                        // The response type is re-applied on each redraw, so curve appearance
                        // follows the current data.
                        UpdateOnResponseType(ResponseGraph.Data.ResponseType);

                        // Title
                        AudioGraph.SubTitleToken = data.NonTelephoneEarInformation ?? data.ResponseCurveInputSourceInformation;


                        // The display state is settled before the curves are added.
                        HandleNonTelephoneEarAppearance(data);

                        // Fetch data.
                        var mpo = data.GetMpoCurve();
                        var perfLimit = data.GetPerformanceLimitCurve();
                        var crit = data.GetCriticalGainCurve();
                        var feedbMargin = data.GetMaximumCriticalGainCurve();
                        var response50 = data.GetResponseCurve(50);
                        var response65 = data.GetResponseCurve(65);
                        var response80 = data.GetResponseCurve(80);
                        var target50 = data.GetTargetCurve(50);
                        var target65 = data.GetTargetCurve(65);
                        var target80 = data.GetTargetCurve(80);
                        var ucl = data.GetUclCurve();
                        var uclPoints = data.GetUclPoints();
                        var htlCurveData = data.GetHtlCurve();
                        var htlPointsCurveData = data.GetHtlPoints();
                        var displayGainRemFit = data.GetCurve(BLCurveType.RemFitMeasuredReag1);
                        var displayGainRemFitMeasured50 = data.GetCurve(BLCurveType.RemFitMeasuredReag1Signal, 50);
                        var displayGainRemFitMeasured65 = data.GetCurve(BLCurveType.RemFitMeasuredReag1Signal, 65);
                        var displayGainRemFitMeasured80 = data.GetCurve(BLCurveType.RemFitMeasuredReag1Signal, 80);
                        var displayGainRemFitReag2Measured50 = data.GetCurve(BLCurveType.RemFitMeasuredReag2Signal, 50);
                        var displayGainRemFitReag2Measured65 = data.GetCurve(BLCurveType.RemFitMeasuredReag2Signal, 65);
                        var displayGainRemFitReag2Measured80 = data.GetCurve(BLCurveType.RemFitMeasuredReag2Signal, 80);
                        var displayGainRemFitPredicted = data.GetCurve(BLCurveType.RemFitPredicted);
                        // Cleared on each redraw and set again below only when the slot's
                        // compression destination and intensity both have values, so a tooltip
                        // from an earlier slot does not stay.
                        AudioGraph.FrequencyRegion2ToolTipToken = null;
                        var frComSrcData = data.GetCurve(BLCurveType.FrequencyCompressionSource);
                        var frComTargOneData = data.GetCurve(BLCurveType.FrequencyCompressionTarget1);
                        var frComTargTwoData = data.GetCurve(BLCurveType.FrequencyCompressionTarget2);
                        var frComTargThreeData = data.GetCurve(BLCurveType.FrequencyCompressionTarget3);
                        var mpoSnapshot = data.GetCurve(BLCurveType.MpoSnapshot);
                        var saflgainSnapshot = data.GetCurve(BLCurveType.SafeGainLimitSnapshot);
                        var resp50Snapshot = data.GetCurve(BLCurveType.ResponseSnapshot, 50);
                        var resp65Snapshot = data.GetCurve(BLCurveType.ResponseSnapshot, 65);
                        var resp80Snapshot = data.GetCurve(BLCurveType.ResponseSnapshot, 80);

                        var compTarget = new double[0];

                        // The source curve's first two X values give the lower and upper frequency
                        // of the compressed region, so at least two are required.
                        if(frComSrcData.XValues != null  && frComSrcData.XValues.Length >= 2)
                        {
                            if (data.SlotId != SlotId.None)
                            {
                                // For a raw Telecoil1 slot, the compression settings come from
                                // this side's audible slot; otherwise from the data's own slot.
                                var slotId = (data.SlotIdRaw == SlotId.Telecoil1)
                                    ? Session.Fitting.Slots.Audible[Side].SlotId : data.SlotId;

                                var fCompressionObj = Session.Fitting.Slots[slotId].FrequencyCompression;
                                var dest = data.GetFrequencyCompressionDestination(fCompressionObj);
                                if(dest.HasValue)
                                {
                                    var gain = data.GetFrequencyCompressionIntensity(fCompressionObj);
                                    if(gain.HasValue)
                                    {
                                        // Builds three lines: the compression heading, then the
                                        // destination label, colon and destination value, then the
                                        // intensity label, colon and intensity value.
                                        AudioGraph.FrequencyRegion2ToolTipToken = new Token("{0}\n{1}{3} {4}\n{2}{3} {5}", Gui.Common.Tokens.NAV_FREQUENCY_COMPRESSION, Gui.Common.Tokens.LBL_FEATURE_FREQUENCY_COMPRESSION, Gui.Common.Tokens.LBL_FEATURE_FREQUENCY_COMPRESSION_GAIN, Gui.Common.Tokens.SEPARATOR_COLON, dest.Value, gain.Value);
                                    }
                                }
                            }

                            AudioGraph.FrequencyCompressionSourceData = new[] { frComSrcData.XValues[0], frComSrcData.XValues[1] };
                        }

                        // Targets are checked in order 1, 2, 3 and each match overwrites
                        // compTarget, so the highest-numbered target with two X values wins. The
                        // third element 0, 1 or 2 records which target it is. Example: targets 1
                        // and 3 are present, which gives {x0, x1, 2}. With none, an empty array is
                        // assigned.
                        if (frComTargOneData.XValues != null && frComTargOneData.XValues.Length >= 2)
                        {
                            compTarget = new[] { frComTargOneData.XValues[0], frComTargOneData.XValues[1],0 };
                        }

                        if (frComTargTwoData.XValues != null && frComTargTwoData.XValues.Length >= 2)
                        {
                            compTarget = new[] { frComTargTwoData.XValues[0], frComTargTwoData.XValues[1],1 };
                        }

                        if (frComTargThreeData.XValues != null && frComTargThreeData.XValues.Length >= 2)
                        {
                            compTarget = new[] { frComTargThreeData.XValues[0], frComTargThreeData.XValues[1], 2 };
                        }

                        AudioGraph.FrequencyCompressionTargetData = compTarget;

                        AudioGraph.AddCurve(_attrCurveMpo, mpo.XValues, mpo.YValues, true);
                        // The performance-limit curve is added but made invisible; AddCurve can
                        // return null, so the result is checked first.
                        var cur = AudioGraph.AddCurve(_attrCurvePerformanceLimit, perfLimit.XValues, perfLimit.YValues, true);
                        if (cur != null)
                            cur.Visible = false;

                        AudioGraph.AddCurve(_attrCurveInputLevel50dB, response50.XValues, response50.YValues, true);
                        AudioGraph.AddCurve(_attrCurveInputLevel65dB, response65.XValues, response65.YValues, true);
                        AudioGraph.AddCurve(_attrCurveInputLevel80dB, response80.XValues, response80.YValues, true);
                        AudioGraph.AddCurve(_attrCurveTarget50dB, target50.XValues, target50.YValues, true, 0);
                        AudioGraph.AddCurve(_attrCurveTarget65dB, target65.XValues, target65.YValues, true, 0);
                        AudioGraph.AddCurve(_attrCurveTarget80dB, target80.XValues, target80.YValues, true, 0);
                        AudioGraph.AddCurve(_attrCurveUcl, ucl.XValues, ucl.YValues, true, 0);
                        AudioGraph.AddCurve(_attrCurveUclPoints, uclPoints.XValues, uclPoints.YValues, true, 0);
                        AudioGraph.AddCurve(_attrCurveHtl, htlCurveData.XValues, htlCurveData.YValues, true, 0);
                        AudioGraph.AddCurve(_attrCurveHtlPoints, htlPointsCurveData.XValues, htlPointsCurveData.YValues, true, 0);
                        AudioGraph.AddCurve(_attrCurveRemFitMeasuredReug, displayGainRemFit.XValues, displayGainRemFit.YValues, true, 0);
                        AudioGraph.AddCurve(_attrCurveRemFitReag1Measured50dB, displayGainRemFitMeasured50.XValues, displayGainRemFitMeasured50.YValues, true, 0);
                        AudioGraph.AddCurve(_attrCurveRemFitReag1Measured65dB, displayGainRemFitMeasured65.XValues, displayGainRemFitMeasured65.YValues, true, 0);
                        AudioGraph.AddCurve(_attrCurveRemFitReag1Measured80dB, displayGainRemFitMeasured80.XValues, displayGainRemFitMeasured80.YValues, true, 0);
                        AudioGraph.AddCurve(_attrCurveRemFitReag2Measured50dB, displayGainRemFitReag2Measured50.XValues, displayGainRemFitReag2Measured50.YValues, true, 0);
                        AudioGraph.AddCurve(_attrCurveRemFitReag2Measured65dB, displayGainRemFitReag2Measured65.XValues, displayGainRemFitReag2Measured65.YValues, true, 0);
                        AudioGraph.AddCurve(_attrCurveRemFitReag2Measured80dB, displayGainRemFitReag2Measured80.XValues, displayGainRemFitReag2Measured80.YValues, true, 0);
                        AudioGraph.AddCurve(_attrCurveRemFitPredictedReug, displayGainRemFitPredicted.XValues, displayGainRemFitPredicted.YValues, true, 0);
                        AudioGraph.AddCurve(_attrCurveMpoSnapshot, mpoSnapshot.XValues, mpoSnapshot.YValues, true, 0);
                        AudioGraph.AddCurve(_attrCurveSafeGainLimitSnapshot, saflgainSnapshot.XValues,saflgainSnapshot.YValues, true, 0);
                        AudioGraph.AddCurve(_attrCurveResponse50Snapshot, resp50Snapshot.XValues, resp50Snapshot.YValues, true, 0);
                        AudioGraph.AddCurve(_attrCurveResponse65Snapshot, resp65Snapshot.XValues, resp65Snapshot.YValues, true, 0);
                        AudioGraph.AddCurve(_attrCurveResponse80Snapshot, resp80Snapshot.XValues, resp80Snapshot.YValues, true, 0);

                        // The returned curve is kept to see whether the feedback-margin curve was
                        // added.
                        var feedbackMarginCurve = AudioGraph.AddCurve(_attrCurveFeedbackMarginIndication, feedbMargin.XValues, feedbMargin.YValues, true, 0);

                        // When AddCurve returns null, any curve still registered under these
                        // attributes is removed, so a curve from an earlier redraw does not
                        // remain.
                        if (feedbackMarginCurve == null)
                            AudioGraph.RemoveCurve(_attrCurveFeedbackMarginIndication);
                        AudioGraph.AddCurve(_attrCurveCriticalGain, crit.XValues, crit.YValues, true, 0);
                    }
                    else
                    {
                        // Without a data object nothing is drawn, and the graph keeps what it
                        // showed before.
                        Log.Error("Failed to get the response-graph data object of side '{0}'.", Side);
                    }
                }
            }
            else
            {
                // Without a response graph the audio graph is emptied and frozen; without an audio
                // graph only an error is logged.
                if (AudioGraph != null)
                {
                    AudioGraph.RemoveAllCurves();
                    AudioGraph.DisplayState = DisplayState.Frozen;
                }
                else
                    Log.Error("Failed to remove curves. No audio-graph object available.");
            }
        }

        /// <summary>
        ///     Figures out it the response graph should be displayed as hidden or unavailable.
        /// </summary>
        protected virtual void HandleNonTelephoneEarAppearance(IResponseGraphData data)
        {
            // Checks run in this order: a muted non-telephone ear hides the graph, then a silenced
            // instrument hides it, then an Unavailable state is kept; only after that is Enabled
            // or Locked chosen.
            if (data.NonTelephoneEarIsMuted)
            {
                AudioGraph.DisplayState = DisplayState.Hidden;
                return;
            }
            //Check MuteState of non-telephone ear
            var instr = Session[Side].Instrument;
            // The instrument's mute state is read only when the instrument is available.
            if (instr.IsAvailable && instr.Effects.Mute.StateIs(MuteState.Silenced))
            {
                AudioGraph.DisplayState = DisplayState.Hidden;
                return;
            }
            // Unavailable is left as it is and is not replaced by Enabled or Locked here.
            if (AudioGraph.DisplayState == DisplayState.Unavailable)
            {   
                return;
            }
            // Writable sides become Enabled; sides that are only readable become Locked.
            AudioGraph.DisplayState = Session.WritableSides.Contains((Sides) Side) ? DisplayState.Enabled : DisplayState.Locked;
        }

        /// <summary>
        ///     Slotses the node changed.
        /// </summary>
        protected virtual void Slots_NodeChanged(object sender, System.EventArgs e)
        {
            if (Session.AvailableSides.Contains((Sides) Side))
            {
                // Shows the name of the slot that is currently audible on this side before the
                // redraw is requested.
                AudioGraph.ProgramToken = Session.Fitting.Slots.Audible[Side].Data.AudibleSlotName;
                UpdateGraphData();
            }
        }

        /// <summary>
        ///     Graphs the node changed.
        /// </summary>
        private void Graph_NodeChanged(object sender, System.EventArgs e)
        {
            using (Log.GetIndenter("ResponseGraphPresenter{{{0}}}.Graph_NodeChanged()", Side))
            {
                UpdateGraphData();
                // The cached selection is cleared, so the next UpdateSelectionData call re-applies
                // its bounds even when they equal the previous ones.
                _selectionBounds = null;
            }
        }

        /// <summary>
        ///     Called if the node is changed.
        /// </summary>
        private void Instrument_NodeChanged(object sender, System.EventArgs e)
        {
            // Redraws only when the hidden state and the mute state disagree. Example: the graph
            // is Hidden but the instrument is no longer silenced, so a redraw restores it. While
            // both still agree, other instrument changes cause no redraw.
            if ((AudioGraph.DisplayState == DisplayState.Hidden) !=
                Session[Side].Instrument.Effects.Mute.StateIs(MuteState.Silenced))
                UpdateGraphData();
        }

        #endregion

        #region IRemFitView Members

        /// <summary>
        ///     Updates the selection data.
        /// </summary>
        public void UpdateSelectionData(SelectionBounds selectionBounds)
        {
            // Bounds for unavailable sides are ignored and not cached.
            if (!Session.AvailableSides.Contains((Sides) Side))
                return;
            // Avoid updates when the selection is already set.
            if (_selectionBounds == selectionBounds && _selectionBounds != null)
                return;

            // Null and empty bounds are both normalized to SelectionBounds.Empty, so the code
            // below never sees null.
            if (ReferenceEquals(selectionBounds, null) || selectionBounds.IsEmpty)
                selectionBounds = SelectionBounds.Empty;

            // Cached before the graph check, so a repeat call with equal bounds is skipped even if
            // no graph was available to draw them.
            _selectionBounds = selectionBounds;

            // Display selection bounds only if the response graph is available.
            if (ResponseGraph != null && AudioGraph != null)
            {

                var graphSel = new GraphSelection();

                var selectionArea = new SelectionArea();

                // Levels 80, 65 and 50 select the matching input-level curves, each over the same
                // frequency range, narrowed from double to float.
                if (selectionBounds.IncludesLevel(80))
                {
                    selectionArea.CurveSelections.Add(new CurveSelection(_attrCurveInputLevel80dB,
                        (float) selectionBounds.FrequencyMin, (float) selectionBounds.FrequencyMax));
                }
                if (selectionBounds.IncludesLevel(65))
                {
                    selectionArea.CurveSelections.Add(new CurveSelection(_attrCurveInputLevel65dB,
                        (float) selectionBounds.FrequencyMin, (float) selectionBounds.FrequencyMax));
                }
                if (selectionBounds.IncludesLevel(50))
                {
                    selectionArea.CurveSelections.Add(new CurveSelection(_attrCurveInputLevel50dB,
                        (float) selectionBounds.FrequencyMin, (float) selectionBounds.FrequencyMax));
                }
                // Level 0 stands for the MPO curve, which is selected only for non-empty bounds.
                if (selectionBounds.IncludesLevel(0) && !selectionBounds.IsEmpty)
                {
                    selectionArea.CurveSelections.Add(new CurveSelection(_attrCurveMpo, (float) selectionBounds.FrequencyMin,
                        (float) selectionBounds.FrequencyMax));
                }

                // Every curve selection goes into one area. With empty bounds that area holds no
                // curve selections.
                graphSel.SelectionAreas.Add(selectionArea);

                // Assigning a new GraphSelection replaces the whole selection on the audio graph.
                AudioGraph.GraphSelection = graphSel;
            }

        }

        #endregion
    }
}
