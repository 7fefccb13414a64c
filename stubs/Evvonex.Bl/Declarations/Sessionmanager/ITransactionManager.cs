// Stand-in for the business layer's session manager (Evvonex.Bl.Sessionmanager): the public session,
// its state, the end-session control and flow, product info and the transaction manager (undo / redo).
using System;
using System.Collections.Specialized;
using Evvonex.Service.Componentmanager;

namespace Evvonex.Bl.Sessionmanager
{
   public interface ITransactionManager : IDisposable
   {
      void StartTransaction(string actionId); void EndTransaction(); void TakeIntermediateSnapshot();
      bool CanUndo(); bool CanRedo(); void Undo(int count); void Redo(int count); void Reset();
      StringCollection GetUndoList(); StringCollection GetRedoList(); string GetActiveUndoGroupId(); void SetActiveUndoGroupId(string id);
      event EventHandler Changed;
   }
}
