using System;
using Evvonex.Common;
using Evvonex.Gui.BLFacade.V01.Data;

namespace Evvonex.Gui.BLFacade.V01
{
   /// <summary>A tuning screen of a slot: its data, both sides together, and each side.</summary>
   public interface ITuning : ISideProvider<ITuningSide>
   {
      ITuningData Data { get; }
      ITuningSide Both { get; }
      ITuningSide this[Sides sides] { get; }
      event EventHandler NodeChanged;
      event EventHandler ChildChanged;
   }
}
