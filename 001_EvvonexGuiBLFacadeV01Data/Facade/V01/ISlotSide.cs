using System;
using Evvonex.Common;
using Evvonex.Gui.BLFacade.V01.Data;

namespace Evvonex.Gui.BLFacade.V01
{
   /// <summary>One side of one slot.</summary>
   public interface ISlotSide
   {
      ISlotSideData Data { get; }
      event EventHandler NodeChanged;
   }
}
