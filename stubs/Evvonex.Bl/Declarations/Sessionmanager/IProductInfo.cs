// Stand-in for the business layer's session manager (Evvonex.Bl.Sessionmanager): the public session,
// its state, the end-session control and flow, product info and the transaction manager (undo / redo).
using System;
using System.Collections.Specialized;
using Evvonex.Service.Componentmanager;

namespace Evvonex.Bl.Sessionmanager
{
   public interface IProductInfo : IDisposable
   {
      string GetMarketingFamily(); string GetMarketingName(); string GetSerialNumber(); bool IsFlexInstrument();
   }
}
