/*
 * Exposes one side's response graph to presenters: its type, slot, response type and Y range, the
 * curves drawn on it, frequency compression figures, and information on the input source. Curves
 * are obtained either by BLCurveType, with an optional input level, or through named getters.
 * ClearCache is the only member that acts rather than reads.
 */
using Evvonex.Common;
using Evvonex.Gui.Common;
using Evvonex.Localization;

namespace Evvonex.Gui.BLFacade.V01.Data
{
   /// <summary>A response graph of one side: the business-layer graph view behind it.</summary>
   public interface IResponseGraphData : IBaseData
   {
      Side Side { get; }
      string GraphType { get; }
      bool IsAvailable { get; }
      SlotId SlotId { get; }
      /// <summary>
      /// ISlotData carries the same pair of SlotId members, SlotId and SlotIdRaw.
      /// </summary>
      SlotId SlotIdRaw { get; }
      ResponseType ResponseType { get; }
      double YRangeMin { get; }
      double YRangeMax { get; }
      CurveData GetCurve(BLCurveType type);
      CurveData GetCurve(BLCurveType type, int inputLevel);
      CurveData GetResponseCurve(int inputLevel);
      CurveData GetTargetCurve(int inputLevel);
      CurveData GetMpoCurve();
      CurveData GetCriticalGainCurve();
      CurveData GetMaximumCriticalGainCurve();
      CurveData GetPerformanceLimitCurve();
      CurveData GetHtlCurve();
      CurveData GetHtlPoints();
      CurveData GetUclCurve();
      CurveData GetUclPoints();
      /// <summary>
      /// Both frequency compression getters take the frequency compression IDynamicData as input
      /// and return a nullable double, so callers must handle a missing value.
      /// </summary>
      double? GetFrequencyCompressionDestination(IDynamicData frequencyCompression);
      double? GetFrequencyCompressionIntensity(IDynamicData frequencyCompression);
      Token? NonTelephoneEarInformation { get; }
      bool NonTelephoneEarIsMuted { get; }
      Token? ResponseCurveInputSourceInformation { get; }
      void ClearCache();
   }
}
