/*
 * Presents one logging period: its start and end dates as strings, the VC adjust range, and slot
 * bands for environment, VC adjust, feedback and input-dependent VC.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using Evvonex.Common;
using Evvonex.Localization;
using Evvonex.Gui.Common;

namespace Evvonex.Gui.BLFacade.V01.Data
{
   /// <summary>The facade of LoggingPeriodData, as the presenters read it.</summary>
   public interface ILoggingPeriodData : IBaseData
   {
      string StartDate { get; }
      string EndDate { get; }
      /// <summary>
      /// VCAdjustMin and VCAdjustMax bound the VC adjust values.
      /// </summary>
      double VCAdjustMin { get; }
      double VCAdjustMax { get; }
      ISingleGroupBand EnvironmentSlotsBand { get; }
      ISingleGroupBand VCAdjustSlotsBand { get; }
      ISingleGroupBand VCAdjustByInputSlotsBand { get; }
      ISingleGroupBand FeedbackSlotsBand { get; }
      ISingleGroupBand InputDependentVCSlotsBand { get; }
   }
}
