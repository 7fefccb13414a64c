using System;

namespace Evvonex.Gui.BLFacade.V01
{
   /// <summary>A REM value was entered for a frequency; no value clears it.</summary>
   public class RemValueChangedEventArgs : EventArgs
   {
      public RemValueChangedEventArgs(double frequency, int? value)
      {
         Frequency = frequency;
         Value = value;
      }

      public double Frequency { get; }
      public int? Value { get; }
   }
}
