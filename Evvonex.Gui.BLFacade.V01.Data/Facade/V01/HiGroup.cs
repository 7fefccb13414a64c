namespace Evvonex.Gui.BLFacade.V01
{
   /// <summary>A group of instruments the module navigator knows, with the fitting module it is fitted in.</summary>
   public class HiGroup
   {
      public HiGroup(string id, int category, HiGroupType type, FittingModule fittingModule)
      {
         Id = id;
         Category = category;
         Type = type;
         FittingModule = fittingModule;
      }

      public string Id { get; }
      public int Category { get; }
      public HiGroupType Type { get; }
      public FittingModule FittingModule { get; }

      public override string ToString() => Id;
   }
}
