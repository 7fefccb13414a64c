// Stand-in for a point of the business layer's base types (Evvonex.Basetype).
using Evvonex.Basetype;

namespace Evvonex.Bl.Clientdataeditor
{
   public class Point : IPoint
   {
      private readonly double _x;
      private readonly double _y;

      public Point(double x, double y)
      {
         _x = x;
         _y = y;
      }

      public double GetX() => _x;
      public double GetY() => _y;

      public void Dispose()
      {
      }
   }
}
