/*
 * Gives a slot's feedback data plus one response graph per side. Each is built through the factory
 * for the same slot, and the graphs use the graph type "Feedback".
 */
using Evvonex.Common;
using Evvonex.Gui.BLFacade.V01.Data;

namespace Evvonex.Gui.BLFacade.V01
{
   public class FeedbackNode : DataNode<IFeedbackData>, IFeedback
   {
      /// <summary>
      /// One GraphSideNode per side, each built from a factory call for that slot and side.
      /// </summary>
      private readonly SideNodes<GraphSideNode> _sides;

      internal FeedbackNode(SessionNode session, SlotId slotId) : base(session, () => SessionNode.Factory.CreateFeedbackData(session, slotId))
      {
         _sides = new SideNodes<GraphSideNode>(side => new GraphSideNode(session, () => SessionNode.Factory.CreateResponseGraphData(session, slotId, side, "Feedback")));
      }

      public GraphSideNode this[Side side] => _sides[side];
   }
}
