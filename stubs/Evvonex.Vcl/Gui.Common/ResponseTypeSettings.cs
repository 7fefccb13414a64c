// Stand-in for Evvonex.Gui.Common.ResponseTypeSettings of the GUI framework: the titles and units
// of a graph for one response type.
using Evvonex.Localization;

namespace Evvonex.Gui.Common
{
	public class ResponseTypeSettings
	{
		public Token GraphTitle { get; set; }
		public Token XAxisTitle { get; set; }
		public Token XAxisUnit { get; set; }
		public Token YAxisTitle { get; set; }
		public Token YAxisUnit { get; set; }
	}
}
