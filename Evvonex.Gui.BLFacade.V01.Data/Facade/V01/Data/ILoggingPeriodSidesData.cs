/*
 * Presents logging statistics for a period's sides. It covers availability, which displays to show
 * or enable, wearing, reboot and change counts as tokens, and slot usage and usage duration
 * charts. It also lists each slot's data.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using Evvonex.Common;
using Evvonex.Localization;
using Evvonex.Gui.Common;

namespace Evvonex.Gui.BLFacade.V01.Data
{
   /// <summary>The facade of LoggingPeriodSidesData, as the presenters read it.</summary>
   public interface ILoggingPeriodSidesData : IBaseData
   {
      LoggingAvailability Availability { get; }
      bool DisplayProgramChangeStatsVisible { get; }
      bool DisplayProgramChangeStatsEnabled { get; }
      bool DisplayVCAdjustStatsVisible { get; }
      bool DisplayVCAdjustStatsEnabled { get; }
      bool DisplayVCAdjustGraphVisible { get; }
      /// <summary>
      /// Gives a token reason for when VC adjust statistics are missing.
      /// </summary>
      Token ReasonForNoVCAdjust { get; }
      Token TotalWearingHours { get; }
      Token WearingHoursPerDay { get; }
      Token RebootsPerDay { get; }
      Token ProgramChangesPerDay { get; }
      Token VCChangesPerDay { get; }
      LoggingSlotData.ChartData SlotUsage { get; }
      /// <summary>
      /// HasUsageDurationHistogram is to be checked before UsageDurationHistogram is read.
      /// </summary>
      bool HasUsageDurationHistogram { get; }
      LoggingSlotData.ChartData UsageDurationHistogram { get; }
      IList<LoggingSlotData> SlotDatas { get; }
   }
}
