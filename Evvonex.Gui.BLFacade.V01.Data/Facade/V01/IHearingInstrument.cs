using System;
using Evvonex.Gui.BLFacade.V01.Data;

namespace Evvonex.Gui.BLFacade.V01
{
   /// <summary>Session[side].Instrument: the hearing instrument of a side, whether it is there, and its effects.</summary>
   public interface IHearingInstrument
   {
      IInstrumentDataInternal Data { get; }
      bool IsAvailable { get; }
      IInstrumentEffectsData Effects { get; }
      event EventHandler NodeChanged;
   }
}
