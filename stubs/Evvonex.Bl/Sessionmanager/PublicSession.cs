// Stand-in for the business layer's public session (Evvonex.Bl.Sessionmanager): the session of the
// selected client, its state (no fitting / fitting loaded), end-session control and undo / redo.
using System;
using System.Linq;
using Evvonex.Bl.Fitting;
using Evvonex.Bl.Instruments;
using Evvonex.Bl.Office;
using Evvonex.Common;

namespace Evvonex.Bl.Sessionmanager
{
   public class PublicSession : IPublicSession
   {
      public const int MaxCommentSize = 255;

      private ESessionState _state = ESessionState.ESessionState_SessionEmpty;
      private EndSessionControl _endSessionControl;
      private TransactionManager _transactionManager;

      public PublicSession()
      {
         Database = OfficeDatabase.Acquire();
      }

      internal OfficeDatabase Database { get; private set; }

      internal bool IsFrozen { get; set; }

      /// <summary>The client selected when the fitting was started, whose session a save of the fitting is.</summary>
      internal string FittingClientId { get; private set; }

      /// <summary>The instrument half, when it is there.</summary>
      internal ISessionInstrumentsComponent Instruments => new ComponentManager().GetComponent("SessionInstruments") as ISessionInstrumentsComponent;

      internal Sides ConnectedSides => Instruments?.GetConnectedSides() ?? Sides.None;

      /// <summary>Other instruments joined the session: its state is to be read again.</summary>
      internal void InstrumentsChanged() { StateChanged?.Invoke(this, EventArgs.Empty); InstrumentsJoined?.Invoke(this, EventArgs.Empty); }

      /// <summary>Other instruments joined the session (and only that, unlike StateChanged).</summary>
      internal event EventHandler InstrumentsJoined;

      public ESessionState GetState() => _state;

      public event EventHandler StateChanged;

      private void SetState(ESessionState state)
      {
         if (_state != state)
         {
            _state = state;
            StateChanged?.Invoke(this, EventArgs.Empty);
         }
      }

      public bool CanStartFitting() => _state != ESessionState.ESessionState_SessionLoaded && (Instruments?.CanStartFitting() ?? false);

      public bool StartFitting()
      {
         if (!CanStartFitting() || !Instruments.StartFitting())
         {
            return false;
         }
         FittingClientId = Database.SelectedClientId;
         SetState(ESessionState.ESessionState_SessionLoaded);
         CanStartFittingChanged?.Invoke(this, EventArgs.Empty);
         return true;
      }

      /// <summary>A session opened from an office session saved with a started fitting takes it up with the instruments accepted:
      /// the fitting saved, on the sides it has, over what the instruments hold.</summary>
      internal void TakeUpSavedFitting()
      {
         var saved = Database?.Current.Sessions.ElementAtOrDefault(Database.SelectedSessionIndex);
         if (saved?.FittingStarted != true)
         {
            return;
         }
         if (saved.Fitting != null)
         {
            new FittingModel.Snapshot(InstrumentSession.Of(this).Fitting, saved.Fitting).Restore();
         }
         StartFitting();
      }

      public bool CanReInitializeFitting() => _state == ESessionState.ESessionState_SessionLoaded && (Instruments?.CanStartFitting() ?? false);

      public bool ReInitializeFitting() => CanReInitializeFitting() && Instruments.StartFitting();

      public event EventHandler CanStartFittingChanged;

      public IEndSessionControl GetEndSessionControl() => _endSessionControl ?? (_endSessionControl = new EndSessionControl(this));

      public int GetMaxCommentSize() => MaxCommentSize;

      /// <summary>The date of the selected session, or today for a new one.</summary>
      public DateTime GetOfficeSessionDate()
      {
         var sessions = Database.Current.Sessions;
         int index = Database.SelectedSessionIndex;
         return index >= 0 && index < sessions.Count ? sessions[index].Date : DateTime.Today;
      }

      public string GetOfficeUserId() => Environment.UserName;

      public ITransactionManager GetTransactionManager() => _transactionManager ?? (_transactionManager = new TransactionManager(Database));

      /// <summary>A follow-up of a client fitted with instruments starts with their detection.</summary>
      public bool MustStartDetection()
      {
         return Database.SelectedClientId != null
                && Database.Current.Sessions.Any(s => !string.IsNullOrEmpty(s.LeftHI) || !string.IsNullOrEmpty(s.RightHI));
      }

      /// <summary>Continues a frozen session of the same client: its state, its undo / redo and its instruments.</summary>
      internal void Continue(PublicSession frozen)
      {
         _state = frozen._state;
         FittingClientId = frozen.FittingClientId;
         _transactionManager = frozen._transactionManager;
         InstrumentSession.Continue(frozen, this);
      }

      internal void Destroy()
      {
         IsFrozen = false;
         SetState(ESessionState.ESessionState_NoSession);
      }

      public void Dispose()
      {
         if (Database != null)
         {
            Database = null;
            OfficeDatabase.Release();
         }
      }
   }
}
