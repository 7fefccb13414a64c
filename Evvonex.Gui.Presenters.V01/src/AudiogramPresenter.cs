/*
 * Draws one ear's audiogram on the shared audio graph. Initialization builds a curve style for
 * each measurement, reads the current audiogram source and draws. While the presenter is active,
 * changes to the audiometry node, to its views and to the selected audiogram all lead to Update,
 * which redraws the four measurement curves from the audiogram that matches Source and Side. Side
 * must be configured before initialization, and the audiometry object is fetched only during
 * initialization, so activation relies on that having run.
 */
using System;
using System.Collections.Generic;

using Evvonex.AudioGraph.Common;
using Evvonex.Common;
using Evvonex.Gui.BLFacade;
using Evvonex.Gui.BLFacade.V01;
using Evvonex.Gui.Common;
using Evvonex.Localization;

namespace Evvonex.Gui.Presenters.V01
{
/// <summary>
/// Provides graph visualization of audiometry data.
/// </summary>
public class AudiogramPresenter : BaseGraphPresenter
{
	#region local variables declarations -----------------------------------

	private IAudiometry _audiometry;
	private IAudiogram _audiogram;
	private AudiogramSource _source;
	/// <summary>
	/// Maps each AudiogramMeasurement value to its curve style. Update looks it up with every enum
	/// value, so it must hold an entry for each one or Update throws KeyNotFoundException.
	/// </summary>
	private Dictionary<AudiogramMeasurement, CurveAttributes> _curveAttributes;

	#endregion local variables declarations

	#region public methods -------------------------------------------------
	protected override void DoInitialize()
	{
		base.DoInitialize();

		// Symbols depend on the ear: a cross and a right bracket for the left, a circle and a left
		// bracket for the right. Side must already be configured, since it is read here.
		_curveAttributes = new Dictionary<AudiogramMeasurement, CurveAttributes>
		{
			{AudiogramMeasurement.AirConduction, new CurveAttributes(CurveType.AirConduction, Tokens.TT_AirConduction, Side == Side.Left ? AudioSymbol.Cross : AudioSymbol.Circle)},
			{AudiogramMeasurement.BoneConduction, new CurveAttributes(CurveType.BoneConduction, Tokens.TT_BoneConduction, Side == Side.Left ? AudioSymbol.RightSquareBracket : AudioSymbol.LeftSquareBracket)},
			{AudiogramMeasurement.MostComfortableLevel, new CurveAttributes(CurveType.MostComfortableLevel, Tokens.TT_MostComfortableLevel, AudioSymbol.SmilyFace)},
			{AudiogramMeasurement.UncomfortableLevel, new CurveAttributes(CurveType.UncomfortableLevel, Tokens.TT_UncomfortableLevel, AudioSymbol.SadFace)}
		};

		// Only the uncomfortable-level curve gets a minimum of one point here; the other curves
		// keep the CurveAttributes default.
		_curveAttributes[AudiogramMeasurement.UncomfortableLevel].MinimumNumberOfPoints = 1;

		audioGraph.GraphType = GraphType.Audiogram;
		AudioGraph.GraphTitleToken = Tokens.Audiogram_HearingLoss;
		AudioGraph.GraphMessageToken = Tokens.LBL_AUDIOGRAM_NOT_VALID;
		AudioGraph.YAxisUnitToken = Tokens.LBL_UNIT_DB_HL;

		_audiometry = Session.Client.Audiometry;
		// Assigning through the property redraws only when the fetched source differs from the
		// field's default value; otherwise no Update runs at this point.
		Source = _audiometry.Data.GetCurrentAudiogramSource();
	}

	protected override void OnActivate()
	{
		base.OnActivate();

		_audiometry.NodeChanged += AudiometryNode_NodeChanged;
		// OnActivate itself does not redraw, so changes made while the presenter was inactive
		// appear only after the next event.
		_audiometry.Views.ChildChanged += AudiometryViews_ChildChanged;
	}

	protected override void OnDeactivate()
	{
		_audiometry.NodeChanged -= AudiometryNode_NodeChanged;
		_audiometry.Views.ChildChanged -= AudiometryViews_ChildChanged;

		base.OnDeactivate();
	}

	protected override void DoDisposeManagedResources()
	{
		// Going through the property detaches the handler from the current audiogram before
		// disposal.
		Audiogram = null;

		base.DoDisposeManagedResources();
	}

	/// <summary>
	/// Refresh has no effect here; redraws come only from the change handlers and the Source
	/// setter.
	/// </summary>
	protected override void DoRefresh()
	{
	}
	#endregion public methods

	#region properties -----------------------------------------------------

	public AudiogramSource Source
	{
		get { return _source; }

		private set
		{
			if (value != _source)
			{
				// The new value is stored in the switch expression itself; a source other than
				// these two keeps the current graph type.
				switch (_source = value)
				{
				case AudiogramSource.Searches:
					audioGraph.GraphType = GraphType.ESAudiogram;
					break;
				case AudiogramSource.Old:
					AudioGraph.GraphType = GraphType.Audiogram;
					break;
				}
				Update();
			}
		}
	}

	protected ISession Session
	{
		// Casts the light session from the base class, so a session supplied through
		// Configure(ISessionLight) must also implement ISession or this throws
		// InvalidCastException.
		get { return (ISession)base.Session; }
	}

	private IAudiogram Audiogram
	{
		get { return _audiogram; }
		set
		{
			// Assigning the same reference does nothing, so the handler is never attached twice to
			// one audiogram.
			if (value != _audiogram)
			{
				if (_audiogram != null)
				{
					_audiogram.NodeChanged -= Audiogram_NodeChanged;
				}
				_audiogram = value;
				if (_audiogram != null)
				{
					_audiogram.NodeChanged += Audiogram_NodeChanged;
				}
			}
		}
	}
	#endregion properties

	#region event handlers --------------------------------------------------

	private void AudiometryNode_NodeChanged(object sender, EventArgs e)
	{
		AudiogramSource source = _audiometry.Data.GetCurrentAudiogramSource();

		// The source is read again on every node change, but the Source setter and its redraw run
		// only when it has switched.
		if (source != Source)
		{
			using (Log.GetIndenter(Log.TraceLevel.Debug, "AudiogramPresenter{{{0}}}.AudiometryNode_NodeChanged():  {1} -> {2}", Side, Source, source))
			{
				Source = source;
			}
		}
	}

	private void AudiometryViews_ChildChanged(object sender, EventArgs e)
	{
		using (Log.GetIndenter(Log.TraceLevel.Debug, "AudiogramPresenter{{{0}}}.AudiometryViews_ChildChanged{{{1}}}()", Side, Source))
		{
			Update();
		}
	}

	private void Audiogram_NodeChanged(object sender, EventArgs e)
	{
		using (Log.GetIndenter(Log.TraceLevel.Debug, "AudiogramPresenter{{{0}}}.Audiogram_NodeChanged{{{1}}}()", Side, Source))
		{
			Update();
		}
	}
	#endregion event handlers

	#region private methods ------------------------------------------------

	public override string ToString()
	{
		return string.Concat(base.ToString(), "{", Side, ",^", Source, "}");
	}

	internal void Update()
	{
		// While the view is hidden or no graph is attached, nothing is drawn and the Audiogram
		// subscription stays as it was.
		if (!View.IsVisible || AudioGraph == null)
		{
			return;
		}

		Log.DebugFlow("AudiogramPresenter{{{0}}}.UpdateGraphData{{{1}}}()", Side, Source);

		AudioGraph.MinY = -15d;
		AudioGraph.MaxY = 125d;

		Audiogram = _audiometry.Data.HasAudiogram(Source) ? _audiometry.Views[Source][Side] : null;

		// With no audiogram, or a side the view does not offer, every curve is cleared; the graph
		// message visibility is left unchanged on this path.
		if (Audiogram == null || !_audiometry.Views[Source].AvailableSides.Contains((Sides)Side))
		{
			foreach (AudiogramMeasurement measurement in Enum.GetValues(typeof(AudiogramMeasurement)))
			{
				CurveAttributes curveAttributes = _curveAttributes[measurement];
				AudioGraph.RemoveCurve(curveAttributes);
			}
			return;
		}

		AudioGraph.IsGraphMessageVisible = !Audiogram.Data.IsValid;

		foreach (AudiogramMeasurement measurement in Enum.GetValues(typeof(AudiogramMeasurement)))
		{
			CurveData curveData;
			try
			{
				curveData = Audiogram.Data.GetCurve(measurement);
			}
			catch (ObjectDisposedException objectDisposedException)
			{
				Log.Error(objectDisposedException, "AudiogramPresenter.UpdateGraphData(): Failed!");
				// Returning here leaves curves handled earlier in this loop redrawn and the later
				// ones as they were.
				return;
			}
			CurveAttributes curveAttributes = _curveAttributes[measurement];

			// A curve with no X or no Y values is removed instead of drawn.
			if (curveData == null || curveData.XValues.Length <= 0 || curveData.YValues.Length <= 0)
			{
				AudioGraph.RemoveCurve(curveAttributes);
			}
			else
			{
				AudioGraph.AddCurve(curveAttributes, curveData.XValues, curveData.YValues, false);
			}
		}
	}
	#endregion private methods
}
}
