// Stand-in for Evvonex.Gui.Common.WinForms.HelpHelper of the GUI framework: opens the help: the file of the help folder beside the program whose name starts with the options' file name part
// (the topic is logged), in WinForms' help viewer (on Mono the program MONO_HELP_VIEWER names, else chmsee; without one, a message says so).
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Evvonex.Common;

namespace Evvonex.Gui.Common.WinForms
{
	public static class HelpHelper
	{
		public class Options
		{
			public string FileNamePart { get; set; }
			public string Topic { get; set; }
		}

		public static string HelpFolder => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Help");

		/// <summary>Opens the help file; false when there is none.</summary>
		public static bool Open(object options)
		{
			var helpOptions = options as Options;
			string part = helpOptions?.FileNamePart ?? options as string ?? "";
			string file = Directory.Exists(HelpFolder) ? Directory.GetFiles(HelpFolder).OrderBy(f => f).FirstOrDefault(f => Path.GetFileName(f).StartsWith(part, StringComparison.OrdinalIgnoreCase)) : null;
			Log.Information("HelpHelper.Open({0}, topic {1}): {2}", part, helpOptions?.Topic, file ?? "no help file");
			if (file == null) return false;
			Help.ShowHelp(null, file);
			return true;
		}
	}
}
