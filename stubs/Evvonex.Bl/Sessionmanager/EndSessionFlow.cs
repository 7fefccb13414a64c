// Stand-in for the business layer's end-session flow (Evvonex.Bl.Sessionmanager): saves the session
// to the office database and the instruments, or restores the instruments, and sets the password
// that locks the instruments, as the instruments allow it.
using System;
using Evvonex.Bl.Office;
using Evvonex.Common;
using Evvonex.Flowcontroller;

namespace Evvonex.Bl.Sessionmanager
{
   public class EndSessionFlow : IEndSessionFlow
   {
      private readonly PublicSession _session;
      private string _status;

      private EndSessionFlow(PublicSession session)
      {
         _session = session;
      }

      internal static EndSessionFlow Save(PublicSession session, bool toInstruments, bool toNoah, string comment)
      {
         var flow = new EndSessionFlow(session);
         bool written = !toInstruments || session.Instruments.WriteToInstruments();
         if (toNoah)
         {
            var instruments = session.Instruments;
            var database = session.Database;
            database.Current.Sessions.Add(new SessionRecord
            {
               Date = DateTime.Now,
               Comment = comment,
               LeftHI = instruments?.GetSelection(Side.Left) ?? "",
               RightHI = instruments?.GetSelection(Side.Right) ?? "",
            });
            database.SaveCurrent();
         }
         flow._status = !written ? "ID_END_SESSION_STATUS_WRITING_FAILED"
                        : toNoah ? "ID_END_SESSION_STATUS_SAVED"
                        : "ID_END_SESSION_STATUS_SAVED_TO_HI";
         return flow;
      }

      internal static EndSessionFlow Restore(PublicSession session)
      {
         var flow = new EndSessionFlow(session);
         bool restored = session.Instruments?.RestoreInstruments() ?? false;
         flow._status = restored ? "ID_END_SESSION_STATUS_RESTORED" : "ID_END_SESSION_STATUS_NOTHING_TO_RESTORE";
         return flow;
      }

      /// <summary>No step of this flow asks the user anything, so it needs no wizard.</summary>
      public bool NeedsWizard() => false;

      public bool HasFlowController() => false;

      public IFlowController GetFlowController() => null;

      public string GetStatusInformation() => _status;

      public int GetMaxPasswordLength() => _session.Instruments?.GetMaxPasswordLength() ?? 0;

      public bool HasPasswordExpirationDate() => _session.Instruments?.HasPasswordExpirationDate() ?? false;

      public DateTime GetPasswordExpirationDate() => _session.Instruments.GetPasswordExpirationDate();

      /// <summary>Both entries must match and fit the instruments' length; the instruments set it.</summary>
      public bool SetPassword(string password1, string password2)
      {
         var instruments = _session.Instruments;
         if (instruments == null || password1 != password2 || password1 == null || password1.Length > instruments.GetMaxPasswordLength())
         {
            return false;
         }
         return instruments.SetPassword(password1);
      }

      public void Dispose()
      {
      }
   }
}
