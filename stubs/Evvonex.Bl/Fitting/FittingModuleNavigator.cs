// Stand-in for the business layer's fitting module navigator (Evvonex.Bl.Fittingmodulenavigator): the facade
// only holds it.
using Evvonex.Bl.Fittingmodulenavigator;

namespace Evvonex.Bl.Fitting
{
   internal class FittingModuleNavigatorComponent : IFittingModuleNavigatorComponent, IFittingModuleNavigator
   {
      public IFittingModuleNavigator GetFittingModuleNavigator() => this;
      public void Dispose() { }
   }
}
