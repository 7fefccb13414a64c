/*
 * Client-interactive data node; each side gets a graph node built from session response-graph data
 * tagged "ClientInteractive".
 */
using Evvonex.Common;
using Evvonex.Gui.BLFacade.V01.Data;

namespace Evvonex.Gui.BLFacade.V01
{
   /// <summary>Session.Fitting.ClientInteractive: the problem / solution data, and per side the response graph it shows.</summary>
   public class ClientInteractiveNode : DataNode<IClientInteractiveDataInternal>
   {
      private readonly SideNodes<GraphSideNode> _sides;

      internal ClientInteractiveNode(SessionNode session) : base(session, () => SessionNode.Factory.CreateClientInteractiveData(session))
      {
         _sides = new SideNodes<GraphSideNode>(side => new GraphSideNode(session, () => SessionNode.Factory.CreateResponseGraphData(session, GraphViewProviderType.Session, side, "ClientInteractive")));
      }

      public GraphSideNode this[Side side] => _sides[side];
   }
}
