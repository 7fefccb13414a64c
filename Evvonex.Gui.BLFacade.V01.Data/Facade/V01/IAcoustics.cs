using System;
using Evvonex.Common;
using Evvonex.Gui.BLFacade.V01.Data;

namespace Evvonex.Gui.BLFacade.V01
{
   /// <summary>The acoustic options of one side, and the graph that shows them.</summary>
   public interface IAcoustics
   {
      IAcousticsData Data { get; }
      IResponseGraph Graph { get; }
      event EventHandler NodeChanged;
   }
}
