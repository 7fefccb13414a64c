/*
 * Carries a detection progress percentage to DetectionProgress handlers.
 */
using System;

namespace Evvonex.Gui.BLFacade.V01
{
   public class DetectionProgressEventArgs : EventArgs
   {
      public DetectionProgressEventArgs(int percent)
      {
         // The value is stored as given, with no range check.
         Percent = percent;
      }

      public int Percent { get; }
   }
}
