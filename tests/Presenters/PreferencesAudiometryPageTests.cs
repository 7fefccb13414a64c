/*
 * Drives the audiometry preferences page like a user: its private ABR grid is reached by
 * reflection, a value above the limit is typed into the first cell and the cell is left. The test
 * then checks the clamped value and the page's validation, applies, and reads the value back from
 * a fresh preferences store.
 */
using System.Reflection;
using System.Windows.Forms;
using Evvonex.Gui.BLFacade.V01;
using Evvonex.Gui.Common;
using Evvonex.Gui.Presenters;
using Evvonex.Gui.Presenters.V01;
using Evvonex.Gui.Views.V01;
using Evvonex.Tests.Facade;
using Xunit;

namespace Evvonex.Tests.Presenters
{
	/// <summary>G33: an ABR correction typed into the preferences' REM grid is clamped and stored in the user preferences.</summary>
	public class PreferencesAudiometryPageTests
	{
		[Fact]
		public void AbrCorrectionEnteredInTheGridIsClampedAndApplied()
		{
			using (new FacadeTestData())
			{
				ViewFactory.Register();
				var context = new SapphireContext { SessionFactory = () => FacadeV01.CreateSession() };
				using (var page = PresenterProvider.CreateAndInitializePresenter<PreferencesAudiometryPagePresenter>("PreferencesAudiometryPagePresenter", context))
				{
					page.Activate();
					bool? valid = null;
					// valid stays null until the page raises Validated, so Assert.True(valid) also
					// fails when the edit raises no validation at all.
					page.Validated += (s, e) => valid = e.IsValid;

					var grid = (RemGridPresenter)typeof(PreferencesAudiometryPagePresenter)
						.GetField("_grdAbrCorrection", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(page);
					Assert.True(grid.Frequencies.Count > 0);
					var cell = (TextBox)grid.View.Control.Controls.Find("cell0", true)[0];
					cell.Text = "45";
					// OnLeave is protected, so reflection raises the leave that focus moving off
					// the cell would, which is what makes the grid take the typed entry.
					typeof(Control).GetMethod("OnLeave", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(cell, new object[] { System.EventArgs.Empty });

					// The page clamps the entry to 30 dB and writes it back into the grid.
					Assert.Equal(30, grid.Values[0]);
					Assert.Equal("30", cell.Text);
					Assert.True(valid);

					page.ApplyChanges();
				}

				// A new store, opened after the page is disposed, shows the clamped value was
				// written by ApplyChanges.
				using (NoahUserPreferences preferences = FacadeV01.GetDisposableNoahUserPreferencesStore())
				{
					Assert.Equal(30, preferences.GetAbrCorrections()[0].Value);
				}
			}
		}
	}
}
