// Stand-in for Evvonex.Gui.Common.Dynamic.DynamicPageConfiguration of the GUI framework: which bands a page of an instrument family shows. No page configuration ships, so every band is shown.
using System.Collections.Generic;

namespace Evvonex.Gui.Common.Dynamic
{
	public static class DynamicPageConfiguration
	{
		public static List<T> FilterBandsByPageConfiguration<T>(string hiFamilyName, List<T> bands, string pageName) where T : IBand
			=> new List<T>(bands);
	}
}
