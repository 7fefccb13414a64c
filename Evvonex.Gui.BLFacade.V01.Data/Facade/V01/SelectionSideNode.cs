/*
 * Represents one side of a light session such as the selection. It carries the providers chosen by
 * its owner and builds acoustics and a response graph for that side on first request. The
 * instrument is the one passed in, or the session's own instrument for the side when none was
 * passed.
 */
using System;
using Evvonex.Common;
using Evvonex.Gui.BLFacade;
using Evvonex.Gui.BLFacade.V01.Data;

namespace Evvonex.Gui.BLFacade.V01
{
   public class SelectionSideNode : Node, ISelectionSide
   {
      private readonly AcousticOptionsEditorProviderType _provider;
      private readonly GraphViewProviderType _graphProvider;
      private readonly Side _side;
      private readonly InstrumentNode _instrument;
      private AcousticsNode _acoustics;
      private ResponseGraphNode _graph;

      internal SelectionSideNode(SessionNode session, AcousticOptionsEditorProviderType provider, GraphViewProviderType graphProvider, Side side, InstrumentNode instrument) : base(session)
      {
         // May be null. Instrument then falls back to the session side's instrument on every read.
         _instrument = instrument;
         _provider = provider;
         _graphProvider = graphProvider;
         _side = side;
      }

      /// <summary>The instrument of this side: the flow's own where it has one (the one chosen in the selection), else the session's.</summary>
      public InstrumentNode Instrument => _instrument ?? Session[_side].Instrument;

      public IAcoustics Acoustics => Child(ref _acoustics, () => new AcousticsNode(Session, _provider, _graphProvider, _side));
      /// <summary>
      /// The graph data is made for this node's graph provider and side, with the fixed string
      /// "Selection" also passed to the factory.
      /// </summary>
      public IResponseGraph Graph => Child(ref _graph, () => new ResponseGraphNode(Session, () => SessionNode.Factory.CreateResponseGraphData(Session, _graphProvider, _side, "Selection")));
   }
}
