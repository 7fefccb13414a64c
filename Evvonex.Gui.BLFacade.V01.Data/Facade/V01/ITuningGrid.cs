using System;
using Evvonex.Common;
using Evvonex.Gui.BLFacade.V01.Data;

namespace Evvonex.Gui.BLFacade.V01
{
   /// <summary>A tuning grid node (response or MPO) of one side.</summary>
   public interface ITuningGrid
   {
      ITuningGridData Data { get; }
      ITuningSide Parent { get; }
      bool SessionIsDisposed { get; }
      event EventHandler NodeChanged;
   }
}
