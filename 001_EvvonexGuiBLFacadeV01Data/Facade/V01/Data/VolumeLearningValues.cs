namespace Evvonex.Gui.BLFacade.V01.Data
{
   /// <summary>The learned volume of one slot side and its limits.</summary>
   public class VolumeLearningValues
   {
      public double Value { get; set; }
      public double Lower { get; set; }
      public double Upper { get; set; }
   }
}
