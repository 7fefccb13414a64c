/*
 * Base for per-side audiogram data: wraps a business-layer audiogram view for one source and side,
 * converts its curves into CurveData and supplies fixed playable-level limits. The view is fetched
 * lazily and replaced whenever it reports invalid. For in-situ sources, the constructor also
 * captures the instrument's minimum and maximum level curves once. The four-argument constructor
 * also registers the instance in the audiometry editor data's per-side map, and disposal removes
 * it from there.
 */
using System;
using System.Collections.Generic;
using Evvonex.Bl.Clientdataeditor;
using Evvonex.Common;
using Evvonex.Gui.BLFacade;
using Evvonex.Gui.BLFacade.V01;

namespace Evvonex.Gui.BLFacade.V01.Data {
   internal class BaseAudiogramData : BaseData, IAudiogramData {
      #region Constructors
      #region Public Methods
      protected BaseAudiogramData(
         SessionNode session,
         AudiogramSource source,
         Side side)
         : base( session ) {
         _source = source;
         _side = side;
         _audiometryEditorData = null;
         // Empty curves remain for any non-in-situ source and whenever no read-only in-situ editor
         // exists.
         _maximumInstrumentLevelCurve = CurveData.Empty;
         _minimumInstrumentLevelCurve = CurveData.Empty;
         if( source == AudiogramSource.InSitu ) {
            // Direct cast, so the in-situ editor node's data must be InSituAudiometryEditorData.
            // The level curves are read only here and are not refreshed afterwards.
            var audiometryEditorData = (InSituAudiometryEditorData)session.Client.Audiometry.Editors.InSitu.Data;
            if( audiometryEditorData.BlInSituAudiogramEditor_ReadOnly != null ) {
               using( var inSituAudiogramView = audiometryEditorData.BlInSituAudiogramEditor_ReadOnly.GetInSituAudiogramView( side ) ) {
                  using( var maximumInstrumentLevelCurve = inSituAudiogramView.GetMaximumInstrumentLevel() ) {
                     _maximumInstrumentLevelCurve = V01.Convert.Curve( maximumInstrumentLevelCurve );
                  }
                  using( var minimumInstrumentLevelCurve = inSituAudiogramView.GetMinimumInstrumentLevel() ) {
                     _minimumInstrumentLevelCurve = V01.Convert.Curve( minimumInstrumentLevelCurve );
                  }
               }
            }
         }
      }
      protected BaseAudiogramData(
         SessionNode session,
         AudiogramSource source,
         Side side,
         IBaseAudiometryEditorDataInternal audiometryEditorData)
         : this( session, source, side ) {
         _audiometryEditorData = audiometryEditorData;
         // Registers under the side key, replacing any existing entry for that side; disposal
         // removes by side, not by instance.
         _audiometryEditorData.AudiogramDatas[Side] = this;
      }
      protected override void DoDisposeManagedResources() {
         // Assigning null disposes the cached view through the setter.
         BlAudiogramView = null;
         if( _audiometryEditorData != null ) {
            _audiometryEditorData.AudiogramDatas.Remove( Side );
         }
         base.DoDisposeManagedResources();
      }
      #endregion Public Methods
      #endregion Constructors

      #region IAudiogramData Members

      public virtual AudiogramSource Source => _source;

      public Side Side => _side;

      /// <summary>
      /// Fetches the view if needed; any state other than Invalid counts as valid.
      /// </summary>
      public bool IsValid => BlAudiogramView.GetState() != EAudiogramState.Invalid;

      public virtual bool HasCurve( AudiogramMeasurement type) {
         return BlAudiogramView.HasCurve( type );
      }
      public virtual CurveData GetCurve( AudiogramMeasurement type) {
         // The BL curve is disposed after conversion; only the converted CurveData leaves the
         // method.
         using( var curve = BlAudiogramView.GetCurve( type )) { 
            var result = V01.Convert.Curve( curve );
            Log.DebugDump("BaseAudiogramData.GetCurve( {0}, {1}, {2} )  <== {3}  (using BlAudiogramView_{4:x})", _side, _source, type, result, BlAudiogramView.GetHashCode());
            return result;
         }
      }

      /// <summary>
      /// The fixed range from -10 to 120 in steps of 5 gives 27 playable levels; derived classes
      /// may override each limit.
      /// </summary>
      public virtual double MaximumPlayableLevel => 120;

      public virtual double MinimumPlayableLevel => -10;

      public virtual double PlayableLevelStepSize => 5;

      public virtual IList<double> PlayableFrequencies => _playableFrequencies;
      #endregion // IAudiogramData members
      public CurveData MaximumInstrumentLevelCurve => _maximumInstrumentLevelCurve;

      public CurveData MinimumInstrumentLevelCurve => _minimumInstrumentLevelCurve;

      public override string ToString() {
         // Reads the field rather than the property, so ToString never fetches a view; without a
         // valid one it shows default(EAudiogramState).
         return string.Format("{{{0} {1} - {2}}}", base.ToString(), Side, (_blAudiogramView != null && _blAudiogramView.IsObjectValid())? _blAudiogramView.GetState():default(EAudiogramState));
      }

      #region IDataBase Members

      #endregion // IDataBase Members
      protected virtual IAudiogramView BlAudiogramView {
         set {
            // The previous view is always disposed first, so assigning null is how a view is
            // dropped.
            DisposeSafely( ref _blAudiogramView );
            _blAudiogramView = value;
         }
         get {
            if( _blAudiogramView == null || !_blAudiogramView.IsObjectValid() ) {
               BlAudiogramView = BlClientDataEditor.GetAudiogramView( Source, Side );
               Log.DebugDetails("BaseAudiogramData.BlAudiogramView.get() retrieved BlAudiogramView_{2:x} for {1}/{0}", _side, _source, _blAudiogramView.GetHashCode() );
            }
            return _blAudiogramView;
         }
      }
      #region Fields
      #region Private Fields
      private readonly IList<double> _playableFrequencies = new List<double> { 125, 250, 500, 750, 1000, 1500, 2000, 3000, 4000, 6000, 8000 };
      private IAudiogramView _blAudiogramView;
      private readonly AudiogramSource _source;
      private readonly Side _side;
      private readonly IBaseAudiometryEditorDataInternal _audiometryEditorData;
      private readonly CurveData _maximumInstrumentLevelCurve;
      private readonly CurveData _minimumInstrumentLevelCurve;
      #endregion Private Fields
      #endregion Fields
   }
}
