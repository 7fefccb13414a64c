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

      /// <summary>The response (gain per channel at the input level) or the MPO of the side's slot (the audible one for a graph
      /// without slot), and for the REM-fit graphs the open-ear model (RemFitPredicted), the measured unaided
      /// (RemFitMeasuredReag1) and aided (RemFitMeasuredReag1Signal) gains and the aided target (Target).</summary>
      public Evvonex.Bl.Clientdataeditor.ICurve GetCurve(string curveType, int inputLevel)
      {
         var points = new System.Collections.Generic.List<Office.ClientRecord.Point>();
         FittingModel model = Session.Fitting;
         string slot = Slot ?? model.AudibleSlot;
         int level = System.Math.Max(0, System.Math.Min(FittingModel.Levels - 1, (int)System.Math.Round((inputLevel - LowestInputLevel) / (double)LevelStep)));
         model.Sides.TryGetValue(Side, out FittingModel.SideModel rem);
         if ((GraphType ?? "").StartsWith("RemFit") && (curveType.StartsWith("RemFit") && curveType != "RemFitMeasuredReag2Signal" || curveType == "Target"))
         {
            double[] unaided = curveType == "RemFitPredicted" ? RemEquipment.MeasureUnaided() : rem?.Reug;
            for (int f = 0; unaided != null && f < FittingModel.Frequencies; f++)
            {
               double value = curveType == "RemFitMeasuredReag1Signal" ? rem.Reag?[level, f] ?? double.NaN
                            : curveType == "Target" ? (rem.RemTarget == null ? double.NaN : unaided[f] + rem.RemTarget[level, f]) : unaided[f];
               if (!double.IsNaN(value)) points.Add(new Office.ClientRecord.Point { Frequency = ChannelFrequencies[f], Level = value });
            }
         }
         else if (slot != null && rem != null && rem.Gains.ContainsKey(slot) && (curveType == "Response" || curveType == "Mpo"))
         {
            int[,] values = curveType == "Mpo" ? rem.Mpo[slot] : rem.Gains[slot];
            for (int f = 0; f < FittingModel.Frequencies && f < ChannelFrequencies.Length; f++)
               points.Add(new Office.ClientRecord.Point { Frequency = ChannelFrequencies[f], Level = values[curveType == "Mpo" ? 0 : level, f] });
         }
         return new Evvonex.Bl.Clientdataeditor.Curve(points);
      }
      public void Dispose() { }
   }
}
