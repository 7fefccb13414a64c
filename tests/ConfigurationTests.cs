/*
 * Checks that ConfigurationManager reads the font configuration shipped next to the tests, and
 * throws FileNotFoundException when that file is gone.
 */
using System.IO;
using Evvonex.Gui.Configuration;
using Evvonex.Localization;
using Xunit;

namespace Evvonex.Tests
{
	public class ConfigurationTests
	{
		[Fact]
		public void Initialize_ReadsTheShippedFontConfiguration()
		{
			ConfigurationManager.Initialize();
			Assert.Equal(9f, FontConfiguration.GetFont("Default").Size);
		}

		[Fact]
		public void Initialize_WithoutTheFile_FailsWithFileNotFound()
		{
			string path = Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "FontConfiguration.xml");
			string kept = path + ".kept";
			// The file is moved aside rather than deleted and is always moved back in finally, so
			// the other tests still find it.
			File.Move(path, kept);
			try { Assert.Throws<FileNotFoundException>(() => ConfigurationManager.Initialize()); }
			finally { File.Move(kept, path); }
		}
	}
}
