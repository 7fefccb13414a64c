// Stand-in for Evvonex.Gui.Common.WinForms.FmiHelpers of the GUI framework: the link to the host
// that starts this module through its fitting-module interface (the office system). Here the program
// runs on its own, without that host: no client, session or family is handed in, a module is launched
// only when the program hosts it itself (Host), else LaunchFmiCommand says so and returns false, and
// the host never asks SafeToClose.
using System;
using System.Collections.Generic;
using Evvonex.Common;

namespace Evvonex.Gui.Common.WinForms
{
	public static class FmiHelpers
	{
		/// <summary>The commands the host can be asked to run.</summary>
		public enum FmiCommand
		{
			StartClientModule,
			StartPrefittingModule,
			DifiCommandRunEasyFit,
			DifiCommandRunDslApplication
		}

		/// <summary>The host's question whether the module may close; the listener writes its answer into the fields.</summary>
		public class SafeToCloseEventArgs : EventArgs
		{
			public short _result;
			public short _UserInformed;
		}

		private static string _selectedFamilyKey;

		/// <summary>The host asks the module whether it may close.</summary>
		public static event EventHandler<SafeToCloseEventArgs> SafeToClose;

		/// <summary>Names the module registered with the host.</summary>
		public static IDictionary<string, string> RegistrationManager { get; } = new Dictionary<string, string>();

		/// <summary>The client the host started the module with; empty without a host.</summary>
		public static string GetSelectedClientID() => "";

		/// <summary>The session the host started the module with; empty without a host.</summary>
		public static string GetSelectedSessionID() => "";

		/// <summary>Whether the host asked for the selection of an instrument family at start.</summary>
		public static bool MustStartSelection => _selectedFamilyKey != null;

		/// <summary>The family the host asked to select; the request is then done.</summary>
		public static string GetSelectedFamilyKeyAndReset()
		{
			string key = _selectedFamilyKey;
			_selectedFamilyKey = null;
			return key;
		}

		/// <summary>The program, when it runs a module itself: runs the command and says whether it could.</summary>
		public static Func<FmiCommand, bool> Host { get; set; }

		/// <summary>Asks the host to run a command; false when it could not be run (always, without a host).</summary>
		public static bool LaunchFmiCommand(FmiCommand command)
		{
			if (Host != null) return Host(command);
			Log.Information("FmiHelpers.LaunchFmiCommand({0}): no host to run it", command);
			return false;
		}
	}
}
