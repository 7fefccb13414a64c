/*
 * Declares an audiogram editor with a read-only Source. It covers choosing side and curve type,
 * and moving a frequency and level point, with a Can check for each step. It also sets, saves and
 * deletes points, curves or whole audiograms, copies curves between sides, and applies or cancels
 * edits.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using Evvonex.Common;
using Evvonex.Localization;
using Evvonex.Gui.Common;

namespace Evvonex.Gui.BLFacade.V01.Data
{
   /// <summary>The facade of BaseAudiometryEditorData, as the presenters read it.</summary>
   public interface IBaseAudiometryEditorData : IBaseData
   {
      AudiogramSource Source { get; }
      bool IsActive { get; }
      Sides AvailableSides { get; }
      Side ActiveSide { get; set; }
      IList<AudiogramMeasurement> AvailableCurveTypes { get; }
      bool Apply();
      AudiogramMeasurement ActiveCurveType { get; set; }
      double Frequency { get; set; }
      double Level { get; set; }
      bool CanIncreaseFrequency { get; }
      bool CanDecreaseFrequency { get; }
      bool CanIncreaseLevel { get; }
      bool CanDecreaseLevel { get; }
      PointD SnapToGrid(double frequency, double level);
      bool SetPoint(double frequency, double level);
      void SavePoint();
      bool CanDeleteActiveAudiogram { get; }
      bool CanDeleteActiveCurve { get; }
      bool CanDeleteActivePoint { get; }
      bool DeleteActiveAudiogram();
      bool DeleteActiveCurve();
      bool DeleteActivePoint();
      bool CanCopyActiveCurve(Side source, Side destination);
      void CopyActiveCurve(Side source, Side destination);
      bool CanApply { get; }
      bool Cancel();
      Dictionary<Side, IAudiogramData> AudiogramDatas { get; }
      bool CanPerformInSituAudiometry { get; }
      /// <summary>
      /// These two are write-only, so the pressed state can't be read back here; ToneIsPlaying and
      /// IsTalkOverBusy are the readable flags.
      /// </summary>
      bool StimulusPress { set; }
      bool TalkOverPress { set; }
      bool ToneIsPlaying { get; }
      bool IsTalkOverBusy { get; }
      bool HasConnectionError { get; }
      bool CanPrint { get; }
      void Standby();
      void Resume();
      /// <summary>
      /// A plain EventHandler carries no cursor values, so subscribers read state from the
      /// properties.
      /// </summary>
      event EventHandler CursorChanged;
   }
}
