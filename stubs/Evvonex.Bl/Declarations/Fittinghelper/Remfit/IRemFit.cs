// Stand-in for the instrument half of the business layer (connection controller, detection,
// selection, acoustic options, graph views, HI transfer, client interactive, REM fit, module
// navigator): declarations only. The working stand-in reaches the instruments through Fusion.
using System;
using System.Collections.Specialized;
using Evvonex.Basetype;
using Evvonex.Common;
using Evvonex.Flowcontroller;
using Evvonex.Gui.BLFacade;
using Evvonex.Gui.BLFacade.V01.Data;
using Evvonex.Service.Componentmanager;
using Evvonex.Bl.Sessionmanager;

namespace Evvonex.Bl.Fittinghelper.Remfit
{
   public interface IRemFit : IFlowService
   {
      StringCollection GetCalculationModelOptions(); string GetCalculationModelOption(); bool CanSetCalculationModelOption(string option);
      ECalculationModelConflict SetCalculationModelOption(string option, CalculationModelConflictResolution resolution);
      bool HasStartRemFit(); bool CanStartRemFit(); bool StartRemFit(); DateTime GetModifiedDate(Side side);
      Evvonex.Bl.Fitting.Graphviewprovider.IGraphView GetGraphView(string graphType, Side side);
      event EventHandler CalculationModelOptionChanged; event EventHandler CanStartRemFitChanged; event EventHandler StatusChanged;
   }
}
