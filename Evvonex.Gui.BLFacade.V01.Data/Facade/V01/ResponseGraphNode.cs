/*
 * A data node for a response graph, whose data is made by whatever function its creator passes in.
 */
using System;
using Evvonex.Common;
using Evvonex.Gui.BLFacade.V01.Data;

namespace Evvonex.Gui.BLFacade.V01
{
   public class ResponseGraphNode : DataNode<IResponseGraphData>, IResponseGraph
   {
      internal ResponseGraphNode(SessionNode session, Func<IResponseGraphData> create) : base(session, create) { }
   }
}
