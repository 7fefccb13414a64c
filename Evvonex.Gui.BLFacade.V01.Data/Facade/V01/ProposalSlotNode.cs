/*
 * Gives one proposal slot its data and a node per side, built on first request. HasData is true as
 * soon as any of the session's available sides reports data.
 */
using System.Linq;
using System;
using Evvonex.Common;
using Evvonex.Gui.BLFacade.V01.Data;

namespace Evvonex.Gui.BLFacade.V01
{
   public class ProposalSlotNode : DataNode<IProposalSlotData>
   {
      private readonly SideNodes<ProposalSlotSideNode> _sides;

      internal ProposalSlotNode(SessionNode session, SlotId slotId) : base(session, () => SessionNode.Factory.CreateProposalSlotData(session, slotId))
      {
         // A side's node is built the first time that side is indexed and kept, so repeated
         // indexing returns the same node.
         _sides = new SideNodes<ProposalSlotSideNode>(side => new ProposalSlotSideNode(session, slotId, side));
      }

      public IProposalSlotSide this[Side side] => _sides[side];

      /// <summary>Whether a side of the session has proposals.</summary>
      public bool HasData => Session.AvailableSides.Any(side => this[side].HasData);
   }
}
