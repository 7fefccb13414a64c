// Stand-in for the business layer's end-session control (Evvonex.Bl.Sessionmanager): what to save at
// the end of a session (to the instruments, to the office database) and its comment.
using System;

namespace Evvonex.Bl.Sessionmanager
{
   public class EndSessionControl : IEndSessionControl
   {
      private readonly PublicSession _session;
      private bool _saveToNoah = true;
      private bool? _saveToHI;
      private string _comment = "";

      internal EndSessionControl(PublicSession session)
      {
         _session = session;
      }

      public bool CanSaveToHI() => !_session.ConnectedSides.IsEmpty;

      public bool GetSaveToHI() => CanSaveToHI() && (_saveToHI ?? true);

      public void SetSaveToHI(bool value)
      {
         _saveToHI = value;
         Changed?.Invoke(this, EventArgs.Empty);
      }

      public bool GetSaveToNoah() => _saveToNoah;

      public void SetSaveToNoah(bool value)
      {
         _saveToNoah = value;
         Changed?.Invoke(this, EventArgs.Empty);
      }

      public string GetComment() => _comment;

      public void SetComment(string value)
      {
         value = value ?? "";
         _comment = value.Length > PublicSession.MaxCommentSize ? value.Substring(0, PublicSession.MaxCommentSize) : value;
         Changed?.Invoke(this, EventArgs.Empty);
      }

      public bool CanStartSaveFlow() => _session.Database.SelectedClientId != null && (GetSaveToHI() || GetSaveToNoah());

      public IEndSessionFlow StartSaveFlow() => EndSessionFlow.Save(_session, GetSaveToHI(), GetSaveToNoah(), _comment);

      public IEndSessionFlow StartRestoreFlow() => EndSessionFlow.Restore(_session);

      public event EventHandler Changed;

      public void Dispose()
      {
      }
   }
}
