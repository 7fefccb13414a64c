using System;
using Evvonex.Common;
using Evvonex.Gui.BLFacade.V01.Data;

namespace Evvonex.Gui.BLFacade.V01
{
   /// <summary>An audiogram editor node: its data, and the editor's cursor and in-situ events.</summary>
   public interface IBaseAudiometryEditor
   {
      IBaseAudiometryEditorData Data { get; }
      IAudiogram this[Side side] { get; }
      event EventHandler NodeChanged;
      event EventHandler CursorChanged;
      event EventHandler ToneIsPlayingChanged;
      event EventHandler TalkOverBusyChanged;
      event EventHandler HasConnectionErrorChanged;
      event EventHandler CanPrintChanged;
   }
}
