using Evvonex.Bl.Clientdataeditor;
using Evvonex.Common;

namespace Evvonex.Gui.BLFacade.V01.Data
{
   /// <summary>The in-situ audiogram editor: audiometry through the connected instruments.</summary>
   internal class InSituAudiometryEditorData : BaseAudiometryEditorData, IInSituAudiometryEditorDataInternal
   {
      internal InSituAudiometryEditorData(SessionNode session) : base(session, AudiogramSource.InSitu)
      {
      }

      /// <summary>The sides with a connected instrument.</summary>
      public override Sides AvailableSides => SessionData.ConnectedSides;

      public bool CanPerformInSituAudiometry => !AvailableSides.IsEmpty && BlInSituAudiogramEditor_ReadOnly != null;

      internal IInSituAudiogramEditor BlInSituAudiogramEditor_ReadOnly => BlAudiogramEditor_ReadOnly as IInSituAudiogramEditor;

      public override bool Apply()
      {
         if (!CanApply)
         {
            return false;
         }
         using (GetUpdater())
         {
            BlClientDataEditor.SetAudiogramEditor(BlAudiogramEditor);
            BlAudiogramEditor = null;
         }
         return true;
      }
   }
}
