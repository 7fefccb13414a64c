/*
 * Shared base for presenters that show an audiogram on a graph. Static curve attributes give each
 * side its own symbol for air and bone conduction. On initialization the public graph gets its
 * unit and title tokens, the subclass supplies the audiometry editor, the audiogram for the
 * current side is taken from it, and the crosshairs start at the editor's stored frequency and
 * level. The Side setter mirrors the side onto the graph, and audiogram node changes are routed to
 * the overridable UpdateAudiogramData.
 */
using System;
using Evvonex.AudioGraph.Common;
using Evvonex.Common;
using Evvonex.Gui.BLFacade.V01;
using Evvonex.Gui.Common;
using Evvonex.Localization;

using CurveType = Evvonex.AudioGraph.Common.CurveType;

namespace Evvonex.Gui.Presenters.V01
{
    /// <summary>
    /// Base class for audiometry graph presenters in fitting.
    /// </summary>
    public abstract class BaseAudiometryGraphPresenter : BasePresenter, ISideAware
    {

        #region Curve attributes
        protected static CurveAttributes _curveMaximumInstrumentLevel = new CurveAttributes(CurveType.MaximumInstrumentLevel);
        protected static CurveAttributes _curveMinimumInstrumentLevel = new CurveAttributes(CurveType.MinimumInstrumentLevel);
        /// <summary>
        /// Left and right air conduction share the curve type and tooltip token and differ only in
        /// symbol, so each ear's curve stays distinguishable on a shared graph.
        /// </summary>
        protected static CurveAttributes _attrAirConductionL = new CurveAttributes(CurveType.AirConduction, Tokens.TT_AirConduction, AudioSymbol.TriangleLeft);
        protected static CurveAttributes _attrAirConductionR = new CurveAttributes(CurveType.AirConduction, Tokens.TT_AirConduction, AudioSymbol.Circle);
        protected static CurveAttributes _attrBoneConductionL = new CurveAttributes(CurveType.BoneConduction, Tokens.TT_BoneConduction, AudioSymbol.ArrowLeft);
        protected static CurveAttributes _attrBoneConductionR = new CurveAttributes(CurveType.BoneConduction, Tokens.TT_BoneConduction, AudioSymbol.ArrowRight);
        protected static CurveAttributes _attrUncomfortableLevel = new CurveAttributes(CurveType.UncomfortableLevel, Tokens.TT_UncomfortableLevel, AudioSymbol.UncomfortableLevel);
        /// <summary>
        /// Static initializers run in textual order, so the per-side attributes above already exist
        /// when these dictionaries are built. Only Left and Right are keys, so indexing with
        /// Side.Default throws KeyNotFoundException.
        /// </summary>
        protected static System.Collections.Generic.Dictionary<Side, CurveAttributes> _attrAirConduction = new System.Collections.Generic.Dictionary<Side, CurveAttributes>
        {
            { Side.Left, _attrAirConductionL },
            { Side.Right, _attrAirConductionR },
        };
        protected static System.Collections.Generic.Dictionary<Side, CurveAttributes> _attrBoneConduction = new System.Collections.Generic.Dictionary<Side, CurveAttributes>
        {
            { Side.Left, _attrBoneConductionL },
            { Side.Right, _attrBoneConductionR },
        };
        #endregion Curve attributes

        /// <summary>
        /// Read once in DoInitialize and copied to _audioGraph, but the Side setter writes through
        /// this field. Setting Side before this field is assigned would throw.
        /// </summary>
        public IAudioGraph audioGraph;

        protected IAudioGraph _audioGraph;
        protected Side _side = Side.Default;
        protected IBaseAudiometryEditor _audiometryEditor;
        protected IAudiogram _audiogram;

        /// <summary>
        /// Initializes _audiometryEditor, _audiogram and view handled by the presenter.
        /// </summary>
        /// <param name="audiometryEditor">audiometry editor.</param>
        protected abstract void InitializeAudiometryEditor(ref IBaseAudiometryEditor audiometryEditor);

        protected override void DoInitialize()
        {
            base.DoInitialize();

            _audioGraph = audioGraph;
            _audioGraph.UnitHzToken = Tokens.LBL_UNIT_HZ;
            _audioGraph.UnitKHzToken = Tokens.LBL_UNIT_KHZ;
            _audioGraph.UnitKToken = Tokens.LBL_UNIT_K;
            _audioGraph.GraphTitleToken = Tokens.Audiogram_HearingLoss;
            _audioGraph.YAxisUnitToken = Tokens.LBL_UNIT_DB_HL;
            _audioGraph.DisplayState = DisplayState.DisplaySecondXAxsis;

            // Passing by ref lets the override assign the protected field directly. It must be
            // non-null afterwards, because the next line indexes it.
            InitializeAudiometryEditor(ref _audiometryEditor);
            // Uses the side current at initialization. A later Side change does not refresh
            // _audiogram.
            _audiogram = _audiometryEditor[Side];

            float frequency = (float)_audiometryEditor.Data.Frequency;
            float level = (float)_audiometryEditor.Data.Level;
            // The editor's frequency and level are cast to float for the graph API.
            _audioGraph.InitializeCrosshairs(frequency, level);
        }

        /// <summary>
        /// Gets or sets the side the views do reflect.
        /// </summary>
        /// <value>
        /// The side the views do reflect.
        /// </value>
        public Side Side
        {
            get
            {
                return _side;
            }
            set
            {
                // Setting the same value is a no-op. Since _side starts as Default, assigning
                // Default never touches the graph's side.
                if (value != _side)
                {
                    _side = value;
                    switch (_side)
                    {
                        case Side.Default:
                            {
                                audioGraph.Side = Sides.None;
                                break;
                            }
                        case Side.Left:
                            {
                                audioGraph.Side = Sides.Left;
                                break;
                            }
                        case Side.Right:
                            {
                                audioGraph.Side = Sides.Right;
                                break;
                            }
                        // Any Side value other than Default, Left or Right falls back to the right
                        // side.
                        default:
                            {
                                audioGraph.Side = Sides.Right;
                                break;
                            }
                    }
                }
            }
        }

        /// <summary>
        /// Gets the audio graph.
        /// </summary>
        /// <value>The audio graph.</value>
        public IAudioGraph AudioGraph
        {
            get
            {
                return this._audioGraph;
            }
        }

        /// <summary>
        /// Node-change handler for subclasses to attach. It forwards to UpdateAudiogramData so
        /// overrides can redraw. This class never subscribes it itself.
        /// </summary>
        protected void Audiogram_NodeChanged(object sender, EventArgs e)
        {
            UpdateAudiogramData();
        }

        /// <summary>
        /// Updates audiogram data in views handled by the presenter.
        /// </summary>
        public virtual void UpdateAudiogramData()
        {
        }
    }
}
