using System;
using Evvonex.Common;

namespace Evvonex.Gui.BLFacade.V01.Data
{
   /// <summary>One effect of one slot side: its name and the state it is set to.</summary>
   public interface IEffectInternal
   {
      string Name { get; }
      Side Side { get; }
      SlotId SlotId { get; }
      bool IsObjectValid { get; }
      bool CanSetState(string stateName);
      bool SetState(string stateName);
      event EventHandler ActiveStateChanged;
   }
}
