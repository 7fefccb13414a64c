/*
 * Shows test-box response curves for one side in a fixed-form graph. Initialization clears the
 * program, input-signal and subtitle tokens, flags the graph as a test-box measurement and
 * activates the base presenter. Disposal deactivates it before the base cleanup. Each graph update
 * lets the base presenter run, then adds the 60 and 90 curves from the response data, but only for
 * a side the session has. Slot changes and non-telephone ear handling are switched off, and the
 * title is set again after each response-type change.
 */
namespace Evvonex.Gui.Presenters.V01
{
    using System;
    using System.Linq;
    using Evvonex.AudioGraph.Common;
    using Evvonex.Gui.BLFacade;
    using Evvonex.Gui.BLFacade.V01.Data;
    using Evvonex.Gui.Common;
    using Evvonex.Gui.Views;
    using Evvonex.Localization;

    public class TestboxGraphPresenter : ResponseGraphPresenter
    {
        #region Private Fields (2) 

        /// <summary>
        /// The 60 and 90 here pair each curve style and tooltip with the level passed to
        /// GetResponseCurve in UpdateGraphData.
        /// </summary>
        private readonly Evvonex.AudioGraph.Common.CurveAttributes _attrCurveInputLevel60dB =
            new Evvonex.AudioGraph.Common.CurveAttributes(
            Evvonex.AudioGraph.Common.CurveType.Normal, 60, Gui.Common.Tokens.TT_CurveInputLevel60dB);

        private readonly Evvonex.AudioGraph.Common.CurveAttributes _attrCurveInputLevel90dB =
            new Evvonex.AudioGraph.Common.CurveAttributes(
            Evvonex.AudioGraph.Common.CurveType.Normal, 90, Gui.Common.Tokens.TT_CurveInputLevel90dB);

        #endregion Private Fields 

        #region Public Constructors (1) 

        public TestboxGraphPresenter()
            : base()
        {
        }

        #endregion Public Constructors 

        # region Public Methods (1)

        /// <summary>
        /// Update  the chart depending on the current ResponseType.
        /// </summary>
        /// <param name="responseType">The response type to show.</param>
        public override void UpdateOnResponseType(ResponseType responseType)
        {
            base.UpdateOnResponseType(responseType);
            // The title is set after the base call, so this title is in place when Translate
            // renders the graph text.
            AudioGraph.GraphTitleToken = Tokens.LBL_TBM_DATASHEET_PERFORMANCE;
            AudioGraph.Translate();
        }

        # endregion Public Methods 

        #region Protected Methods (5) 

        protected override void DoInitialize()
        {
            base.DoInitialize();
            AudioGraph.ProgramToken = null;
            AudioGraph.InputSignalTypeToken = null;
            AudioGraph.SubTitleToken = null;
            AudioGraph.IsTestBoxMeasurement = true;
            AudioGraph.GraphTitleToken = Tokens.LBL_TBM_DATASHEET_PERFORMANCE;
            // The base activation runs here, during initialization.
            base.OnActivate();
        }

        protected override void DoDisposeManagedResources()
        {
            // Deactivation runs before the base presenter releases its resources.
            OnDeactivate();
            base.DoDisposeManagedResources();
        }

        protected override void Slots_NodeChanged(object sender, EventArgs e)
        {
            // Don't want any updates of the graph
        }

        protected override void UpdateGraphData()
        {
            base.UpdateGraphData();

            // A side missing from the session keeps only what the base update drew, and no curves
            // are added for it.
            if (!Session.AvailableSides.Contains((Evvonex.Common.Sides)Side))
                return;

            if (ResponseGraph != null && AudioGraph != null)
            {
                Evvonex.Gui.BLFacade.V01.Data.IResponseGraphData data = ResponseGraph.Data;
                if (data != null)
                {
                    CurveData inputLevel60dBData = data.GetResponseCurve(60);
                    CurveData inputLevel90dBData = data.GetResponseCurve(90);

                    AudioGraph.AddCurve(_attrCurveInputLevel60dB, inputLevel60dBData.XValues,
                                        inputLevel60dBData.YValues, true);

                    AudioGraph.AddCurve(_attrCurveInputLevel90dB, inputLevel90dBData.XValues,
                                        inputLevel90dBData.YValues, true);
                }
            }
        }

        protected override void HandleNonTelephoneEarAppearance(Evvonex.Gui.BLFacade.V01.Data.IResponseGraphData data)
        {
            // do nothing for TBD
        }

        #endregion Protected Methods 
    }
}
