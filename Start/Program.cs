// The program's start: configuration, then the main window and the WinForms message loop.
using System;
using System.Windows.Forms;
using Evvonex.Gui.Configuration;
using Evvonex.Localization;

namespace Evvonex.Start
{
	public static class Program
	{
		[STAThread]
		public static void Main()
		{
			Application.EnableVisualStyles();
			ConfigurationManager.Initialize();
			using (var form = new Form { Text = "Evvonex", Font = FontConfiguration.GetFont("Default"), Width = 1024, Height = 768 })
				Application.Run(form);
		}
	}
}
