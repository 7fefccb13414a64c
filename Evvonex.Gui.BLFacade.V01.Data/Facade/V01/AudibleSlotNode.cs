/*
 * Audible slot node whose per-side child nodes are built for the same session.
 */
using Evvonex.Common;
using Evvonex.Gui.BLFacade.V01.Data;

namespace Evvonex.Gui.BLFacade.V01
{
   public class AudibleSlotNode : DataNode<IAudibleSlotData>, IAudibleSlot
   {
      private readonly SideNodes<AudibleSlotSideNode> _sides;

      internal AudibleSlotNode(SessionNode session) : base(session, () => SessionNode.Factory.CreateAudibleSlotData(session))
      {
         _sides = new SideNodes<AudibleSlotSideNode>(side => new AudibleSlotSideNode(session, side));
      }

      public AudibleSlotSideNode this[Side side] => _sides[side];
   }
}
