// Stand-in for the instrument half of the business layer (connection controller, detection,
// selection, acoustic options, graph views, HI transfer, client interactive, REM fit, module
// navigator): declarations only. The working stand-in reaches the instruments through Fusion.
using System;
using System.Collections.Specialized;
using Evvonex.Common;

namespace Evvonex.Bl.Fittingmodulenavigator
{
   /// <summary>The business layer's fitting module navigator; what it finds is offered by IModuleDetection.</summary>
   public interface IFittingModuleNavigator : IDisposable { }
}
