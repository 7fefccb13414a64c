namespace Evvonex.Gui.BLFacade.V01
{
   /// <summary>The fitting module to start for the detected instruments.</summary>
   public enum FittingModule { None, Client, Prefitting, EasyFit, Dsl, BlockModuleWithInvalidData }
}
