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

      /// <summary>The centre frequencies (Hz) of the fitting's channels, and the input level (dB SPL) of its lowest level row; rows are 20 dB apart.</summary>
      public static readonly double[] ChannelFrequencies = { 250, 500, 1000, 1500, 2000, 3000, 4000, 6000 };
      const int LowestInputLevel = 40, LevelStep = 20;

      /// <summary>The response (gain per channel at the input level) or the MPO of the side's slot (the audible one for a graph without slot); no other curve is known here.</summary>
      public Evvonex.Bl.Clientdataeditor.ICurve GetCurve(string curveType, int inputLevel)
      {
         var points = new System.Collections.Generic.List<Office.ClientRecord.Point>();
         FittingModel model = Session.Fitting;
         string slot = Slot ?? model.AudibleSlot;
         if (slot != null && model.Sides.TryGetValue(Side, out FittingModel.SideModel side) && side.Gains.ContainsKey(slot) && (curveType == "Response" || curveType == "Mpo"))
         {
            int level = System.Math.Max(0, System.Math.Min(FittingModel.Levels - 1, (int)System.Math.Round((inputLevel - LowestInputLevel) / (double)LevelStep)));
            int[,] values = curveType == "Mpo" ? side.Mpo[slot] : side.Gains[slot];
            for (int f = 0; f < FittingModel.Frequencies && f < ChannelFrequencies.Length; f++)
               points.Add(new Office.ClientRecord.Point { Frequency = ChannelFrequencies[f], Level = values[curveType == "Mpo" ? 0 : level, f] });
         }
         return new Evvonex.Bl.Clientdataeditor.Curve(points);
      }
      public void Dispose() { }
   }
}
