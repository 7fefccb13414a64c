// Stand-in for the cursor of the business layer's audiogram editor (Evvonex.Bl.Clientdataeditor): the
// grid point where the next audiogram point goes.
using System;
using System.Linq;
using Evvonex.Basetype;

namespace Evvonex.Bl.Clientdataeditor
{
   public class Cursor : ICursor
   {
      private double _frequency = 1000;
      private double _level;
      private bool _valid = true;

      public bool IsObjectValid() => _valid;

      internal void Invalidate() => _valid = false;

      public double GetCursorFrequency() => _frequency;
      public double GetCursorLevel() => _level;

      /// <summary>Moves to the point if it lies on the grid.</summary>
      public bool Set(double frequency, double level)
      {
         if (!AudiogramGrid.Contains(frequency, level))
         {
            return false;
         }
         _frequency = frequency;
         _level = level;
         Moved?.Invoke(this, EventArgs.Empty);
         return true;
      }

      public IPoint Snap(double frequency, double level) => new Point(AudiogramGrid.SnapFrequency(frequency), AudiogramGrid.SnapLevel(level));

      private int FrequencyIndex => Array.IndexOf(AudiogramGrid.Frequencies, _frequency);

      public bool CanIncreaseFrequency() => FrequencyIndex < AudiogramGrid.Frequencies.Length - 1;
      public bool CanDecreaseFrequency() => FrequencyIndex > 0;
      public bool CanIncreaseLevel() => _level + AudiogramGrid.LevelStep <= AudiogramGrid.MaximumLevel;
      public bool CanDecreaseLevel() => _level - AudiogramGrid.LevelStep >= AudiogramGrid.MinimumLevel;

      public bool IncreaseFrequency() => CanIncreaseFrequency() && Set(AudiogramGrid.Frequencies[FrequencyIndex + 1], _level);
      public bool DecreaseFrequency() => CanDecreaseFrequency() && Set(AudiogramGrid.Frequencies[FrequencyIndex - 1], _level);
      public bool IncreaseLevel() => CanIncreaseLevel() && Set(_frequency, _level + AudiogramGrid.LevelStep);
      public bool DecreaseLevel() => CanDecreaseLevel() && Set(_frequency, _level - AudiogramGrid.LevelStep);

      public event EventHandler Moved;

      public void Dispose()
      {
      }
   }
}
