namespace Evvonex.Gui.BLFacade.V01.Data
{
   /// <summary>Finds which fitting module fits the detected instruments.</summary>
   public interface IFittingModuleNavigator : IBaseData
   {
   }
}
