using System;
using Evvonex.Common;
using Evvonex.Gui.BLFacade.V01.Data;

namespace Evvonex.Gui.BLFacade.V01
{
   /// <summary>Session.Detection / Session.Selection: the flow's data, its sides, and per side its acoustics.</summary>
   public interface ISessionLight<T> where T : class, IBaseData
   {
      T Data { get; }
      Sides AvailableSides { get; }
      ISelectionSide this[Side side] { get; }
      event EventHandler NodeChanged;
   }
}
