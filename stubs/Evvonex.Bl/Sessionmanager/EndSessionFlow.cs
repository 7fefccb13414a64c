// Stand-in for the business layer's end-session flow (Evvonex.Bl.Sessionmanager): saves the session
// to the office database and the instruments, or restores the instruments, and sets the password
// that locks the instruments, as the instruments allow it. With the preference Lock HI on and
// instruments connected, its wizard asks for that password; accepting sets it.
using System;
using Evvonex.Bl.Instruments;
using Evvonex.Bl.Office;
using Evvonex.Bl.Preferencesmanager;
using Evvonex.Common;
using Evvonex.Flowcontroller;
using Evvonex.Gui.BLFacade.V01.Data;

namespace Evvonex.Bl.Sessionmanager
{
   public class EndSessionFlow : IEndSessionFlow
   {
      private const string PasswordInformation = "ID_ENDSESSION_INFO_PASSWORD";
      private readonly PublicSession _session;
      private readonly InstrumentFlow _wizard;
      private string _status;
      private string _password;

      private EndSessionFlow(PublicSession session)
      {
         _session = session;
         if (!PreferencesManager.ReadStore().TryGetValue("ID_PREFERENCE_LOCK_HI", out string lockHI) || lockHI != "ID_PREFERENCE_VALUE_ON" || session.ConnectedSides.IsEmpty)
         {
            return;
         }
         _wizard = new InstrumentFlow("PasswordCreation");
         _wizard.Instrument = side => session.Instruments.GetSelection(side) is string id && id != "" ? new[] { Catalog.FamilyOf(id), id } : null;
         _wizard.InformationIds = side => side == Side.None ? new[] { PasswordInformation } : new string[0];
         _wizard.InformationKind = id => id == PasswordInformation ? InformationType.Warning : InformationType.UnknownItem;
         _wizard.Available = id => id != "accept" || !string.IsNullOrEmpty(_password);
         _wizard.Action("accept", () => { bool set = session.Instruments.SetPassword(_password); _wizard.State = "Finished"; return set; });
         _wizard.Action("abort", () => { _status = "Canceled"; _wizard.RaiseCanceled(); return true; });
      }

      internal static EndSessionFlow Save(PublicSession session, bool toInstruments, bool toNoah, string comment)
      {
         var flow = new EndSessionFlow(session);
         bool written = !toInstruments || session.Instruments.WriteToInstruments();
         if (toNoah)
         {
            var instruments = session.Instruments;
            var database = session.Database;
            bool started = session.GetState() == ESessionState.ESessionState_SessionLoaded;
            (started ? database.Find(session.FittingClientId) ?? database.Current : database.Current).Sessions.Add(new SessionRecord
            {
               Date = DateTime.Now,
               Comment = comment,
               LeftHI = instruments?.GetSelection(Side.Left) ?? "",
               RightHI = instruments?.GetSelection(Side.Right) ?? "",
               FittingStarted = started,
               Fitting = started ? InstrumentSession.Of(session).TakeSnapshot()?.ToSaved() : null,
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

      public bool NeedsWizard() => _wizard != null;

      public bool HasFlowController() => _wizard != null;

      public IFlowController GetFlowController() => _wizard;

      public string GetStatusInformation() => _status;

      public int GetMaxPasswordLength() => _session.Instruments?.GetMaxPasswordLength() ?? 0;

      public bool HasPasswordExpirationDate() => _session.Instruments?.HasPasswordExpirationDate() ?? false;

      public DateTime GetPasswordExpirationDate() => _session.Instruments.GetPasswordExpirationDate();

      /// <summary>Both entries must match and fit the instruments' length; the instruments set it when the wizard is
      /// accepted (without a wizard, at once).</summary>
      public bool SetPassword(string password1, string password2)
      {
         var instruments = _session.Instruments;
         bool valid = instruments != null && password1 == password2 && password1 != null && password1.Length <= instruments.GetMaxPasswordLength();
         if (_wizard == null)
         {
            return valid && instruments.SetPassword(password1);
         }
         _password = valid ? password1 : null;
         _wizard.RaiseControlChanged();
         return valid;
      }

      public void Dispose()
      {
      }
   }
}
