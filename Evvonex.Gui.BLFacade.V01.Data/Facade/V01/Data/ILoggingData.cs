/*
 * Tells which logging displays and buttons to show, and reads or toggles data logging.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using Evvonex.Common;
using Evvonex.Localization;
using Evvonex.Gui.Common;

namespace Evvonex.Gui.BLFacade.V01.Data
{
   /// <summary>The facade of LoggingData, as the presenters read it.</summary>
   public interface ILoggingData : IBaseData
   {
      bool DisplayLoggingVisible { get; }
      bool DisplayVCAdjustButtonVisible { get; }
      bool DisplayFeedbackRiskButtonVisible { get; }
      bool DisplayFineTuningProposalButtonVisible { get; }
      bool DisplayInputDependentVCButtonVisible { get; }
      bool DisplayLoopGainFeedbackButtonVisible { get; }
      bool DisplayUsageDurationButtonVisible { get; }
      /// <summary>
      /// CanEnableLogging is to be checked before SetLoggingEnabled.
      /// </summary>
      bool CanEnableLogging { get; }
      /// <summary>
      /// A nullable Token, so logging info may be absent.
      /// </summary>
      Token? LoggingInfo { get; }
      bool GetLoggingEnabled();
      bool SetLoggingEnabled(bool enabled);
   }
}
