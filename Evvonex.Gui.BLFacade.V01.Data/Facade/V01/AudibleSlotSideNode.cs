using Evvonex.Common;
using Evvonex.Gui.BLFacade.V01.Data;

namespace Evvonex.Gui.BLFacade.V01
{
   /// <summary>Session.Fitting.Slots.Audible[side]: the slot audible on that side, its side data and its response graph.</summary>
   public class AudibleSlotSideNode : GraphSideNode
   {
      private readonly Side _side;

      internal AudibleSlotSideNode(SessionNode session, Side side)
         : base(session, () => SessionNode.Factory.CreateResponseGraphData(session, session.Fitting.Slots.Data.GetAudibleSlotId(side), side, "Response"))
      {
         _side = side;
      }

      public SlotId SlotId => Session.Fitting.Slots.Data.GetAudibleSlotId(_side);

      public ISlotSideData Data => Session.Fitting.Slots[SlotId][_side].Data;
   }
}
