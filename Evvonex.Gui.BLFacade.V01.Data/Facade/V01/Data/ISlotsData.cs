/*
 * Holds the slot lists and the settings shared across slots. The active slot, program linking and
 * side coupling can each be set, and each has its own change event. Slot lists can be taken per
 * page, per group or for all slots, and flags say which copy, swap, delete and assignment actions
 * are currently allowed.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using Evvonex.Common;
using Evvonex.Localization;
using Evvonex.Gui.Common;

namespace Evvonex.Gui.BLFacade.V01.Data
{
   /// <summary>The facade of SlotsData, as the presenters read it.</summary>
   public interface ISlotsData : IBaseData
   {
      SlotId ActiveSlot { get; set; }
      event EventHandler ActiveSlotChanged;
      int PageCount { get; }
      IList<SlotId> GetSlotList(int pageIndex);
      IList<SlotId> GetSlotList(SlotGroup group);
      IList<SlotId> GetSlotList();
      bool ProgramsAreLinked { get; set; }
      event EventHandler ProgramsAreLinkedChanged;
      IList<SlotId> AffectedSlotIds { get; }
      bool SidesAreCoupled { get; set; }
      /// <summary>
      /// SidesAreCoupled is the overall setting, while this method answers for one slot, as
      /// ISlotData.SidesAreReallyCoupled does.
      /// </summary>
      bool GetSidesAreReallyCoupled(SlotId slotId);
      event EventHandler SidesAreCoupledChanged;
      bool ApplySlotContentAssignment();
      bool CanCopySlots { get; }
      bool CanSwapSlots { get; }
      bool CanDeleteSlots { get; }
      bool CanChangeProgramAssignment { get; }
      string GetAudibleSlotName(Side side);
      SlotId GetAudibleSlotId(Side side);
   }
}
