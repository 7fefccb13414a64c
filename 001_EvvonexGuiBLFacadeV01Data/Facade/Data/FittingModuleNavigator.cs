using Evvonex.Bl.Fittingmodulenavigator;

namespace Evvonex.Gui.BLFacade.V01.Data
{
   /// <summary>The fitting module navigator of the business layer, as the session holds it.</summary>
   internal class FittingModuleNavigator : BaseData, IFittingModuleNavigator
   {
      internal FittingModuleNavigator(SessionNode session) : base(session) { }

      internal Evvonex.Bl.Fittingmodulenavigator.IFittingModuleNavigator BlFittingModuleNavigator => (Evvonex.Bl.Fittingmodulenavigator.IFittingModuleNavigator)SessionData.BlFittingModuleNavigator;
   }
}
