// Stand-in for the business layer's session manager (Evvonex.Bl.Sessionmanager): the public session,
// its state, the end-session control and flow, product info and the transaction manager (undo / redo).
using System;
using System.Collections.Specialized;
using Evvonex.Service.Componentmanager;

namespace Evvonex.Bl.Sessionmanager
{
   public interface IEndSessionControl : IDisposable
   {
      bool CanSaveToHI(); bool GetSaveToHI(); void SetSaveToHI(bool value); bool GetSaveToNoah(); void SetSaveToNoah(bool value);
      string GetComment(); void SetComment(string value); bool CanStartSaveFlow(); IEndSessionFlow StartSaveFlow(); IEndSessionFlow StartRestoreFlow();
      event EventHandler Changed;
   }
}
