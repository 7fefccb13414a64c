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

namespace Evvonex.Bl.Fitting.Graphviewprovider
{
   public interface IGraphView : IDisposable
   {
      /// <summary>A curve of the graph by its type name, at an input level (dB SPL) where the curve depends on it; empty when the graph has none.</summary>
      Evvonex.Bl.Clientdataeditor.ICurve GetCurve(string curveType, int inputLevel);
   }
}
