using System;
using Evvonex.Gui.BLFacade.V01.Data;

namespace Evvonex.Gui.BLFacade.V01
{
   /// <summary>One side of a node that shows a response graph per side (the feedback, the audible slot).</summary>
   public class GraphSideNode : Node
   {
      private readonly Func<IResponseGraphData> _create;
      private ResponseGraphNode _graph;

      internal GraphSideNode(SessionNode session, Func<IResponseGraphData> create) : base(session)
      {
         _create = create;
      }

      public IResponseGraph Graph => Child(ref _graph, () => new ResponseGraphNode(Session, _create));
   }
}
