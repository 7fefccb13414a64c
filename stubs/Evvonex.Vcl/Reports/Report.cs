// Stand-in for Evvonex.Gui.Reports.V01.Report of the report library: a report the user can pick: its name, the presenter class that makes it and the token of its title.
namespace Evvonex.Gui.Reports.V01
{
	public class Report
	{
		public string Name { get; set; }
		public string ClassName { get; set; }
		public string TokenId { get; set; }
	}
}
