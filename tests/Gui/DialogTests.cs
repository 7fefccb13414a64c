using System.Windows.Forms;
using Evvonex.Start;
using Evvonex.Tests.Facade;
using Xunit;

namespace Evvonex.Tests.Gui
{
	/// <summary>G33, G34: the preferences, the about dialog and the help open from the toolbar of the running program; a preferences page
	/// shows its own preferences, Cancel takes back what was chosen and OK stores what is shown.</summary>
	public class DialogTests
	{
		private static ComboBox Choice(Form dialog, string preference) => (ComboBox)dialog.Controls.Find(preference, true)[0];

		[Fact]
		public void G33_G34_PreferencesAndAboutOpenFromTheToolbar()
		{
			StartTests.Started(ui =>
			{
				ui.On("PreferencesStatePresenter", preferences =>
				{
					// the first page, the user interface's, shows none of the other pages' preferences
					Assert.Empty(preferences.Controls.Find("ID_PREFERENCE_LOCK_HI", true));
					Choice(preferences, "ID_PREFERENCE_DISPLAY_SPLOGRAM").SelectedIndex = 0;
					Ui.Click(preferences, "btnCancel");
				}).On("PreferencesStatePresenter", preferences =>
				{
					Assert.Equal("ID_PREFERENCE_VALUE_OFF", Choice(preferences, "ID_PREFERENCE_DISPLAY_SPLOGRAM").Text);
					Choice(preferences, "ID_PREFERENCE_STARTUP_FINETUNING_SCREEN").SelectedIndex = 2;
					Ui.Click(preferences, "btnOK");
				});
				StartTests.Execute("About");
				StartTests.Execute("Preferences");
				StartTests.Execute("Preferences");
				StartTests.Execute("OpenHelpFile");
				Assert.Equal(new[] { "AboutPresenter", "PreferencesStatePresenter", "PreferencesStatePresenter" }, ui.Shown.GetRange(0, 3));
				// the help file beside the program is handed to the help viewer, which shows it (or, without one, says so)
				Assert.Equal(4, ui.Shown.Count);
				using (var session = StartTests.Session())
				{
					Assert.Equal("ID_PREFERENCE_LEVEL3_ADVANCED", session.Preferences.Data.GetPreferenceById("ID_PREFERENCE_STARTUP_FINETUNING_SCREEN").Group.SelectedItemId);
					Assert.Equal("ID_PREFERENCE_VALUE_OFF", session.Preferences.Data.GetPreferenceById("ID_PREFERENCE_DISPLAY_SPLOGRAM").Group.SelectedItemId);
				}
			});
		}
	}
}
