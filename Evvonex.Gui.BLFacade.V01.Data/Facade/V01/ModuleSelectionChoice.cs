namespace Evvonex.Gui.BLFacade.V01
{
   /// <summary>How to start when the module found in NOAH and the chosen one differ; no choice (0) starts none.</summary>
   public enum ModuleSelectionChoice
   {
      StartWithNewFitting = 1,
      ContinueWithNoahData = 2
   }
}
