// Stand-in for Evvonex.AudioGraph.Common.CurveData of the audio-graph library (a plain drawing of curves): the points of a curve (X: frequency in Hz, Y: level).
namespace Evvonex.AudioGraph.Common
{
	public class CurveData
	{
		public CurveData(double[] xValues, double[] yValues) { XValues = xValues ?? new double[0]; YValues = yValues ?? new double[0]; }
		public static CurveData Empty => new CurveData(null, null);
		public double[] XValues { get; }
		public double[] YValues { get; }
	}
}
