namespace Evvonex.Gui.BLFacade.V01.Data
{
   /// <summary>The groups of slots: the user programs (S1..S5) and the technical ones (C1..C5).</summary>
   public enum SlotGroup
   {
      User,
      Technical
   }
}
