/*
 * Shared base for graph presenters. It holds the ear side, the audio graph and an optional light
 * session, and passes Refresh on to the subclass. The Configure overloads build on each other:
 * side first, then display state, then message token.
 */
using System;
using System.Diagnostics;

using Evvonex.AudioGraph.Common;

using Evvonex.Common;
using Evvonex.Gui.BLFacade.V01;
using Evvonex.Gui.Common;
using Evvonex.Gui.Views.V01.Types;
using Evvonex.Localization;
using Evvonex.Vcl.Common;

namespace Evvonex.Gui.Presenters.V01
{

/**
 * Base class for all presenters presenting graph data
 */
public abstract class BaseGraphPresenter : BasePresenter
{
#region public globals ------------------------------------------------------
#endregion public globals

#region local globals declarations ------------------------------------------
#endregion local globals declarations
	/// <summary>
	/// Null until Configure(ISessionLight) is called.
	/// </summary>
	private ISessionLight _sessionLight;

#region public methods ------------------------------------------------------
	internal void Configure(ISessionLight sessionLight)
	{
		_sessionLight = sessionLight;
	}

	internal void Configure(Side side)
	{
		Side = side;

		// Only Left and Right are accepted; any other value throws ArgumentException without
		// configuring the view.
		switch (Side)
		{
		case Side.Left:
		case Side.Right:

			View.Configure(side);
			break;

		default:
			throw new ArgumentException(string.Format("BaseGraphPresenter.Configure(): Bad side ({0})!", side));
		}
	}

	internal void Configure(Side side, DisplayState displayState)
	{
		Configure(side);
		// Set after Configure(side), so the view is configured for the side first.
		audioGraph.DisplayState = displayState;
	}

	internal void Configure(Side side, DisplayState displayState, Token graphMessageToken)
	{
		Configure(side, displayState);
		audioGraph.GraphMessageToken = graphMessageToken;
	}
#endregion public methods

#region protected methods -----------------------------------------------

	protected override void DoInitialize()
	{
		base.DoInitialize();

		audioGraph.UnitHzToken = Tokens.LBL_UNIT_HZ;
		audioGraph.UnitKHzToken = Tokens.LBL_UNIT_KHZ;
		audioGraph.UnitKToken = Tokens.LBL_UNIT_K;
		audioGraph.FrequencyRegion1ToolTipToken = Tokens.TT_FREQUENCY_REGION_1;
	}

	protected ISessionLight Session
	{
		// Falls back to the base presenter's session when no light session was configured.
		get { return _sessionLight ?? (ISessionLight) base.Session; }
	}

#endregion protected methods

#region IGraphPresenter -----------------------------------------------------

	// The side of this graph presenter
	//
	public Side Side { get; private set; }

	/// <summary>
	/// Public field behind AudioGraph; both give the same object. It must be assigned before
	/// DoInitialize, which writes the unit tokens to it.
	/// </summary>
	public IAudioGraph audioGraph;

	public IAudioGraph AudioGraph
	{
		[DebuggerStepThrough]
		get { return audioGraph; }
	}

#endregion IGraphPresenter

#region IRefreshable ------------------------------------------------------
	public void Refresh()
	{
		DoRefresh();
	}

	protected abstract void DoRefresh();
#endregion IRefreshable

#region private properties ---------------------------------------------

	/// <summary>
	/// Throws InvalidCastException if the base view is not an IGraphView.
	/// </summary>
	private IGraphView View {get {return (IGraphView) base.View;} }

#endregion private properties
}
}
