// Stand-in for the business layer's office session manager (Evvonex.Bl.Officesessionmanager): the
// office database of clients and their sessions, with .nha import / export.
using System;
using System.Collections.Specialized;
using Evvonex.Basetype;
using Evvonex.Service.Componentmanager;

namespace Evvonex.Bl.Officesessionmanager
{
   public interface ISessionOverview : IDisposable { string GetComment(); DateTime GetDate(); string GetSelection(ESide side); }
}
