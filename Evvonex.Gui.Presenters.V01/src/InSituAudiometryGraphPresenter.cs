using System;
using Evvonex.AudioGraph.Common;
using Evvonex.Common;
using Evvonex.Gui.BLFacade;
using Evvonex.Gui.BLFacade.V01;
using Evvonex.Gui.Views.V01.Types;
using Evvonex.Localization;
using Evvonex.Vcl.Common;

namespace Evvonex.Gui.Presenters.V01
{
	/// <summary>
	/// The presenter class for a in situ audiogram.
	/// </summary>
	public class InSituAudiometryGraphPresenter : BaseAudiometryGraphPresenter
	{
		/// <summary>
		/// Constructs an instance.
		/// </summary>
		public InSituAudiometryGraphPresenter()
		{
			// Left, right and uncomfortable-level curves each have their minimum number of points
			// set to one.
			_attrAirConductionL.MinimumNumberOfPoints = 1;
			_attrAirConductionR.MinimumNumberOfPoints = 1;
			_attrUncomfortableLevel.MinimumNumberOfPoints = 1;
		}


		/// <summary>
		/// Clicking on the graph triggers this event.
		/// </summary>
		public event EventHandler Click;

		/// <summary>
		/// Initializes the audiometryEditor to be used by DoInitialize
		/// </summary>
		/// <param name="audiometryEditor">The audiometry editor to be set.</param>
		protected override void InitializeAudiometryEditor(ref IBaseAudiometryEditor audiometryEditor)
		{
			audiometryEditor = Session.Client.Audiometry.Editors.InSitu;
		}


		/// <summary>
		/// Initializes the presenter.
		/// </summary>
		protected override void DoInitialize()
		{
			base.DoInitialize();

			_audioGraph.GraphType = GraphType.A12;

			// The Y axis is bounded by the minimum and maximum playable levels taken from the
			// audiogram data.
			var yMin = (float)_audiogram.Data.MinimumPlayableLevel;
			var yMax = (float)_audiogram.Data.MaximumPlayableLevel;

			_audioGraph.MinY = yMin;
			_audioGraph.MaxY = yMax;

			var maximumInstrumentLevelCurve = _audiogram.Data.MaximumInstrumentLevelCurve;
			var minimumInstrumentLevelCurve = _audiogram.Data.MinimumInstrumentLevelCurve;

			IAudioCurve curve = null;

			// Instrument level curves are added only when present with at least one X value, and
			// stay hidden once added.
			if (maximumInstrumentLevelCurve != null && maximumInstrumentLevelCurve.XValues.Length > 0)
			{
				curve = _audioGraph.AddCurve(_curveMaximumInstrumentLevel, maximumInstrumentLevelCurve.XValues, maximumInstrumentLevelCurve.YValues);
			}
			if (curve != null)
			{
				curve.Visible = false;
			}

			if (minimumInstrumentLevelCurve != null && minimumInstrumentLevelCurve.XValues.Length > 0)
			{
				curve = _audioGraph.AddCurve(_curveMinimumInstrumentLevel, minimumInstrumentLevelCurve.XValues, minimumInstrumentLevelCurve.YValues);
			}
			if (curve != null)
			{
				curve.Visible = false;
			}
			((IInSituAudiometryGraphView)View).Click += (sender, args) => { if (Click != null) Click(this, args); };
			// Draws the measured curves once the axis range and instrument curves are in place.
			UpdateAudiogramData();
		}

		/// <summary>
		/// Disposes all used ressources.
		/// </summary>
		protected override void DoDisposeManagedResources()
		{
			base.DoDisposeManagedResources();
		}

		/// <summary>
		/// Registers ChangeTracker NodeChanged event for _audiogram.
		/// </summary>
		public void RegisterEvents()
		{
			// Removing first keeps a single subscription even when RegisterEvents is called more
			// than once.
			_audiogram.NodeChanged -= Audiogram_NodeChanged;
			_audiogram.NodeChanged += Audiogram_NodeChanged;
		}

		/// <summary>
		/// Deregisters ChangeTracker NodeChanged event for _audiogram.
		/// </summary>
		public void DeregisterEvents()
		{
			_audiogram.NodeChanged -= Audiogram_NodeChanged;
		}

		/// <summary>
		/// Updates the audiogram data in the guis.
		/// </summary>
		public override void UpdateAudiogramData()
		{
			base.UpdateAudiogramData();
			// With no data, the curves already on the graph stay unchanged.
			if(_audiogram.Data != null)
			{
				CurveData curveL = null;
				if (_audiogram.Data.HasCurve(AudiogramMeasurement.FreeFieldLeft))
				{
					curveL = _audiogram.Data.GetCurve(AudiogramMeasurement.FreeFieldLeft);
				}
		
				CurveData curveUnco = null;
				if (_audiogram.Data.HasCurve(AudiogramMeasurement.UncomfortableLevel))
				{
					curveUnco = _audiogram.Data.GetCurve(AudiogramMeasurement.UncomfortableLevel);
				}
				// A missing or empty curve removes the one drawn before, so earlier points do not
				// stay on the graph.
				if (curveL != null && curveL.XValues.Length > 0)
				{
					_audioGraph.AddCurve(_attrAirConduction[this.Side], curveL.XValues, curveL.YValues);
				}
				else
				{
					_audioGraph.RemoveCurve(_attrAirConduction[this.Side]);
				}
				if (curveUnco != null && curveUnco.XValues.Length > 0)
				{
					_audioGraph.AddCurve(_attrUncomfortableLevel, curveUnco.XValues, curveUnco.YValues);
				}
				else
				{
					_audioGraph.RemoveCurve(_attrUncomfortableLevel);
				}
			}
		}
	}
}
