// Stand-in for the business layer's transaction manager (Evvonex.Bl.Sessionmanager): undo and redo of
// the session's changes to the client and to the fitting of its instruments, as snapshots taken when a transaction
// starts and ends, of which undo and redo set back only their own step's change; a transaction that changed nothing is not kept.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Evvonex.Bl.Fitting;
using Evvonex.Bl.Instruments;
using Evvonex.Bl.Office;

namespace Evvonex.Bl.Sessionmanager
{
   public class TransactionManager : ITransactionManager
   {
      private class Transaction
      {
         public string Id;
         public string Group;
         public ClientRecord Before;
         public ClientRecord After;
         public FittingModel.Snapshot FittingBefore, FittingAfter;
      }

      private readonly OfficeDatabase _database;
      private readonly List<Transaction> _undo = new List<Transaction>();
      private readonly List<Transaction> _redo = new List<Transaction>();
      private Transaction _open;
      private string _activeGroup;

      internal TransactionManager(OfficeDatabase database)
      {
         _database = database;
      }

      public void StartTransaction(string actionId)
      {
         if (_open == null)
         {
            _open = new Transaction { Id = actionId, Group = _activeGroup, Before = _database.Current.Clone(), FittingBefore = InstrumentSession.Current.TakeSnapshot() };
         }
      }

      public void EndTransaction()
      {
         if (_open == null)
         {
            return;
         }
         _open.After = _database.Current.Clone();
         _open.FittingAfter = InstrumentSession.Current.TakeSnapshot();
         // a step that changed nothing is no step: the redo list stays
         if (!_open.After.SameAs(_open.Before) || (_open.FittingBefore == null ? _open.FittingAfter != null : !_open.FittingBefore.SameAs(_open.FittingAfter)))
         {
            _undo.Insert(0, _open);
            _redo.RemoveAll(InGroup(_redo).ToList().Contains);
         }
         _open = null;
         Changed?.Invoke(this, EventArgs.Empty);
      }

      /// <summary>Closes the open transaction and opens the next under the same action.</summary>
      public void TakeIntermediateSnapshot()
      {
         if (_open != null)
         {
            string id = _open.Id;
            EndTransaction();
            StartTransaction(id);
         }
      }

      private IEnumerable<Transaction> InGroup(List<Transaction> list) => list.Where(t => _activeGroup == null || t.Group == _activeGroup);

      public bool CanUndo() => _open == null && InGroup(_undo).Any();

      public bool CanRedo() => _open == null && InGroup(_redo).Any();

      /// <summary>The client a step was made on, by its number: an undo or redo changes no other client.</summary>
      private ClientRecord Client(string id) => _database.Current.Id == id ? _database.Current : _database.Find(id);

      public void Undo(int count)
      {
         for (int i = 0; i < count && CanUndo(); i++)
         {
            var transaction = InGroup(_undo).First();
            _undo.Remove(transaction);
            _redo.Insert(0, transaction);
            Client(transaction.Before.Id)?.CopyFrom(transaction.Before, transaction.After);
            transaction.FittingBefore?.Restore(transaction.FittingAfter);
         }
         _database.RaiseCurrentChanged();
         Changed?.Invoke(this, EventArgs.Empty);
      }

      public void Redo(int count)
      {
         for (int i = 0; i < count && CanRedo(); i++)
         {
            var transaction = InGroup(_redo).First();
            _redo.Remove(transaction);
            _undo.Insert(0, transaction);
            Client(transaction.After.Id)?.CopyFrom(transaction.After, transaction.Before);
            transaction.FittingAfter?.Restore(transaction.FittingBefore);
         }
         _database.RaiseCurrentChanged();
         Changed?.Invoke(this, EventArgs.Empty);
      }

      public void Reset()
      {
         _undo.Clear();
         _redo.Clear();
         _open = null;
         Changed?.Invoke(this, EventArgs.Empty);
      }

      private StringCollection Ids(List<Transaction> list)
      {
         var ids = new StringCollection();
         ids.AddRange(InGroup(list).Select(t => t.Id).ToArray());
         return ids;
      }

      public StringCollection GetUndoList() => Ids(_undo);

      public StringCollection GetRedoList() => Ids(_redo);

      public string GetActiveUndoGroupId() => _activeGroup;

      public void SetActiveUndoGroupId(string id)
      {
         _activeGroup = id;
         Changed?.Invoke(this, EventArgs.Empty);
      }

      public event EventHandler Changed;

      public void Dispose()
      {
      }
   }
}
