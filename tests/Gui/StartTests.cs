using System.Windows.Forms;
using Evvonex.Start;
using Evvonex.Tests.Facade;
using Xunit;

namespace Evvonex.Tests.Gui
{
	public class StartTests
	{
		[Fact]
		public void S1_ProgramStartsWithItsMainWindow()
		{
			using (new FacadeTestData())
			{
				Form window = Program.Start();
				try
				{
					Assert.NotNull(window);
					Assert.Same(window, Program.MainWindow);
				}
				finally { window.Close(); }
			}
		}
	}
}
