// Stand-in for a session overview of the office session manager (Evvonex.Bl.Officesessionmanager).
using System;
using Evvonex.Basetype;
using Evvonex.Bl.Office;

namespace Evvonex.Bl.Officesessionmanager
{
   public class SessionOverview : ISessionOverview
   {
      private readonly SessionRecord _session;

      public SessionOverview(SessionRecord session)
      {
         _session = session;
      }

      public string GetComment() => _session.Comment ?? "";
      public DateTime GetDate() => _session.Date;
      public string GetSelection(ESide side) => (side == ESide.ESideLeft ? _session.LeftHI : _session.RightHI) ?? "";

      public void Dispose()
      {
      }
   }
}
