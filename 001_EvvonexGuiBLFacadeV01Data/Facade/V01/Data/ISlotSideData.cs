using Evvonex.Common;

namespace Evvonex.Gui.BLFacade.V01.Data
{
   /// <summary>One side of one slot: its effects.</summary>
   public interface ISlotSideData : IBaseData
   {
      SlotId SlotId { get; }
      Side Side { get; }
      ISlotSideEffectsData Effects { get; }
   }
}
