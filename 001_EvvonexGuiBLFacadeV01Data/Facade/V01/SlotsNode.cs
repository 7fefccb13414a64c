using System;
using System.Collections.Generic;
using Evvonex.Gui.BLFacade.V01.Data;

namespace Evvonex.Gui.BLFacade.V01
{
   /// <summary>Session.Fitting.Slots: the slots data, the active and the audible slot, and each slot by id.</summary>
   public class SlotsNode : DataNode<ISlotsData>, ISlots
   {
      private readonly Dictionary<SlotId, SlotNode> _slots = new Dictionary<SlotId, SlotNode>();
      private AudibleSlotNode _audible;

      internal SlotsNode(SessionNode session) : base(session, () => SessionNode.Factory.CreateSlotsData(session)) { }

      public AudibleSlotNode Audible => Child(ref _audible, () => new AudibleSlotNode(Session));

      IAudibleSlot ISlots.Audible => Audible;

      public bool SessionIsDisposed => Session.IsDisposed;

      public SlotNode Active => this[SlotId.ACTIVE];

      public SlotNode this[SlotId slotId]
      {
         get
         {
            if (!_slots.TryGetValue(slotId, out var node))
            {
               SlotNode made = null;
               _slots[slotId] = node = Child(ref made, () => new SlotNode(Session, slotId));
            }
            return node;
         }
      }
   }
}
