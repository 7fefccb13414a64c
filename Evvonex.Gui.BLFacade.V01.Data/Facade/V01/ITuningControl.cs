/*
 * Wraps ITuningControlData as a node with a NodeChanged event.
 */
using System;
using Evvonex.Common;
using Evvonex.Gui.BLFacade.V01.Data;

namespace Evvonex.Gui.BLFacade.V01
{
   /// <summary>A tuning control node.</summary>
   public interface ITuningControl
   {
      ITuningControlData Data { get; }
      event EventHandler NodeChanged;
   }
}
