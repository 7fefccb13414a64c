using Evvonex.Start;
using Evvonex.Tests.Facade;
using Xunit;

namespace Evvonex.Tests.Gui
{
	/// <summary>G33, G34: the preferences and the about dialog open from the toolbar of the running program.</summary>
	public class DialogTests
	{
		[Fact]
		public void G33_G34_PreferencesAndAboutOpenFromTheToolbar()
		{
			StartTests.Started(ui =>
			{
				ui.On("PreferencesStatePresenter", preferences => Ui.Click(preferences, "btnOK"));
				StartTests.Execute("About");
				StartTests.Execute("Preferences");
				Assert.Equal(new[] { "AboutPresenter", "PreferencesStatePresenter" }, ui.Shown);
			});
		}
	}
}
