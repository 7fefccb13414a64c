// Stand-in for Evvonex.Common.PointD of the product family's common library: a point of doubles.
namespace Evvonex.Common
{
	public struct PointD
	{
		public PointD(double x, double y) { X = x; Y = y; }
		public double X { get; set; }
		public double Y { get; set; }
	}
}
