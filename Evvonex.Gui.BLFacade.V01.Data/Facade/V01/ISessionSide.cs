using System;
using Evvonex.Common;
using Evvonex.Gui.BLFacade.V01.Data;

namespace Evvonex.Gui.BLFacade.V01
{
   /// <summary>Session[side]: the instrument of that side and its acoustics.</summary>
   public interface ISessionSide
   {
      InstrumentNode Instrument { get; }
      IAcoustics Acoustics { get; }
      event EventHandler NodeChanged;
   }
}
