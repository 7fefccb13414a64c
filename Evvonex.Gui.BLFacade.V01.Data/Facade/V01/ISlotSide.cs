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
      /// <summary>Whether and how the slot side can be reset may have changed.</summary>
      event EventHandler ResetChanged;
   }
}
