/*
 * Draws the predicted and client-specific REM curves for one side and one RemDataType on the audio
 * graph. DoInitialize builds a lookup from string keys to curve attributes and sets the graph
 * type, title and Y unit. Activation and refresh both redraw through UpdateGraphData. That method
 * reads the session's REM data, pads the Y range, clears the graph and adds each available curve.
 * The curve matching the data's current source uses the "Active" attributes.
 */
using System.Collections.Generic;
using Evvonex.AudioGraph.Common;
using Evvonex.Common;
using Evvonex.Gui.BLFacade;
using Evvonex.Gui.BLFacade.V01;
using Evvonex.Gui.Common;
using Evvonex.Localization;

namespace Evvonex.Gui.Presenters.V01
{
    public class RemGraphPresenter: BaseGraphPresenter
    {
        /// <summary>
        /// Maps a key built from the enum names of a RemDataType and a RemDataSource, optionally
        /// prefixed with "Active", to the curve type and tooltip token used when drawing that
        /// curve.
        /// </summary>
        private Dictionary<string, CurveAttributes> _curveAttributes;

        private RemDataType _remDataType;
        /// <summary>
        /// Defaults to WORKING_SUPRAL; the Source property simply stores and returns it.
        /// </summary>
        private AudiogramSource _source = AudiogramSource.WORKING_SUPRAL;


        public RemGraphPresenter() : base()
        {
        }

        protected override void DoDisposeManagedResources()
        {
            base.DoDisposeManagedResources();
            // Nothing to do so far
        }

        /// <summary>
        /// Stores the RemDataType, which serves as the first index into the session's RemData and
        /// as part of each curve key. Side, display state and message go to the base overload.
        /// </summary>
        internal void Configure(Side side, RemDataType type, DisplayState displayState, Token graphMessageToken)
        {
            _remDataType = type;
            Configure(side, displayState, graphMessageToken);
        }

        public AudiogramSource Source
        {
            get { return _source; }
            set { _source = value; }
        }

        protected override void DoInitialize()
        {
            base.DoInitialize();

            // Holds eight entries: FIT and UG, each with CLIENT_INSITU and PREDICTED, in an
            // inactive and an active form. A combination missing from this table would make the
            // lookup in UpdateGraphData throw KeyNotFoundException.
            _curveAttributes = new Dictionary<string, CurveAttributes>
            {
                // Inactive REMs
                {RemDataType.FIT + "" + RemDataSource.CLIENT_INSITU, new CurveAttributes(CurveType.INSITU_CLIENT, Tokens.TT_RealEarCouplerDifferenceClientSpecific)},
                {RemDataType.FIT + "" + RemDataSource.PREDICTED, new CurveAttributes(CurveType.PREDICTED_CLIENT, Tokens.TT_RealEarCouplerDifferencePredicted)},
                {RemDataType.UG + "" + RemDataSource.CLIENT_INSITU, new CurveAttributes(CurveType.INSITU_REALEAR, Tokens.TT_RealEarUnaidedGainClientSpecific)},
                {RemDataType.UG + "" + RemDataSource.PREDICTED, new CurveAttributes(CurveType.PREDICTED_REALEAR, Tokens.TT_RealEarUnaidedGainPredicted)},

                // Active REMs
                // - The key of the dictionary is the concatenation of the string "Active", RemDataType and RemDataSource, e.g. "ActiveFITCLIENT_INSITU"
                // - The CurveType must be incremented by 4 compared to the inactive REMs
                {"Active" + RemDataType.FIT + RemDataSource.CLIENT_INSITU, new CurveAttributes(CurveType.INSITU_CLIENT + 4, Tokens.TT_RealEarCouplerDifferenceClientSpecific)},
                {"Active" + RemDataType.FIT + RemDataSource.PREDICTED, new CurveAttributes(CurveType.PREDICTED_CLIENT + 4, Tokens.TT_RealEarCouplerDifferencePredicted)},
                {"Active" + RemDataType.UG + RemDataSource.CLIENT_INSITU, new CurveAttributes(CurveType.INSITU_REALEAR+4, Tokens.TT_RealEarUnaidedGainClientSpecific)},
                {"Active" + RemDataType.UG + RemDataSource.PREDICTED, new CurveAttributes(CurveType.PREDICTED_REALEAR+4, Tokens.TT_RealEarUnaidedGainPredicted)},
            };

            audioGraph.GraphType = GraphType.REM;
            AudioGraph.DisplayState = DisplayState.AirConduction;
            AudioGraph.GraphTitleToken = Tokens.REM_DATA;
            AudioGraph.YAxisUnitToken = Tokens.LBL_UNIT_DB;
        }

        protected override void OnActivate()
        {
            base.OnActivate();

            UpdateGraphData();
        }


        protected override void DoRefresh()
        {
            UpdateGraphData();
        }

        protected Evvonex.Gui.BLFacade.V01.ISession Session
        {
            get
            {
                return (Evvonex.Gui.BLFacade.V01.ISession)base.Session;
            }
        }

        private void UpdateGraphData()
        {
            Log.DebugFlow("RemGraphPresenter{{{0}}}.UpdateGraphData{{{1}}}()", Side, Source);
            // Without a graph nothing is drawn and the REM data is not read.
            if (this.AudioGraph != null)
            {
                // Pads the axis by 5 on each side of the data range, e.g. a range of 10 to 60
                // gives an axis from 5 to 65.
                this.AudioGraph.MinY = Session.Client.RemData[_remDataType][Side].Data.MinimumRangeValue - 5;
                this.AudioGraph.MaxY = Session.Client.RemData[_remDataType][Side].Data.MaximumRangeValue + 5;

                var remDataTypeSide = Session.Client.RemData[_remDataType][Side];
                Dictionary<RemDataSource, CurveData> curves = new Dictionary<RemDataSource, CurveData>()
                {
                    { RemDataSource.PREDICTED, remDataTypeSide.Data.CurvePredicted },
                    { RemDataSource.CLIENT_INSITU, remDataTypeSide.Data.CurveClientSpecific }
                };
                var activeRemData = remDataTypeSide.Data.Source;

                // Existing curves are cleared first, so repeated activations and refreshes do not
                // stack duplicate curves.
                this.AudioGraph.RemoveAllCurves();

                foreach (KeyValuePair<RemDataSource, CurveData> curveSide in curves)
                {
                    CurveData curveData = curveSide.Value;
                    // Exactly the curve whose source equals the data's current Source gets the
                    // "Active" entry. For example, if Source is PREDICTED, the predicted curve
                    // uses the active attributes and the client-specific curve uses the plain
                    // ones.
                    string key = ((activeRemData == curveSide.Key) ? "Active" : "") + _remDataType + curveSide.Key; //The key of the dictionary is the concatenation of the string "Active" (if curve is flagged as active), RemDataType and RemDataSource, e.g. "ActiveFITCLIENT_INSITU"
                    var curveAttributes = _curveAttributes[key];


                    // A curve is skipped when it is null or either value array is empty. The
                    // attribute lookup above runs before this check, so a key must exist even for
                    // curves that are not drawn.
                    if (curveData != null && curveData.XValues.Length > 0 && curveData.YValues.Length > 0)  //Add graph only if data is available
                    {
                        this.AudioGraph.AddCurve(curveAttributes, curveData.XValues, curveData.YValues, false);
                    }
                }
            }
        }
    }
}
