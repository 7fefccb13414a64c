// Stand-in for the business layer's client data editor (Evvonex.Bl.Clientdataeditor): personal data,
// audiograms per source and side with their curves and cursor, REM data and the lifestyle profile.
using System;
using System.Collections.Specialized;
using Evvonex.Basetype;
using Evvonex.Common;
using Evvonex.Gui.BLFacade;
using Evvonex.Service.Componentmanager;
using Evvonex.Bl.Sessionmanager;

namespace Evvonex.Bl.Clientdataeditor
{
   /// <summary>An audiogram editor that measures through the instruments (in-situ audiometry).</summary>
   public interface IInSituAudiogramEditor : IAudiogramEditor
   {
      IInSituAudiogramView GetInSituAudiogramView(Side side);
      void SetStimulus(bool pressed); void SetTalkOver(bool pressed); bool IsTonePlaying(); bool IsTalkOverBusy(); bool HasConnectionError(); bool CanPrint();
      void Standby(); void Resume();
      event EventHandler TonePlayingChanged; event EventHandler TalkOverBusyChanged; event EventHandler ConnectionErrorChanged; event EventHandler CanPrintChanged;
   }
}
