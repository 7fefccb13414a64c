// Stand-in for Evvonex.Gui.Common.Dynamic.DynamicPageConfiguration of the GUI framework: which bands a page of an instrument family shows,
// as DynamicPageConfiguration.xml beside the program lists them (<Page family="..." name="..."><Band id="..."/></Page>); a page it does not list shows every band.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Evvonex.Gui.Common.Dynamic
{
	public static class DynamicPageConfiguration
	{
		private static Dictionary<string, List<string>> _pages;

		public static List<T> FilterBandsByPageConfiguration<T>(string hiFamilyName, List<T> bands, string pageName) where T : IBand
		{
			if (_pages == null)
			{
				string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DynamicPageConfiguration.xml");
				_pages = File.Exists(path) ? XDocument.Load(path).Root.Elements("Page").ToDictionary(page => (string)page.Attribute("family") + "|" + (string)page.Attribute("name"),
					page => page.Elements("Band").Select(band => (string)band.Attribute("id")).ToList()) : new Dictionary<string, List<string>>();
			}
			return _pages.TryGetValue(hiFamilyName + "|" + pageName, out List<string> ids) ? bands.Where(band => ids.Contains(band.Id)).ToList() : new List<T>(bands);
		}
	}
}
