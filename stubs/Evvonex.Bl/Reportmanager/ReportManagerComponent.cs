// Stand-in for the business layer's report manager component (Evvonex.Bl.Reportmanager).
using Evvonex.Bl.Sessionmanager;

namespace Evvonex.Bl.Reportmanager
{
   public class ReportManagerComponent : IReportManagerComponent
   {
      public IReportManager GetReportManager(IPublicSession session) => new ReportManager((PublicSession)session);

      public void Dispose()
      {
      }
   }
}
