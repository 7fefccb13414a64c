// Stand-in for the business layer's report manager (Evvonex.Bl.Reportmanager): the reports of the
// current session, built from the selected client's data: the client report (personal data and
// sessions) and the audiogram report (the client's name and the session's audiogram points).
using System.Collections.Specialized;
using System.Linq;
using Evvonex.Bl.Office;
using Evvonex.Bl.Sessionmanager;
using Evvonex.Gui.BLFacade;

namespace Evvonex.Bl.Reportmanager
{
   public class ReportManager : IReportManager
   {
      public const string ClientReport = "ID_REPORT_CLIENT";
      public const string AudiogramReport = "ID_REPORT_AUDIOGRAM";

      private readonly PublicSession _session;

      internal ReportManager(PublicSession session)
      {
         _session = session;
      }

      private ClientRecord Client => _session.Database.Current;

      public bool IsObjectValid() => _session.Database != null;

      public StringCollection GetReportIdList()
      {
         var ids = new StringCollection();
         ids.AddRange(new[] { ClientReport, AudiogramReport });
         return ids;
      }

      /// <summary>The client report is shown for a selected client; the audiogram report always, naming its client when one is
      /// selected; without an audiogram it has no curves.</summary>
      public StringCollection GetVisibleReportIdList()
      {
         var ids = new StringCollection();
         if (_session.Database.SelectedClientId != null)
         {
            ids.Add(ClientReport);
         }
         ids.Add(AudiogramReport);
         return ids;
      }

      public IReportElement GetReport(string id)
      {
         var report = new ReportElement(id, EReportElementType.Report, "", GetVisibleReportIdList().Contains(id));
         if (id == ClientReport)
         {
            foreach (var field in Client.Fields.Where(f => !string.IsNullOrEmpty(f.Value)))
            {
               report.Add(new ReportElement(field.Name, EReportElementType.Element, field.Value, true));
            }
            report.Add(new ReportElement("BirthDate", EReportElementType.Element, Client.BirthDate.ToShortDateString(), true));
            var sessions = new ReportElement("Sessions", EReportElementType.Report, "", Client.Sessions.Count > 0);
            foreach (var session in Client.Sessions)
            {
               sessions.Add(new ReportElement(session.Date.ToString("s"), EReportElementType.Element, session.Comment, true));
            }
            report.Add(sessions);
         }
         else if (id == AudiogramReport)
         {
            report.Add(new ReportElement("Client", EReportElementType.Element, Client.Get("FirstName") + " " + Client.Get("LastName"), _session.Database.SelectedClientId != null));
            foreach (var audiogram in Client.Audiograms.Where(a => a.Source == AudiogramSource.BaseData && a.Points.Count > 0))
            {
               var curve = new ReportElement(audiogram.Side + "_" + audiogram.Type, EReportElementType.Part, "", true);
               foreach (var point in audiogram.Points.OrderBy(p => p.Frequency))
               {
                  curve.Add(new ReportElement(point.Frequency.ToString(), EReportElementType.Element, point.Level.ToString(), true));
               }
               report.Add(curve);
            }
         }
         else
         {
            return null;
         }
         return report;
      }

      public void Dispose()
      {
      }
   }
}
