using System.Linq;
using System.Windows.Forms;
using Evvonex.Start;
using Evvonex.Tests.Facade;
using Xunit;

namespace Evvonex.Tests.Gui
{
	/// <summary>G4 in the started program: the family selection module, group detection on its page, and the launch of the fitting module of the family found.</summary>
	public class GuiIJobTests
	{
		[Fact]
		public void G4_FamilyFoundByGroupDetectionOnTheFamilySelectionPage_IsLaunchedInItsPrefittingModuleWhenFamilySelectionStartsAgain()
		{
			StartTests.Started(ui =>
			{
				// no family is known yet: the module opens its page
				StartTests.Execute("FamilySelectionStateMachine");
				Assert.Equal("FamilySelectionMainPresenter", Program.MainPresenter.GetType().Name);
				Ui.Click(Program.MainWindow, "btnDetect");
				Assert.NotEmpty(((ListBox)Program.MainWindow.Controls.Find("lstGroups", true).First()).Items);

				// the family of the instruments found (PHAROS) starts the prefitting module as the module starts again
				StartTests.Execute("ClientManager");
				StartTests.Execute("FamilySelectionStateMachine");
				Assert.Equal("PrefittingMainPresenter", Program.MainPresenter.GetType().Name);
				Assert.Equal("statePersonalData", Program.MainPresenter.StateMachine.ActiveStateId);
				Assert.Empty(ui.Shown);
			});
		}
	}
}
