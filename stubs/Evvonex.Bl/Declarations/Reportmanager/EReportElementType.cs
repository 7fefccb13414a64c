// Stand-in for the business layer's report manager (Evvonex.Bl.Reportmanager): the tree of report
// elements of the current session.
using System;
using System.Collections.Specialized;
using Evvonex.Service.Componentmanager;

namespace Evvonex.Bl.Reportmanager
{
   public enum EReportElementType { Report, Part, Element }
}
