/*
 * Sets up GUI configuration by creating the GUI resource service and then loading font settings
 * from an XML file, all timed in one performance scope.
 */
using Evvonex.Common;
using Evvonex.Localization;

namespace Evvonex.Gui.Configuration
{
	public static class ConfigurationManager
	{
		public static void Initialize()
		{
			using (Performance.GetScope("ConfigurationManager.Initialize()"))
			{
				CommonContext.CreateResourceService("GUI");
				FontConfiguration.Initialize("FontConfiguration.xml");
			}
		}
	}
}
