using System;
using Evvonex.Gui.BLFacade.V01.Data;

namespace Evvonex.Gui.BLFacade.V01
{
   /// <summary>Session.Fitting.Slots: the slots data, the active and the audible slot, and each slot by id.</summary>
   public interface ISlots
   {
      ISlotsData Data { get; }
      SlotNode Active { get; }
      IAudibleSlot Audible { get; }
      SlotNode this[SlotId slotId] { get; }
      bool SessionIsDisposed { get; }
      event EventHandler NodeChanged;
      event EventHandler ChildChanged;
   }
}
