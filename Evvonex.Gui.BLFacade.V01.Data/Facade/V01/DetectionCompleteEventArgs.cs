using System;

namespace Evvonex.Gui.BLFacade.V01
{
   /// <summary>The group detection has ended; the fitting module it found to start.</summary>
   public class DetectionCompleteEventArgs : EventArgs
   {
      public DetectionCompleteEventArgs(FittingModule fittingModule)
      {
         FittingModule = fittingModule;
      }

      public FittingModule FittingModule { get; }
   }
}
