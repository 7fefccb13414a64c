// Stand-in for the business layer's graph view provider (Evvonex.Bl.Fitting.Graphviewprovider): a graph of one
// kind for a side (and slot) of a session's instruments.
using Evvonex.Bl.Fitting.Graphviewprovider;
using Evvonex.Bl.Instruments;
using Evvonex.Bl.Sessionmanager;
using Evvonex.Common;

namespace Evvonex.Bl.Fitting
{
   internal class GraphViewProviderComponent : IGraphViewProviderComponent
   {
      public IGraphViewProvider GetGraphViewProvider(IPublicSession session) => new GraphViewProvider(InstrumentSession.Of(session));
      public void Dispose() { }
   }

   internal class GraphViewProvider : IGraphViewProvider
   {
      readonly InstrumentSession _session;
      public GraphViewProvider(InstrumentSession session) { _session = session; }
      public IGraphView CreateGraphView(string graphType, Side side) => new GraphView(_session, graphType, side, null);
      public IGraphView CreateSlotGraphView(string graphType, Side side, string slotName) => new GraphView(_session, graphType, side, slotName);
      public void Dispose() { }
   }

   internal class GraphView : IGraphView
   {
      public readonly InstrumentSession Session;
      public readonly string GraphType, Slot;
      public readonly Side Side;
      public GraphView(InstrumentSession session, string graphType, Side side, string slot) { Session = session; GraphType = graphType; Side = side; Slot = slot; }
      public void Dispose() { }
   }
}
