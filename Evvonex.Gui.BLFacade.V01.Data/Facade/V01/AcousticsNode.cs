/*
 * Node for one side's acoustics data from a chosen provider, with a lazily built response graph
 * for the same side tagged "Acoustics".
 */
using System;
using Evvonex.Common;
using Evvonex.Gui.BLFacade;
using Evvonex.Gui.BLFacade.V01.Data;

namespace Evvonex.Gui.BLFacade.V01
{
   public class AcousticsNode : DataNode<IAcousticsData>, IAcoustics
   {
      private readonly GraphViewProviderType _graphProvider;
      private readonly Side _side;
      private ResponseGraphNode _graph;

      internal AcousticsNode(SessionNode session, AcousticOptionsEditorProviderType provider, GraphViewProviderType graphProvider, Side side)
         : base(session, () => SessionNode.Factory.CreateAcousticsData(session, provider, side))
      {
         _graphProvider = graphProvider;
         _side = side;
      }

      /// <summary>
      /// The graph uses the graph provider and side captured in the constructor.
      /// </summary>
      public IResponseGraph Graph => Child(ref _graph, () => new ResponseGraphNode(Session, () => SessionNode.Factory.CreateResponseGraphData(Session, _graphProvider, _side, "Acoustics")));
   }
}
