using System;
using Evvonex.Common;

namespace Evvonex.Gui.BLFacade.V01
{
   /// <summary>The two sides detected groups of different fitting modules; the listener sets the side whose group is used.</summary>
   public class ResolveConflictEventArgs : EventArgs
   {
      public ResolveConflictEventArgs(DetectedGroup leftDetectedGroup, DetectedGroup rightDetectedGroup)
      {
         LeftDetectedGroup = leftDetectedGroup;
         RightDetectedGroup = rightDetectedGroup;
      }

      public DetectedGroup LeftDetectedGroup { get; }
      public DetectedGroup RightDetectedGroup { get; }

      /// <summary>The side whose group is used; None blocks the fitting.</summary>
      public Side GroupToUse { get; set; }
   }
}
