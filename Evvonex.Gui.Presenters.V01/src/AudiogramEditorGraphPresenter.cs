/*
 * Shows one side's air-conduction, bone-conduction and uncomfortable-level curves from the office
 * audiometry editor on an audiogram graph, and highlights the range of one chosen curve.
 * UpdateAudiogramData reads the three curves and stores each curve's X range in its attributes. It
 * then has UpdateCurveSelection copy the chosen curve's range into the selection objects, and
 * finally adds or removes each curve on the graph. It runs on initialization and on every editor
 * node change. The graph selection, selection area and curve selection are built once and reused;
 * clearing the selection only empties the area list, which UpdateCurveSelection refills.
 */
using System;
using Evvonex.AudioGraph.Common;
using Evvonex.Common;
using Evvonex.Gui.BLFacade;
using Evvonex.Gui.BLFacade.V01;
using Evvonex.Gui.Common;

namespace Evvonex.Gui.Presenters.V01
{
    public class AudiogramEditorGraphPresenter : BaseAudiometryGraphPresenter
    {
        /// <summary>
        /// These three objects form one selection chain for the presenter's whole life: the graph
        /// selection holds the area, and the area holds the curve selection. Only the curve
        /// selection's attributes, start and end change later.
        /// </summary>
        SelectionArea _selectionArea = new SelectionArea();
        CurveSelection _curveSelection = new CurveSelection();
        GraphSelection _graphSelection = new GraphSelection();

        string _selectedCurve = "";

        public AudiogramEditorGraphPresenter()
        {
            var _attrAC = _attrAirConduction;
            var _attrBC = _attrBoneConduction;
            foreach (var side in Sides.Both)
            {
                _attrAC[side].MinimumNumberOfPoints = 1;
                _attrBC[side].MinimumNumberOfPoints = 1;
                // The uncomfortable-level attributes are not indexed by side, so the same object
                // is set on each pass of the loop.
                _attrUncomfortableLevel.MinimumNumberOfPoints = 1;
            }

            // The chain is linked once here; after a clear, UpdateCurveSelection re-adds only the
            // area.
            _selectionArea.CurveSelections.Add(_curveSelection);
            _graphSelection.SelectionAreas.Add(_selectionArea);
        }

        protected override void InitializeAudiometryEditor(ref IBaseAudiometryEditor audiometryEditor)
        {
            audiometryEditor = Session.Client.Audiometry.Editors.Office;
        }

        protected override void DoInitialize()
        {
            base.DoInitialize();
            _audioGraph.GraphType = GraphType.Audiogram;
            // Any editor change rebuilds the curves and the selection through UpdateAudiogramData.
            _audiometryEditor.NodeChanged += AudiometryEditor_NodeChanged;
            _audiogram.NodeChanged += Audiogram_NodeChanged;
            // Fills the graph once at start, without waiting for a change event.
            UpdateAudiogramData();
        }

        protected override void DoDisposeManagedResources()
        {
            // Handlers are removed from the live objects before the references are nulled, and
            // both steps run before the base disposal.
            if (_audiometryEditor != null)
            {
                _audiometryEditor.NodeChanged -= AudiometryEditor_NodeChanged;
                _audiometryEditor = null;
            }

            if (_audiogram != null)
            {
                _audiogram.NodeChanged -= Audiogram_NodeChanged;
                _audiogram = null;
            }

            base.DoDisposeManagedResources();
        }

        public override void UpdateAudiogramData()
        {
            base.UpdateAudiogramData();

            // With no audiogram data the graph is left as it is, including any curves already
            // shown.
            if (_audiogram.Data != null)
            {
                AudioGraph.GraphSelection = _graphSelection;

                CurveData airConduction = null;
                if (_audiogram.Data.HasCurve(AudiogramMeasurement.ObservedThresholdAudiogram))
                {
                    airConduction = _audiogram.Data.GetCurve(AudiogramMeasurement.ObservedThresholdAudiogram);
                    if (airConduction != null)
                    {
                        // The range must be stored before UpdateCurveSelection runs below, because
                        // that method copies it into the curve selection.
                        SetSelectionRange(_attrAirConduction[Side], airConduction.XValues);
                    }
                }

                CurveData boneConduction = null;
                if (_audiogram.Data.HasCurve(AudiogramMeasurement.ObservedBoneConductionThresholdAudiogram))
                {
                    boneConduction = _audiogram.Data.GetCurve(AudiogramMeasurement.ObservedBoneConductionThresholdAudiogram);
                    if (boneConduction != null)
                    {
                        SetSelectionRange(_attrBoneConduction[Side], boneConduction.XValues);
                    }
                }

                CurveData uclValues = null;
                if (_audiogram.Data.HasCurve(AudiogramMeasurement.UncomfortableLevelCurve))
                {
                    uclValues = _audiogram.Data.GetCurve(AudiogramMeasurement.UncomfortableLevelCurve);
                    if (uclValues != null)
                    {
                        SetSelectionRange(_attrUncomfortableLevel, uclValues.XValues);
                    }
                }

                // Runs after all three ranges are set and before the curves are added.
                UpdateCurveSelection();

                // A missing curve, or one with no X values, is removed, so the graph keeps no
                // stale curve for this side.
                if (airConduction != null && airConduction.XValues.Length > 0)
                {
                    _audioGraph.AddCurve(_attrAirConduction[Side], airConduction.XValues, airConduction.YValues);
                }
                else
                {
                    _audioGraph.RemoveCurve(_attrAirConduction[Side]);
                }

                if (boneConduction != null && boneConduction.XValues.Length > 0)
                {
                    _audioGraph.AddCurve(_attrBoneConduction[Side], boneConduction.XValues, boneConduction.YValues);
                }
                else
                {
                    _audioGraph.RemoveCurve(_attrBoneConduction[Side]);
                }

                if (uclValues != null && uclValues.XValues.Length > 0)
                {
                    _audioGraph.AddCurve(_attrUncomfortableLevel, uclValues.XValues, uclValues.YValues);
                }
                else
                {
                    _audioGraph.RemoveCurve(_attrUncomfortableLevel);
                }
            }

        }

        public void UpdateCurveSelection()
        {
            var editor = _audiometryEditor;

            // Shows no selection when the editor's active side is another side or no curve is
            // chosen. For example, the left presenter shows none while the right side is active.
            if (editor.Data.ActiveSide != Side || String.IsNullOrEmpty(SelectedCurve))
            {
                if (AudioGraph.GraphSelection != null)
                    AudioGraph.GraphSelection.SelectionAreas.Clear();
                return;
            }
            else
            {
                AudioGraph.GraphSelection = _graphSelection;
            }

            // The count check keeps the same area from being added twice.
            if (AudioGraph.GraphSelection != null && AudioGraph.GraphSelection.SelectionAreas.Count == 0)
                AudioGraph.GraphSelection.SelectionAreas.Add(_selectionArea);

            // Only "HTL", "BCL" and "UCL" are recognised; any other non-empty name keeps whatever
            // the curve selection held before.
            if (SelectedCurve == "HTL")
            {
                _curveSelection.Attributes = _attrAirConduction[Side];
                _curveSelection.StartSelection = _attrAirConduction[Side].StartSelection;
                _curveSelection.EndSelection = _attrAirConduction[Side].EndSelection;
                return;
            }

            if (SelectedCurve == "BCL")
            {
                _curveSelection.Attributes = _attrBoneConduction[Side];
                _curveSelection.StartSelection = _attrBoneConduction[Side].StartSelection;
                _curveSelection.EndSelection = _attrBoneConduction[Side].EndSelection;
                return;
            }

            if (SelectedCurve == "UCL")
            {
                _curveSelection.Attributes = _attrUncomfortableLevel;
                _curveSelection.StartSelection = _attrUncomfortableLevel.StartSelection;
                _curveSelection.EndSelection = _attrUncomfortableLevel.EndSelection;
            }
        }

        public void ClearCurveSelection()
        {
            if (AudioGraph.GraphSelection != null)
                AudioGraph.GraphSelection.SelectionAreas.Clear();
        }

        /// <summary>
        /// Stores a curve's X extent as the attributes' selection start and end. Null input leaves
        /// them unchanged, and an empty array leaves both ends at double.MaxValue cast to float. A
        /// single value gets a band of 10 on either side, so [40] gives 30 to 50. Two or more
        /// values use the first and last, so [250, 500, 1000] gives 250 to 1000.
        /// </summary>
        public void SetSelectionRange(CurveAttributes attributes, double[] values)
        {
            if (values == null)
                return;

            double minValue = double.MaxValue;
            double maxValue = double.MaxValue;

            if (values.Length > 0)
            {
                if (values.Length == 1)
                {
                    minValue = values[0] - 10d; // Careful: Unit: [dB(HL)]
                    maxValue = values[0] + 10d; // Careful: Unit: [dB(HL)]
                }
                else
                {
                    minValue = MinValue(values);
                    maxValue = MaxValue(values);
                }
            }
            attributes.StartSelection = (float)(minValue);
            attributes.EndSelection = (float)(maxValue);
        }

        /// <summary>
        /// Setting this does not refresh the graph; call UpdateCurveSelection afterwards for the
        /// change to show.
        /// </summary>
        public string SelectedCurve
        {
            get { return _selectedCurve; }
            set { if (_selectedCurve != value) _selectedCurve = value; }
        }

        /// <summary>
        /// Removes the same handlers as disposal but keeps the references.
        /// </summary>
        public void UnregisterFacadeEvents()
        {
            if (_audiometryEditor != null)
                _audiometryEditor.NodeChanged -= AudiometryEditor_NodeChanged;

            if (_audiogram != null)
                _audiogram.NodeChanged -= Audiogram_NodeChanged;
        }

        void AudiometryEditor_NodeChanged(object sender, EventArgs e)
        {
            UpdateAudiogramData();
        }

        /// <summary>
        /// Returns the first element, so this is the minimum only when values are sorted ascending;
        /// MaxValue likewise takes the last element.
        /// </summary>
        double MinValue(double[] values)
        {
            return values[0];
        }

        double MaxValue(double[] values)
        {
            return values[values.Length - 1];
        }
    }
}
