/*
 * Exposes one slot and side of the proposals. HasData and the no-data reason are read straight
 * from the data on each call, and nothing is cached here.
 */
using System;
using Evvonex.Common;
using Evvonex.Gui.BLFacade.V01.Data;

namespace Evvonex.Gui.BLFacade.V01
{
   public class ProposalSlotSideNode : DataNode<IProposalSlotSideData>, IProposalSlotSide
   {
      internal ProposalSlotSideNode(SessionNode session, SlotId slotId, Side side) : base(session, () => SessionNode.Factory.CreateProposalSlotSideData(session, slotId, side)) { }

      public bool HasData => Data.HasData;

      public Evvonex.Localization.Token? ReasonForNoDataAvailable => Data.ReasonForNoDataAvailable;
   }
}
