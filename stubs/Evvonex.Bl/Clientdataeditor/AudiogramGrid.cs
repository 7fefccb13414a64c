// Part of the business-layer stand-in (Evvonex.Bl.Clientdataeditor): the frequencies and levels an
// audiogram point can take.
using System;
using System.Linq;

namespace Evvonex.Bl.Clientdataeditor
{
   public static class AudiogramGrid
   {
      public static readonly double[] Frequencies = { 125, 250, 500, 750, 1000, 1500, 2000, 3000, 4000, 6000, 8000 };
      public const double MinimumLevel = -10;
      public const double MaximumLevel = 120;
      public const double LevelStep = 5;

      public static double SnapFrequency(double frequency) => Frequencies.OrderBy(f => Math.Abs(Math.Log(Math.Max(frequency, 1) / f))).First();

      public static double SnapLevel(double level) => Math.Max(MinimumLevel, Math.Min(MaximumLevel, Math.Round(level / LevelStep) * LevelStep));

      public static bool Contains(double frequency, double level) => Frequencies.Contains(frequency) && level >= MinimumLevel && level <= MaximumLevel && SnapLevel(level) == level;
   }
}
