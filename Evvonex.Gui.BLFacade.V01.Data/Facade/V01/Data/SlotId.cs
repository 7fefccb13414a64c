namespace Evvonex.Gui.BLFacade.V01.Data
{
   /// <summary>
   /// A program slot: S1..S5 are the programs (numbered from 1, as the slot concept model counts
   /// them), C1..C5 the combined slots, then the active and the audible slot.
   /// </summary>
   public enum SlotId
   {
      Unknown = 0, S1 = 1, S2, S3, S4, S5, C1, C2, C3, C4, C5, ACTIVE, AUDIBLE, PROGRAM, SYSFB, Telecoil1,
      First = S1, Program1 = S1, Program6 = C1,
      NoSlot = Unknown, None = Unknown, Slot1 = S1, Slot2 = S2, Slot3 = S3, Slot4 = S4, Slot5 = S5,
      P1 = S1, P2 = S2, P3 = S3, P4 = S4, Active = ACTIVE, ActiveSlot = ACTIVE, UpperMidFreq = ACTIVE, Record = ACTIVE, Audible = AUDIBLE,
   }
}
