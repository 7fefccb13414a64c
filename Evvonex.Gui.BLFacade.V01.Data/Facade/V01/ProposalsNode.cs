/*
 * Holds the proposals data and caches one ProposalSlotNode per slot id, created through Child on
 * first request.
 */
using System;
using System.Collections.Generic;
using Evvonex.Gui.BLFacade.V01.Data;

namespace Evvonex.Gui.BLFacade.V01
{
   /// <summary>Session.Fitting.Logging.Proposals: the fine-tuning proposals, [slot] per slot and [slot][side] per side.</summary>
   public class ProposalsNode : DataNode<IProposalsData>, IProposals
   {
      private readonly Dictionary<SlotId, ProposalSlotNode> _slots = new Dictionary<SlotId, ProposalSlotNode>();

      internal ProposalsNode(SessionNode session) : base(session, () => SessionNode.Factory.CreateProposalsData(session)) { }

      public ProposalSlotNode this[SlotId slotId]
      {
         get
         {
            if (!_slots.TryGetValue(slotId, out var node))
            {
               // A null local is passed because the node is kept per key in the dictionary, not in
               // a field. Later reads of the same slot id return the cached node.
               ProposalSlotNode made = null;
               _slots[slotId] = node = Child(ref made, () => new ProposalSlotNode(Session, slotId));
            }
            return node;
         }
      }
   }
}
