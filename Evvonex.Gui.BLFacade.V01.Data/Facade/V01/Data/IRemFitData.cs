/*
 * Declares the REM fitting data that presenters read: the flow controller, a modification date per
 * side, the calculation models with the selected index, the input signal types and levels, and the
 * sides.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using Evvonex.Common;
using Evvonex.Localization;
using Evvonex.Gui.Common;

namespace Evvonex.Gui.BLFacade.V01.Data
{
   /// <summary>The facade of RemFitData, as the presenters read it.</summary>
   public interface IRemFitData : IBaseData
   {
      IRemFitFlowController GetFlowController();
      string GetReugModifiedDate(Side side);
      IList<Token> CalculationModelList { get; }
      int GetCalculationModelIndex();
      /// <summary>
      /// Call this with an index before either setter. The second setter also takes a
      /// CalculationModelConflictResolution, and both setters report their outcome as a bool.
      /// </summary>
      bool CanSetCalculationModelIndex(int index);
      bool SetCalculationModelIndex(int index);
      bool SetCalculationModelIndex(int index, CalculationModelConflictResolution resolution);
      Token? InputSignalTypeReug { get; }
      Token? InputSignalTypeReag { get; }
      IList<Token> InputSignalLevelsReag { get; }
      bool IsAvailable { get; }
      bool CanStart { get; }
      Sides AvailableSides { get; }
   }
}
