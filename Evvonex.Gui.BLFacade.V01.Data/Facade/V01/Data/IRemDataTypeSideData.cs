/*
 * Declares what presenters read of one REM data type on one side: the measurement conditions,
 * frequencies, level and range bounds, and the predicted and client-specific values and curves.
 * Only Source and MeasuredMeasurementConditionIndex can be set; every other member is read only.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using Evvonex.Common;
using Evvonex.Localization;
using Evvonex.Gui.Common;

namespace Evvonex.Gui.BLFacade.V01.Data
{
   /// <summary>The facade of RemDataTypeSideData, as the presenters read it.</summary>
   public interface IRemDataTypeSideData : IBaseData
   {
      RemDataType Type { get; }
      Side Side { get; }
      RemDataSource Source { get; set; }
      IList<Token> MeasurementConditions { get; }
      int MeasuredMeasurementConditionIndex { get; set; }
      Token PredictedMeasurementCondition { get; }
      string ClientSpecificRemDataModificationDate { get; }
      IList<double> Frequencies { get; }
      IList<double> RequiredFrequencies { get; }
      double MinimumLevel { get; }
      double MaximumLevel { get; }
      double MinimumRangeValue { get; }
      double MaximumRangeValue { get; }
      /// <summary>
      /// The predicted values use the read-only IRemDataValuesConst, while the client-specific
      /// values use IRemDataValues.
      /// </summary>
      IRemDataValuesConst ValuesPredicted { get; }
      IRemDataValues ValuesClientSpecific { get; }
      CurveData CurvePredicted { get; }
      CurveData CurveClientSpecific { get; }
      bool DataAreValid { get; }
   }
}
