/*
 * Static helpers that turn business-layer values into the facade's: dates, curves read point by
 * point, boolean matrices, and the frequency and level bounds of a grid selection. A tuning
 * screen's grid bands and input levels come from an ITuningTypeHelper.
 */
using System;
using System.Collections.Generic;
using Evvonex.Common;
using Evvonex.Gui.Common;
using Evvonex.Bl.Clientdataeditor;
using Evvonex.Bl.Fitting.Slotconceptcontrol.Tuningcontrol;

namespace Evvonex.Gui.BLFacade.V01
{
   /// <summary>Conversions from business-layer values to the facade's: dates, curves, matrices, selections.</summary>
   public static class Convert
   {
      /// <summary>The grids of a tuning screen.</summary>
      public enum GridType { Standard, Gains, Response, Mpo, Mpos, Reduced }

      /// <summary>Names and frequency bands of one tuning screen.</summary>
      public interface ITuningTypeHelper
      {
         TuningType TuningType { get; }
         string TuningControlManagerName { get; }
         string MpoGridControlName { get; }
         string MpoViewName { get; }
         string ResponseGridControlName { get; }
         string ResponseViewName { get; }
         string GridControlName(string node);
         string ViewName(string node);
         int[] GridFrequenciesMin { get; }
         int[] GridFrequenciesMax { get; }
         int[] InputLevels { get; }
      }

      /// <summary>A date as the screens show it; no date (DateTime.MinValue) is an empty string.</summary>
      public static string Date(DateTime date)
      {
         return date == DateTime.MinValue ? "" : date.ToShortDateString();
      }

      public static CurveData Curve(ICurve curve)
      {
         // A null curve counts as zero points and gives an empty CurveData, e.g. no frequencies
         // and no values.
         int count = curve?.Count() ?? 0;
         var frequencies = new double[count];
         var values = new double[count];
         for (int i = 0; i < count; i++)
         {
            frequencies[i] = curve.GetFrequency(i);
            values[i] = curve.GetValue(i);
         }
         return new CurveData(frequencies, values);
      }

      public static Matrix<bool> BooleanMatrix(IBooleanMatrix matrix)
      {
         // The frame is used only for the dimensions and is disposed afterwards; rows are level
         // ranges and columns frequency ranges, and values are read from the matrix itself.
         using (var frame = matrix.GetFrame())
         {
            var result = new Matrix<bool>(frame.GetLevelRangeCount(), frame.GetFrequencyRangeCount());
            for (int l = 0; l < result.RowCount; l++)
               for (int f = 0; f < result.ColCount; f++)
                  result[l, f] = matrix.GetValue(l, f);
            return result;
         }
      }

      /// <summary>The frequency and level bounds of the selected cells (rows are input levels, columns bands).</summary>
      public static SelectionBounds SelectionBounds(ITuningTypeHelper helper, GridType gridType, Matrix<bool> selection)
      {
         // A null helper or selection returns Empty.
         SelectionBounds result = Evvonex.Common.SelectionBounds.Empty;
         if (helper == null || selection == null)
         {
            return result;
         }
         for (int l = 0; l < selection.RowCount; l++)
         {
            // Columns beyond the band table are skipped. GridFrequenciesMax is assumed to be at
            // least as long as GridFrequenciesMin.
            for (int f = 0; f < selection.ColCount && f < helper.GridFrequenciesMin.Length; f++)
            {
               if (selection[l, f])
               {
                  // Rows beyond InputLevels count as level 0.
                  int level = l < helper.InputLevels.Length ? helper.InputLevels[l] : 0;
                  // Example: cells (0,1) and (1,2) with bands 250/500/1000 to 500/1000/2000 and
                  // levels 50/65 add 500–1000 at 50 and 1000–2000 at 65, joined by the | operator.
                  result |= new SelectionBounds(helper.GridFrequenciesMin[f], helper.GridFrequenciesMax[f], level, level);
               }
            }
         }
         return result;
      }
   }
}
