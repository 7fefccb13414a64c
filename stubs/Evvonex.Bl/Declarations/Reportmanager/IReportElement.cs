// Stand-in for the business layer's report manager (Evvonex.Bl.Reportmanager): the tree of report
// elements of the current session.
using System;
using System.Collections.Specialized;
using Evvonex.Service.Componentmanager;

namespace Evvonex.Bl.Reportmanager
{
   public interface IReportElement : IDisposable
   {
      bool IsObjectValid(); string GetId(); new EReportElementType GetType(); string GetValue(); bool IsVisible();
      StringCollection GetChildIdList(); IReportElement GetChild(string id);
   }
}
