using System;

namespace Evvonex.Gui.BLFacade.V01
{
   /// <summary>One side (or both) of the simple tuning screen: its controls by name.</summary>
   public interface ITuning1Side
   {
      ITuningControl Volume { get; }
      ITuningControl Sound { get; }
      ITuningControl OwnVoice { get; }
      ITuningControl Mpo { get; }
      ITuningControl this[string controlName] { get; }
      event EventHandler NodeChanged;
      event EventHandler ChildChanged;
   }
}
