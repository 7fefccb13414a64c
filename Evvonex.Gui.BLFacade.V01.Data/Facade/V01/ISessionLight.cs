using System;
using Evvonex.Common;

namespace Evvonex.Gui.BLFacade.V01
{
   /// <summary>A session or one of its flows (detection, selection) as the graphs and pages see it: its sides and per side the instrument and acoustics.</summary>
   public interface ISessionLight
   {
      Sides AvailableSides { get; }
      ISessionSide this[Side side] { get; }
      event EventHandler NodeChanged;
   }
}
