// Stand-in for Evvonex.Vcl.Common.ChartType of the GUI framework: how a chart draws its points.
namespace Evvonex.Vcl.Common
{
	public enum ChartType
	{
		BarChart,
		LineChart,
		BarGraph = BarChart,
	}
}
