using System;
using Evvonex.Common;
using Evvonex.Gui.BLFacade.V01.Data;

namespace Evvonex.Gui.BLFacade.V01
{
   public class SlotSideNode : DataNode<ISlotSideData>, ISlotSide
   {
      internal SlotSideNode(SessionNode session, SlotId slotId, Side side) : base(session, () => SessionNode.Factory.CreateSlotSideData(session, slotId, side)) { }
   }
}
