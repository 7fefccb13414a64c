/*
 * Forwards undo and redo of session changes to the business layer's transaction manager. It
 * re-raises that manager's Changed event as its own. Undo and redo run inside an updater scope.
 * Undo and redo lists come back as plain string ids, which this class wraps.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evvonex.Bl.Sessionmanager;
using Evvonex.Common;
using Evvonex.Gui.Common;

namespace Evvonex.Gui.BLFacade.V01.Data
{
   /// <summary>
   /// Undo and redo of the session's changes over the business layer's transaction manager. Each
   /// list entry is a transaction by the action id it was started with.
   /// </summary>
   internal class TransactionManagerData : BaseData, ITransactionManagerData
   {
      private class Transaction : ITransaction
      {
         /// <summary>
         /// Holds only the action id; ToString returns it so lists can show it directly.
         /// </summary>
         public Transaction(string actionId) { ActionId = actionId; }
         public string ActionId { get; }
         public override string ToString() => ActionId;
      }

      internal TransactionManagerData(SessionNode session) : base(session)
      {
         // Removed on dispose, but only while the session data is still alive.
         BlTransactionManager.Changed += BlTransactionManager_Changed;
      }

      private ITransactionManager BlTransactionManager => SessionData.BlTransactionManager;

      public void StartTransaction(string actionId) => BlTransactionManager.StartTransaction(actionId);

      /// <summary>A transaction for a user action; the framework already joins actions that follow within the timeout into one.</summary>
      public void StartTransaction(string description, string actionId, int timeoutInMiliseconds)
      {
         // Description and timeout reach only the log; only the action id goes to the business
         // layer.
         Log.DebugFlow("TransactionManagerData.StartTransaction({0}, {1}, {2} ms)", description, actionId, timeoutInMiliseconds);
         BlTransactionManager.StartTransaction(actionId);
      }
      public void EndTransaction() => BlTransactionManager.EndTransaction();
      public void TakeIntermediateSnapshot() => BlTransactionManager.TakeIntermediateSnapshot();
      public bool CanUndo => BlTransactionManager.CanUndo();
      public bool CanRedo => BlTransactionManager.CanRedo();

      /// <summary>
      /// count is passed through unchecked; the updater scope brackets the business layer's
      /// changes.
      /// </summary>
      public void Undo(int count)
      {
         using (GetUpdater())
         {
            BlTransactionManager.Undo(count);
         }
      }

      public void Redo(int count)
      {
         using (GetUpdater())
         {
            BlTransactionManager.Redo(count);
         }
      }

      public void Reset() => BlTransactionManager.Reset();
      /// <summary>
      /// Rebuilt on each read with new Transaction objects, so two reads never share instances.
      /// </summary>
      public IList<ITransaction> UndoList => BlTransactionManager.GetUndoList().Cast<string>().Select(id => (ITransaction)new Transaction(id)).ToList();
      public IList<ITransaction> RedoList => BlTransactionManager.GetRedoList().Cast<string>().Select(id => (ITransaction)new Transaction(id)).ToList();

      public string ActiveUndoGroupId
      {
         get { return BlTransactionManager.GetActiveUndoGroupId(); }
         set { BlTransactionManager.SetActiveUndoGroupId(value); }
      }

      private void BlTransactionManager_Changed(object sender, EventArgs e) => RaiseChanged();

      protected override void DoDisposeManagedResources()
      {
         if (!SessionData.IsDisposed)
         {
            // Skipped once the session data is disposed, because BlTransactionManager is read from
            // it.
            BlTransactionManager.Changed -= BlTransactionManager_Changed;
         }
         base.DoDisposeManagedResources();
      }
   }
}
