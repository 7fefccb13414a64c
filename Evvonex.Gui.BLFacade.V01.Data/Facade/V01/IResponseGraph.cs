/*
 * Wraps IResponseGraphData as a node with a NodeChanged event.
 */
using System;
using Evvonex.Common;
using Evvonex.Gui.BLFacade.V01.Data;

namespace Evvonex.Gui.BLFacade.V01
{
   /// <summary>A response graph node.</summary>
   public interface IResponseGraph
   {
      IResponseGraphData Data { get; }
      event EventHandler NodeChanged;
   }
}
