// Stand-in for the business layer's session manager (Evvonex.Bl.Sessionmanager): the public session,
// its state, the end-session control and flow, product info and the transaction manager (undo / redo).
using System;
using System.Collections.Specialized;
using Evvonex.Service.Componentmanager;

namespace Evvonex.Bl.Sessionmanager
{
   public interface IEndSessionFlow : Evvonex.Flowcontroller.IFlowService
   {
      bool NeedsWizard(); int GetMaxPasswordLength(); bool HasPasswordExpirationDate(); DateTime GetPasswordExpirationDate(); bool SetPassword(string password1, string password2);
   }
}
