using System;

namespace Evvonex.Gui.BLFacade.V01.Data
{
   /// <summary>The in-situ audiogram editor: tones and talk-over through the instruments.</summary>
   public interface IInSituAudiometryEditorDataInternal : IBaseAudiometryEditorData
   {
      bool ShouldShowAudiogramWarning { get; }
      event EventHandler ToneIsPlayingChanged;
      event EventHandler TalkOverBusyChanged;
      event EventHandler HasConnectionErrorChanged;
      event EventHandler CanPrintChanged;
   }
}
