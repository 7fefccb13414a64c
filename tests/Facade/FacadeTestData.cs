using System;
using System.IO;

namespace Evvonex.Tests.Facade
{
	/// <summary>Points the business layer's data folder at a fresh folder for one test.</summary>
	public sealed class FacadeTestData : IDisposable
	{
		private readonly string _kept = Environment.GetEnvironmentVariable("EVVONEX_DATA");

		public FacadeTestData()
		{
			Folder = Path.Combine(Path.GetTempPath(), "evvonex-test-" + Guid.NewGuid().ToString("N"));
			Environment.SetEnvironmentVariable("EVVONEX_DATA", Folder);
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
