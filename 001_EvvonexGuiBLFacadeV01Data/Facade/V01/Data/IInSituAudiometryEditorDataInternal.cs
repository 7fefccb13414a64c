using System;

namespace Evvonex.Gui.BLFacade.V01.Data
{
   /// <summary>The in-situ audiogram editor: tones and talk-over through the instruments.</summary>
   public interface IInSituAudiometryEditorDataInternal : IBaseAudiometryEditorData
   {
      bool CanPerformInSituAudiometry { get; }
      bool StimulusPress { set; }
      bool TalkOverPress { set; }
      bool ToneIsPlaying { get; }
      bool IsTalkOverBusy { get; }
      bool HasConnectionError { get; }
      bool CanPrint { get; }
      void Standby();
      void Resume();
      event EventHandler ToneIsPlayingChanged;
      event EventHandler TalkOverBusyChanged;
      event EventHandler HasConnectionErrorChanged;
      event EventHandler CanPrintChanged;
   }
}
