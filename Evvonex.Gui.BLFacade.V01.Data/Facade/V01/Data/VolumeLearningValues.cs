using System.Collections.Generic;

namespace Evvonex.Gui.BLFacade.V01.Data
{
   /// <summary>The learned volume changes of one side: per slot the change, its limits, and since when it was learned.</summary>
   public class VolumeLearningValues
   {
      public IList<double> Deltas { get; } = new List<double>();
      public double Min { get; set; }
      public double Max { get; set; }
      public string StartDate { get; set; }
   }
}
