// Stand-in for Evvonex.Gui.Common.ApplicationInfo of the GUI framework: a text about the running program and machine, for error reports.
using System;
using System.Reflection;

namespace Evvonex.Gui.Common
{
	public static class ApplicationInfo
	{
		public static string GetApplicationInfo()
		{
			Assembly entry = Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly();
			return string.Format("{0} {1}{5}OS: {2}{5}CLR: {3}{5}64-bit process: {4}", entry.GetName().Name, entry.GetName().Version,
				Environment.OSVersion, Environment.Version, Environment.Is64BitProcess, Environment.NewLine);
		}
	}
}
