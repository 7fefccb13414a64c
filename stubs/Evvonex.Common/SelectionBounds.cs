// Stand-in for Evvonex.Common.SelectionBounds of the product family's common library: the
// frequency and level range a tuning selection covers. Level 0 stands for the MPO row.
using System;

namespace Evvonex.Common
{
	public class SelectionBounds
	{
		public SelectionBounds(double frequencyMin, double frequencyMax, int levelMin, int levelMax)
		{
			FrequencyMin = frequencyMin;
			FrequencyMax = frequencyMax;
			LevelMin = levelMin;
			LevelMax = levelMax;
		}

		private SelectionBounds() { IsEmpty = true; }

		public static SelectionBounds Empty => new SelectionBounds();

		public double FrequencyMin { get; }
		public double FrequencyMax { get; }
		public int LevelMin { get; }
		public int LevelMax { get; }
		public bool IsEmpty { get; }

		public bool IncludesLevel(int level) => !IsEmpty && level >= LevelMin && level <= LevelMax;

		/// <summary>The smallest bounds that hold both.</summary>
		public static SelectionBounds operator |(SelectionBounds a, SelectionBounds b)
		{
			if (a == null || a.IsEmpty) return b;
			if (b == null || b.IsEmpty) return a;
			return new SelectionBounds(Math.Min(a.FrequencyMin, b.FrequencyMin), Math.Max(a.FrequencyMax, b.FrequencyMax),
				Math.Min(a.LevelMin, b.LevelMin), Math.Max(a.LevelMax, b.LevelMax));
		}
	}
}
