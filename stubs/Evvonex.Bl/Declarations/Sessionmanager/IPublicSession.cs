// Stand-in for the business layer's session manager (Evvonex.Bl.Sessionmanager): the public session,
// its state, the end-session control and flow, product info and the transaction manager (undo / redo).
using System;
using System.Collections.Specialized;
using Evvonex.Service.Componentmanager;

namespace Evvonex.Bl.Sessionmanager
{
   public interface IPublicSession : IDisposable
   {
      ESessionState GetState(); event EventHandler StateChanged;
      bool CanStartFitting(); bool StartFitting(); bool CanReInitializeFitting(); bool ReInitializeFitting(); event EventHandler CanStartFittingChanged;
      IEndSessionControl GetEndSessionControl(); int GetMaxCommentSize(); DateTime GetOfficeSessionDate(); string GetOfficeUserId();
      ITransactionManager GetTransactionManager(); bool MustStartDetection();
   }
}
