/*
 * Lists report ids, either all of them or only the visible ones, returns a BfReport for an id, and
 * answers whether a single id is visible.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using Evvonex.Common;
using Evvonex.Localization;
using Evvonex.Gui.Common;

namespace Evvonex.Gui.BLFacade.V01.Data
{
   /// <summary>The facade of ReportingData, as the presenters read it.</summary>
   public interface IReportingData : IBaseData
   {
      BfReport GetReport(string reportId);
      StringCollection GetReportIdList();
      StringCollection GetVisibleReportIdList();
      bool IsReportVisible(string reportId);
      bool IsObjectValid();
   }
}
