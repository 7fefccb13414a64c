using System.Collections.Generic;
using System.Linq;
using Evvonex.Common;

namespace Evvonex.Gui.BLFacade
{
   /// <summary>A curve as (frequency, value) points, in frequency order.</summary>
   public class CurveData
   {
      public CurveData(IEnumerable<PointD> points)
      {
         Points = points.ToList().AsReadOnly();
      }

      public static CurveData Empty => new CurveData(new PointD[0]);

      public IList<PointD> Points { get; }

      public bool IsEmpty => Points.Count == 0;

      public override string ToString() => string.Join(" ", Points.Select(p => p.X + ":" + p.Y));
   }
}
