using System;
using Evvonex.Common;
using Evvonex.Gui.BLFacade;
using Evvonex.Gui.BLFacade.V01.Data;

namespace Evvonex.Gui.BLFacade.V01
{
   /// <summary>Session.RemFit[side]: the REUG, REAG and applied-fit graphs of one side.</summary>
   public class RemFitSideNode : Node
   {
      private readonly Side _side;
      private ResponseGraphNode _reug;
      private ResponseGraphNode _reag;
      private ResponseGraphNode _apply;

      internal RemFitSideNode(SessionNode session, Side side) : base(session)
      {
         _side = side;
      }

      public IResponseGraph ReugGraph => Child(ref _reug, () => Graph("RemFitReug"));
      public IResponseGraph ReagGraph => Child(ref _reag, () => Graph("RemFitReag"));
      public IResponseGraph RemFitApplyGraph => Child(ref _apply, () => Graph("RemFitApply"));

      /// <summary>A graph of the REM fit, changed by each step of it (the measured curves and the target).</summary>
      private ResponseGraphNode Graph(string graphType)
      {
         var graph = new ResponseGraphNode(Session, () => SessionNode.Factory.CreateResponseGraphData(Session, GraphViewProviderType.Session, _side, graphType));
         Session.RemFit.NodeChanged += (sender, e) => graph.Data.RaiseChanged();
         return graph;
      }
   }
}
