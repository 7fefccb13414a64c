/*
 * Carries one slot's logged statistics as plain settable properties: names, availability, five
 * charts, feedback likelihood, time spent in wind noise, and volume control changes per day.
 */
using System.Collections.Generic;
using Evvonex.Localization;

namespace Evvonex.Gui.BLFacade.V01.Data
{
   /// <summary>The logged statistics of one program slot, as charts.</summary>
   public class LoggingSlotData
   {
      /// <summary>One chart: its points by label, its title and axis formats.</summary>
      public class ChartData
      {
         public IDictionary<Token, double> Points { get; } = new Dictionary<Token, double>();
         public Token TitleText { get; set; }
         public Token ToolTipFormat { get; set; }
         public Token YAxisFormat { get; set; }
         public double YLower { get; set; }
         public double YUpper { get; set; }
      }

      public Token SlotName { get; set; }
      public Token SlotContentName { get; set; }
      public bool IsAvailable { get; set; }
      /// <summary>
      /// Every chart starts as an empty ChartData, so readers find an instance unless a caller
      /// assigns null.
      /// </summary>
      public ChartData EnvironmentUsage { get; set; } = new ChartData();
      public ChartData EnvironmentVCAdjust { get; set; } = new ChartData();
      public ChartData FeedbackHistogram { get; set; } = new ChartData();
      public ChartData LoopGainFeedbackHistogram { get; set; } = new ChartData();
      public ChartData InputDependentVCHistogram { get; set; } = new ChartData();
      /// <summary>
      /// The likelihood token is nullable, while the percent beside it is a plain double.
      /// </summary>
      public Token? FeedbackLikelyhood { get; set; }
      public double FeedbackLikelyhoodPercent { get; set; }
      /// <summary>
      /// Pairs with TimeInWindNoise, because a double cannot itself be absent.
      /// </summary>
      public bool HasTimeInWindNoise { get; set; }
      public double TimeInWindNoise { get; set; }
      public double VCChangesPerDay { get; set; }
   }
}
