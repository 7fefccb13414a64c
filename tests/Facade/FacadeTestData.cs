using System;
using System.IO;
using Belmerex.BaseTypes;

namespace Evvonex.Tests.Facade
{
	/// <summary>Points the business layer's data folder at a fresh folder for one test, with fresh simulated instruments
	/// (an instrument unplugged is a new one when plugged in again).</summary>
	public sealed class FacadeTestData : IDisposable
	{
		private readonly string _kept = Environment.GetEnvironmentVariable("EVVONEX_DATA");

		public FacadeTestData()
		{
			Folder = Path.Combine(Path.GetTempPath(), "evvonex-test-" + Guid.NewGuid().ToString("N"));
			Environment.SetEnvironmentVariable("EVVONEX_DATA", Folder);
			foreach (var side in StrictSide.Sides)
			{
				string name = side == StrictSide.Left ? "LEGO2MM2_LEFT" : "LEGO2MM2_RIGHT", kept = Environment.GetEnvironmentVariable(name);
				Environment.SetEnvironmentVariable(name, "NONE");
				Belmerex.Lego2mm2.SimulatedInstrument.On(side);
				Environment.SetEnvironmentVariable(name, kept);
			}
		}

		public string Folder { get; }

		public void Dispose()
		{
			Environment.SetEnvironmentVariable("EVVONEX_DATA", _kept);
			if (Directory.Exists(Folder))
				Directory.Delete(Folder, true);
		}
	}
}
