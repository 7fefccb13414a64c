/*
 * Adds canceler, margin and threshold bands to dynamic data, with feedback minimizing and
 * measuring per side.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using Evvonex.Common;
using Evvonex.Localization;
using Evvonex.Gui.Common;

namespace Evvonex.Gui.BLFacade.V01.Data
{
   /// <summary>The facade of FeedbackData, as the presenters read it.</summary>
   public interface IFeedbackData : IDynamicData
   {
      ISidesBand FeedbackCancelers { get; }
      ISidesBand SafetyMargins { get; }
      ISidesBand ThresholdSources { get; }
      /// <summary>
      /// CanMinimizeFeedback and CanMeasureFeedback take the same Sides as their action members, so
      /// the UI can test first.
      /// </summary>
      bool CanMinimizeFeedback(Sides sides);
      bool MinimizeFeedback(Sides sides);
      bool CanMeasureFeedback(Sides sides);
      /// <summary>
      /// Two separate methods hand out the normal and the easy-fit flow controller.
      /// </summary>
      IFlowController GetDisposableFlowController(Sides sides);
      IFlowController GetDisposableEasyFitFlowController(Sides sides);
   }
}
