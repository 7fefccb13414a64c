// Stand-in for Evvonex.Gui.Reports.V01.ReportGraphData of the report library: what the reports need to know of the open audiometry screens.
namespace Evvonex.Gui.Reports.V01
{
	public static class ReportGraphData
	{
		public static bool IsInsituMeasurementActive { get; set; }
		public static bool IsStandaloneAudiogramEditorActive { get; set; }
	}
}
