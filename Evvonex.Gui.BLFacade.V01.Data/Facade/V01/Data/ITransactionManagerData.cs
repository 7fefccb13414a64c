/*
 * Groups session changes into transactions, opened by StartTransaction and closed by
 * EndTransaction, and steps through them by a count with Undo and Redo. UndoList and RedoList
 * expose the recorded ITransaction entries.
 */
using System.Collections.Generic;
using Evvonex.Gui.Common;

namespace Evvonex.Gui.BLFacade.V01.Data
{
   /// <summary>Undo and redo of the session's changes, grouped in transactions.</summary>
   public interface ITransactionManagerData : IBaseData
   {
      void StartTransaction(string actionId);
      /// <summary>
      /// This overload adds a description and a timeout given in milliseconds.
      /// </summary>
      void StartTransaction(string description, string actionId, int timeoutInMiliseconds);
      void EndTransaction();
      void TakeIntermediateSnapshot();
      bool CanUndo { get; }
      bool CanRedo { get; }
      void Undo(int count);
      void Redo(int count);
      void Reset();
      IList<ITransaction> UndoList { get; }
      IList<ITransaction> RedoList { get; }
      string ActiveUndoGroupId { get; set; }
   }
}
