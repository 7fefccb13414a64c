/*
 * Adds a response graph and axis setup that depends on the response type to the graph base. The
 * Configure overloads chain side and graph, then display state, then message token.
 * UpdateOnResponseType later relabels the axes and resets the Y range whenever the response type
 * changes.
 */
using Evvonex.AudioGraph.Common;
using Evvonex.Common;
using Evvonex.Gui.BLFacade.V01;
using Evvonex.Gui.BLFacade.V01.Data;
using Evvonex.Gui.Common;
using Evvonex.Localization;

namespace Evvonex.Gui.Presenters.V01
{
/// <summary>
/// Abstract base class for all VA response graph presenters
/// </summary>
public abstract class BaseResponseGraphPresenter : BaseGraphPresenter
{
	/// <summary>
	/// Last applied response type; it starts at the enum's default, so a first call with that value
	/// changes nothing.
	/// </summary>
	private ResponseType _responseType;

#region protected methods ---------------------------------------------

	internal void Configure(Side side, IResponseGraph responseGraph)
	{
		Configure(side);
		ResponseGraph = responseGraph;
	}

	public void Configure(Side side, IResponseGraph responseGraph, DisplayState displayState)
	{
		Configure(side, responseGraph);
		audioGraph.DisplayState = displayState;
	}

	internal void Configure(Side side, IResponseGraph responseGraph, DisplayState displayState, Token graphMessageToken)
	{
		Configure(side, responseGraph, displayState);
		audioGraph.GraphMessageToken = graphMessageToken;
	}

	public virtual void UpdateOnResponseType(ResponseType responseType)
	{
		if (_responseType != responseType)
		{
			ResponseTypeSettings responseTypeSettings = responseType.GetResponseTypeSettings();
			// Requires ResponseGraph to have been set by Configure. The Y range is copied only
			// from live, undisposed data; otherwise the previous range stays.
			IResponseGraphData graphData = ResponseGraph.Data;
			if (graphData != null && !graphData.IsDisposed)
			{
				AudioGraph.MaxY = graphData.YRangeMax;
				AudioGraph.MinY = graphData.YRangeMin;
			}
			AudioGraph.XAxisTitleToken = responseTypeSettings.XAxisTitle;
			AudioGraph.XAxisUnitToken = responseTypeSettings.XAxisUnit;
			AudioGraph.YAxisUnitToken = responseTypeSettings.YAxisUnit;
			AudioGraph.GraphTitleToken = responseTypeSettings.GraphTitle;
			AudioGraph.YAxisTitleToken = responseTypeSettings.YAxisTitle;
			AudioGraph.Translate();

			// Stored only after the graph is updated, so repeated calls with the same type do
			// nothing.
			_responseType = responseType;
		}
	}
#endregion protected methods

#region protected properties ------------------------------------------

	protected IResponseGraph ResponseGraph { get; private set; }
#endregion protected properties
}
}
