/*
 * Draws one side's selection response graph and holds curve attributes for MPO, critical gain,
 * input levels, targets and the performance limit. DoInitialize aligns the vertical axis by side
 * and applies a response type, taken from the response graph's data when one exists and otherwise
 * from runtime preferences. OnActivate colours the graph only when its side is among the session's
 * sides. DoRefresh clears the graph data cache and then adds the performance limit and the 50, 65
 * and 80 target curves, touching the audio graph only for curves whose data differs from the
 * cached fields.
 */
using System;
using Evvonex.Common;
using Evvonex.Gui.BLFacade.V01.Data;

using Evvonex.AudioGraph.Common;
using Evvonex.Gui.BLFacade;
using Evvonex.Gui.Common;
using Evvonex.Gui.Presenters;
using Evvonex.Gui.Views;
using Evvonex.Gui.Views.V01.Types;

namespace Evvonex.Gui.Presenters.V01
{
  /// <summary>
  ///   Overview of SelectionGraphPresenter. </summary>
  /// 
  /// <seealso cref="Evvonex.Gui.Presenters.V01.BaseResponseGraphPresenter"/>
  public class SelectionGraphPresenter : BaseResponseGraphPresenter
  {
    /// <summary>
    /// The last curve data passed to the graph, compared with fresh data in DoRefresh; each starts
    /// as CurveData.Empty.
    /// </summary>
    private CurveData _performanceCurveData_Cached = CurveData.Empty;
    private CurveData _target50CurveData_Cached = CurveData.Empty;
    private CurveData _target65CurveData_Cached = CurveData.Empty;
    private CurveData _target80CurveData_Cached = CurveData.Empty;

    /// <summary>
    /// Each attribute pairs a curve type with an optional level and a token; the input and target
    /// variants share a type and differ only by 50, 65 or 80.
    /// </summary>
    private CurveAttributes _attrCurveMpo = new CurveAttributes(CurveType.Maximum, Tokens.TT_CurveMpo);
    private CurveAttributes _attrCurveCriticalGain = new CurveAttributes(CurveType.CriticalGain, Tokens.TT_CurveCriticalGain);
    private CurveAttributes _attrCurvePerformanceLimit = new CurveAttributes(CurveType.PerformanceLimit);
    private CurveAttributes _attrCurveInputLevel80dB = new CurveAttributes(CurveType.Input, 80, Tokens.TT_CurveInputLevel80dB);
    private CurveAttributes _attrCurveInputLevel65dB = new CurveAttributes(CurveType.Input, 65, Tokens.TT_CurveInputLevel65dB);
    private CurveAttributes _attrCurveInputLevel50dB = new CurveAttributes(CurveType.Input, 50, Tokens.TT_CurveInputLevel50dB);
    private CurveAttributes _attrCurveTarget80dB = new CurveAttributes(CurveType.Target, 80, Tokens.TT_CurveTarget80dB);
    private CurveAttributes _attrCurveTarget65dB = new CurveAttributes(CurveType.Target, 65, Tokens.TT_CurveTarget65dB);
    private CurveAttributes _attrCurveTarget50dB = new CurveAttributes(CurveType.Target, 50, Tokens.TT_CurveTarget50dB);

		#region [  [UN | RE]DO  ]

		/// <summary>
		/// Only passes the response type on to the base implementation.
		/// </summary>
		public override void UpdateOnResponseType(ResponseType responseType)
		{
			base.UpdateOnResponseType(responseType);
		}

    #endregion

    #region [  Protected Methods  ]

    protected override void DoInitialize()
    {
      base.DoInitialize();

			Side side = this.AudioGraph.Side.ToSide();
			this.AudioGraph.InputSignalTypeToken = null;
			// Left graphs put the axis at bottom left, and every other side puts it at bottom
			// right.
			this.AudioGraph.VerticalAxisAlignment = side == Sides.Left ? Evvonex.AudioGraph.Common.VAxisAlign.BottomLeft : Evvonex.AudioGraph.Common.VAxisAlign.BottomRight;

			// The runtime preference is only a fallback; an existing response graph's own response
			// type takes precedence.
			ResponseType responseType = Gui.BLFacade.V01.Data.RuntimePreferences.GraphResponseType;
			if (this.ResponseGraph != null)
			{
				responseType = this.ResponseGraph.Data.ResponseType;
			}

			this.UpdateOnResponseType(responseType);
    }

    protected override void OnActivate()
    {
      base.OnActivate();

			// Graphs for sides the session does not offer are drawn as not active.
			this.AudioGraph.DisplayState = this.Session.AvailableSides.Contains(this.AudioGraph.Side.ToSide()) ? DisplayState.ActiveColored : DisplayState.NotActive;
    }

    protected override void DoRefresh()
    {
      if (this.ResponseGraph != null && this.AudioGraph != null)
      {
        IResponseGraphData graphData = this.ResponseGraph.Data;
        graphData.ClearCache();

        // add the curves in the right order

        // performance limit
        using (var logger = Evvonex.Common.Performance.Log("ResponseGraphPresenter.UpdateGraphData"))
        {
          CurveData performanceLimitCurve = graphData.GetPerformanceLimitCurve();
          // Only a changed curve reaches the graph: the cache is updated first, then an empty X
          // array removes the curve, so zero points removes it and 12 points adds it.
          if (!CurveData.Equals(this._performanceCurveData_Cached, performanceLimitCurve))
          {
            this._performanceCurveData_Cached = performanceLimitCurve;
            if (performanceLimitCurve.XValues.GetLength(0) > 0)
            {
              this.AudioGraph.AddCurve(_attrCurvePerformanceLimit, performanceLimitCurve.XValues, performanceLimitCurve.YValues, true);
            }
            else
            {
              this.AudioGraph.RemoveCurve(_attrCurvePerformanceLimit);
            }
          }

          // target curves
          CurveData target50Curve = graphData.GetTargetCurve(50);
          // Each target level is added again whenever its data differs from its cached field, and
          // only the target curves pass the trailing 0.0f argument.
          if (!CurveData.Equals(this._target50CurveData_Cached, target50Curve))
          {
            this.AudioGraph.AddCurve(_attrCurveTarget50dB, target50Curve.XValues, target50Curve.YValues, true, 0.0f);
          }

          CurveData target65Curve = graphData.GetTargetCurve(65);
          if (!CurveData.Equals(this._target65CurveData_Cached, target65Curve))
          {
            this.AudioGraph.AddCurve(_attrCurveTarget65dB, target65Curve.XValues, target65Curve.YValues, true, 0.0f);
          }

          CurveData target80Curve = graphData.GetTargetCurve(80);
          if (!CurveData.Equals(this._target80CurveData_Cached, target80Curve))
          {
            this.AudioGraph.AddCurve(_attrCurveTarget80dB, target80Curve.XValues, target80Curve.YValues, true, 0.0f);
          }
        }
      }
    }

    #endregion
  }
}
