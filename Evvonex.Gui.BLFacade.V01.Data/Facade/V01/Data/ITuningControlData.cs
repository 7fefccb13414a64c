/*
 * One tuning control: Increase and Decrease step it, with CanIncrease and CanDecrease alongside,
 * and Level and Target are integers. The grid cells it acts on are given as a bool matrix with its
 * bounds.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using Evvonex.Common;
using Evvonex.Localization;
using Evvonex.Gui.Common;

namespace Evvonex.Gui.BLFacade.V01.Data
{
   /// <summary>The facade of TuningControlData, as the presenters read it.</summary>
   public interface ITuningControlData : IBaseData
   {
      string ToString();
      bool IsAvailable { get; }
      bool CanIncrease { get; }
      bool CanDecrease { get; }
      void Increase();
      void Decrease();
      Matrix<bool> ControlSelection { get; }
      SelectionBounds ControlSelectionBounds { get; }
      int Level { get; }
      int Target { get; }
   }
}
