/*
 * Holds the slots data and caches one SlotNode per slot id, created through Child on first
 * request; the audible slot node is made once the same way. Enumeration asks the data for the
 * current slot ids and maps each through the indexer. Select is lazy, so a slot's node is created
 * only when enumeration reaches its id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evvonex.Gui.BLFacade.V01.Data;

namespace Evvonex.Gui.BLFacade.V01
{
   /// <summary>Session.Fitting.Slots: the slots data, the active and the audible slot, and each slot by id.</summary>
   public class SlotsNode : DataNode<ISlotsData>, ISlots, IEnumerable<ISlot>
   {
      private readonly Dictionary<SlotId, SlotNode> _slots = new Dictionary<SlotId, SlotNode>();
      private AudibleSlotNode _audible;

      internal SlotsNode(SessionNode session) : base(session, () => SessionNode.Factory.CreateSlotsData(session)) { }

      public AudibleSlotNode Audible => Child(ref _audible, () => new AudibleSlotNode(Session));

      IAudibleSlot ISlots.Audible => Audible;

      public bool SessionIsDisposed => Session.IsDisposed;

      /// <summary>The slots of all pages.</summary>
      public IEnumerator<ISlot> GetEnumerator() => Data.GetSlotList().Select(slotId => (ISlot)this[slotId]).GetEnumerator();

      System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();

      /// <summary>
      /// The active slot is the cached node stored under SlotId.ACTIVE, the same one the indexer
      /// returns for that id.
      /// </summary>
      public SlotNode Active => this[SlotId.ACTIVE];

      public SlotNode this[SlotId slotId]
      {
         get
         {
            if (!_slots.TryGetValue(slotId, out var node))
            {
               // A null local is passed because the node is kept in the dictionary per slot id,
               // not in a field.
               SlotNode made = null;
               _slots[slotId] = node = Child(ref made, () => new SlotNode(Session, slotId));
            }
            return node;
         }
      }
   }
}
