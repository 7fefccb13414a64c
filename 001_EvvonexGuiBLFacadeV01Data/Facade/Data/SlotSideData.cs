using Evvonex.Common;

namespace Evvonex.Gui.BLFacade.V01.Data
{
   /// <summary>One side of one slot: its effects, made by the slot.</summary>
   internal class SlotSideData : BaseData, ISlotSideData
   {
      private ISlotSideEffectsData _effects;

      internal SlotSideData(SessionNode session, SlotId slotId, Side side) : base(session)
      {
         SlotId = slotId;
         Side = side;
         _effects = ((IEffectsDataCreator)session.Fitting.Slots[slotId].Data).CreateSlotSideEffectsData(side);
      }

      public SlotId SlotId { get; }
      public Side Side { get; }
      public ISlotSideEffectsData Effects => _effects;

      protected override void DoDisposeManagedResources()
      {
         DisposeSafely(ref _effects);
         base.DoDisposeManagedResources();
      }
   }
}
