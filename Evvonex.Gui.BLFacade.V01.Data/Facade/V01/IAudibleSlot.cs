using System;
using Evvonex.Common;
using Evvonex.Gui.BLFacade.V01.Data;

namespace Evvonex.Gui.BLFacade.V01
{
   /// <summary>Session.Fitting.Slots.Audible: the slot the client hears, and per side that slot and its response graph.</summary>
   public interface IAudibleSlot
   {
      IAudibleSlotData Data { get; }
      AudibleSlotSideNode this[Side side] { get; }
      event EventHandler NodeChanged;
   }
}
