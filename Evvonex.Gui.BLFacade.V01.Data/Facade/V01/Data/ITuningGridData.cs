/*
 * Represents a tuning grid as matrices of values, compression ratios and cell states, plus a
 * settable bool matrix for the selection. IsValidSelection lets a caller test a matrix before
 * assigning it to Selection. SelectionBounds accompanies the selection.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using Evvonex.Common;
using Evvonex.Localization;
using Evvonex.Gui.Common;

namespace Evvonex.Gui.BLFacade.V01.Data
{
   /// <summary>The facade of TuningGridData, as the presenters read it.</summary>
   public interface ITuningGridData : IBaseData
   {
      string ToString();
      bool IsAvailable { get; }
      bool IsValidSelection(Matrix<bool> selection);
      SelectionBounds SelectionBounds { get; }
      Matrix<bool> Selection { get; set; }
      Matrix< int > Values { get; }
      Matrix< double > CompressionRatios { get; }
      Matrix<Evvonex.Bl.Fitting.Slotconceptcontrol.Tuningcontrol.TuningGridCellState> States { get; }
   }
}
