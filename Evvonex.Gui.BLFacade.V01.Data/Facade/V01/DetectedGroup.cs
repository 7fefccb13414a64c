using System;

namespace Evvonex.Gui.BLFacade.V01
{
   /// <summary>The group detected on one side; disposed by the caller.</summary>
   public sealed class DetectedGroup : IDisposable
   {
      public DetectedGroup(HiGroup group)
      {
         Group = group;
      }

      public HiGroup Group { get; }
      public FittingModule FittingModule => Group.FittingModule;

      public override string ToString() => Group.ToString();

      public void Dispose()
      {
      }
   }
}
