/*
 * Presents one audiogram, with its source and side, its measured curves, the playable level range
 * and step, the playable frequencies, and the instrument level limit curves.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using Evvonex.Common;
using Evvonex.Localization;
using Evvonex.Gui.Common;

namespace Evvonex.Gui.BLFacade.V01.Data
{
   /// <summary>The facade of BaseAudiogramData, as the presenters read it.</summary>
   public interface IAudiogramData : IBaseData
   {
      AudiogramSource Source { get; }
      Side Side { get; }
      bool IsValid { get; }
      /// <summary>
      /// Callers can test HasCurve for a measurement type before they ask GetCurve for it.
      /// </summary>
      bool HasCurve(AudiogramMeasurement type);
      CurveData GetCurve(AudiogramMeasurement type);
      double MaximumPlayableLevel { get; }
      double MinimumPlayableLevel { get; }
      double PlayableLevelStepSize { get; }
      IList<double> PlayableFrequencies { get; }
      CurveData MaximumInstrumentLevelCurve { get; }
      CurveData MinimumInstrumentLevelCurve { get; }
      string ToString();
   }
}
