// Stand-in for a curve of the business layer (Evvonex.Bl.Clientdataeditor): points in frequency order.
using System.Collections.Generic;
using System.Linq;
using Evvonex.Bl.Office;

namespace Evvonex.Bl.Clientdataeditor
{
   public class Curve : ICurve
   {
      private readonly List<ClientRecord.Point> _points;

      public Curve(IEnumerable<ClientRecord.Point> points)
      {
         _points = points.OrderBy(p => p.Frequency).ToList();
      }

      public int Count() => _points.Count;
      public double GetFrequency(int index) => _points[index].Frequency;
      public double GetValue(int index) => _points[index].Level;

      public void Dispose()
      {
      }
   }
}
