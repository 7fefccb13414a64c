// Stand-in for the real-ear measurement equipment the REM fit measures with (a device, not rebuilt): its probe
// microphone finds the unaided ear as the open-ear model it keeps (the open-ear gain of an average adult ear canal)
// and the aided ear as that open ear plus the gains the instrument plays (the program's current tuning in the fitting),
// once the instrument answers through Fusion.
using Evvonex.Bl.Instruments;
using Evvonex.Common;

namespace Evvonex.Bl.Fitting
{
   internal static class RemEquipment
   {
      /// <summary>The open-ear gain (dB) at the fitting's channel frequencies (GraphView.ChannelFrequencies).</summary>
      static readonly double[] OpenEar = { 0, 1, 3, 5, 12, 15, 13, 4 };

      /// <summary>The real-ear unaided gain per channel.</summary>
      public static double[] MeasureUnaided() => (double[])OpenEar.Clone();

      /// <summary>The real-ear aided gain [level, channel] of a program: the unaided gain plus the gains [level, channel] it
      /// plays; null when the instrument does not answer.</summary>
      public static double[,] MeasureAided(Side side, int[,] played, double[] unaided)
      {
         if (!HiSystem.IsConnected(side) || !HiSystem.IsOpen(side) || !HiSystem.TryWrite(() => HiSystem.Reach(side))) return null;
         var aided = new double[FittingModel.Levels, FittingModel.Frequencies];
         for (int l = 0; l < FittingModel.Levels; l++)
            for (int f = 0; f < FittingModel.Frequencies; f++) aided[l, f] = unaided[f] + played[l, f];
         return aided;
      }
   }
}
