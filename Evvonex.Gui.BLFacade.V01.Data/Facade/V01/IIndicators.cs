using System;
using Evvonex.Gui.BLFacade.V01.Data;

namespace Evvonex.Gui.BLFacade.V01
{
   /// <summary>Session.Fitting["AudibleIndicators"] / ["VisualIndicators"]: the indicators of the instruments.</summary>
   public interface IIndicators
   {
      IIndicatorsData Data { get; }
      bool IsAvailable { get; }
      event EventHandler NodeChanged;
   }
}
