using System;

namespace Evvonex.Gui.BLFacade.V01
{
   /// <summary>One side (or both) of a tuning screen: its grids and controls.</summary>
   public interface ITuningSide : ITuning1Side
   {
      ITuning Parent { get; }
      ITuningControl TuningControl { get; }
      ITuningGrid ResponseGrid { get; }
      ITuningGrid MpoGrid { get; }
      ITuningControl LoudSounds { get; }
      ITuningControl SoftSounds { get; }
      ITuningControl OtherVoices { get; }
   }
}
