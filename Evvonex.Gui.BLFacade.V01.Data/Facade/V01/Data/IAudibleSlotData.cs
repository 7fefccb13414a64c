/*
 * Declares what presenters read of the audible slot's demonstration mode: whether it exists,
 * whether it can start now, and a flow controller for it.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using Evvonex.Common;
using Evvonex.Localization;
using Evvonex.Gui.Common;

namespace Evvonex.Gui.BLFacade.V01.Data
{
   /// <summary>The facade of AudibleSlotData, as the presenters read it.</summary>
   public interface IAudibleSlotData : IBaseData
   {
      bool HasDemonstrationMode { get; }
      bool CanStartDemonstrationMode { get; }
      IFlowController GetDisposableDemonstrationModeFlowController();
   }
}
