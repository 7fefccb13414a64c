/*
 * Declares the audiometry operations: checking and importing the newest office audiogram, testing
 * whether an audiogram exists or is empty per source and side, switching the current source, and
 * choosing measurement transducers. It extends IBaseData, so implementers also meet that contract.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using Evvonex.Common;
using Evvonex.Localization;
using Evvonex.Gui.Common;

namespace Evvonex.Gui.BLFacade.V01.Data
{
   /// <summary>The facade of AudiometryData, as the presenters read it.</summary>
   public interface IAudiometryData : IBaseData
   {
      bool HasAudiogramChangedSinceTheLastSessionOpening { get; }
      string DateOfCreationOfNewestOfficeAudiogram { get; }
      bool ImportNewestOfficeAudiogram();
      bool HasAudiogram(AudiogramSource source);
      bool IsAudiogramEmpty(AudiogramSource source, Side side);
      AudiogramSource GetCurrentAudiogramSource();
      bool SetCurrentAudiogramSource(AudiogramSource source);
      IList<Token> MeasurementTransducers { get; }
      IList<Token> GetMeasurementTransducers(AudiogramSource audiogramSource);
      int MeasurementTransducerIndex { get; set; }
      int GetMeasurementTransducerIndex(AudiogramSource audiogramSource);
      /// <summary>
      /// The contract does not force callers to read MustAskForResolution before calling Apply.
      /// </summary>
      bool MustAskForResolution { get; }
      bool Apply(AudiometryDataEditingResolution resolution);
   }
}
