namespace Evvonex.Gui.BLFacade.V01
{
   /// <summary>The curves of a response graph that are asked for by type (the business layer's curve type names).</summary>
   public enum BLCurveType
   {
      Response,
      Target,
      Mpo,
      CriticalGain,
      MaximumCriticalGain,
      PerformanceLimit,
      ResponseSnapshot,
      MpoSnapshot,
      SafeGainLimitSnapshot,
      RemFitPredicted,
      RemFitMeasuredReag1,
      RemFitMeasuredReag1Signal,
      RemFitMeasuredReag2Signal,
      FrequencyCompressionSource,
      FrequencyCompressionTarget1,
      FrequencyCompressionTarget2,
      FrequencyCompressionTarget3
   }
}
