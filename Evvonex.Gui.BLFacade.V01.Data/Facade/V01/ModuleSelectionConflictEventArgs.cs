using System;

namespace Evvonex.Gui.BLFacade.V01
{
   /// <summary>The module found in NOAH and the chosen one differ; the listener sets the choice.</summary>
   public class ModuleSelectionConflictEventArgs : EventArgs
   {
      public ModuleSelectionChoice ModuleSelectionChoice { get; set; }
   }
}
