using System;
using Evvonex.Common;

namespace Evvonex.Gui.BLFacade.V01.Data
{
   /// <summary>An effect the slot side does not have: no state can be set.</summary>
   internal class MissingEffect : IEffectInternal
   {
      internal MissingEffect(Side side, SlotId slotId, string name)
      {
         Side = side;
         SlotId = slotId;
         Name = name;
      }

      public string Name { get; }
      public Side Side { get; }
      public SlotId SlotId { get; }
      public bool IsObjectValid => false;
      public bool CanSetState(string stateName) => false;
      public bool SetState(string stateName) => false;
      public event EventHandler ActiveStateChanged { add { } remove { } }
   }
}
