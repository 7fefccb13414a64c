/*
 * One side's in-situ audiogram, built from the session's in-situ editor data and its audiogram
 * view for that side.
 */
using Evvonex.Common;

namespace Evvonex.Gui.BLFacade.V01.Data
{
   /// <summary>The in-situ audiogram of one side, viewed through the in-situ editor.</summary>
   internal class InSituAudiogramData : BaseAudiogramData, IAudiogramData
   {
      internal InSituAudiogramData(SessionNode session, Side side)
         : base(session, AudiogramSource.InSitu, side, (IBaseAudiometryEditorDataInternal)session.Client.Audiometry.Editors.InSitu.Data)
      {
         // The cast requires the session's in-situ editor data to be an
         // InSituAudiometryEditorData.
         var editorData = (InSituAudiometryEditorData)session.Client.Audiometry.Editors.InSitu.Data;
         BlAudiogramView = editorData.BlAudiogramEditor.GetAudiogramView(Side);
      }
   }
}
