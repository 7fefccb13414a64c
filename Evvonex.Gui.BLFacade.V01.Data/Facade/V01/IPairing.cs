using System;
using Evvonex.Gui.BLFacade.V01.Data;

namespace Evvonex.Gui.BLFacade.V01
{
   /// <summary>Session.Fitting.Controls.Pairing: the pairing of wireless accessories.</summary>
   public interface IPairing
   {
      IPairingData Data { get; }
      event EventHandler NodeChanged;
   }
}
