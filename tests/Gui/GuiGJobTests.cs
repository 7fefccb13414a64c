/*
 * Three tests drive the started program through its commands and dialogs. Each registers its
 * dialog handlers with ui.On before running the command that opens the dialog, then checks
 * ui.Shown for the dialogs that appeared. G28 opens the SoundGate demo from the second tuning page
 * of amplification and cancels it. G36 picks the easy-fit mode in the preferences dialog and
 * raises the volume in the module it opens. G30 saves a session with a comment for a newly created
 * client and reads the comment back from the office database.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Evvonex.Common;
using Evvonex.Gui.BLFacade.V01;
using Evvonex.Gui.BLFacade.V01.Data;
using Evvonex.Gui.Common;
using Evvonex.Gui.Presenters.V01;
using Evvonex.Start;
using Evvonex.Tests.Facade;
using Xunit;

namespace Evvonex.Tests.Gui
{
	/// <summary>G28, G30, G36 in the started program: the SoundGate demo of the advanced tuning pages, the end of a session and the easy-fit module.</summary>
	public class GuiGJobTests
	{
		[Fact]
		public void G28_SoundGateDemoStartedOnTheTuning2Page_FinishesWithItsFinishButton()
		{
			StartTests.InFitting("stateAmplification", (session, ui) =>
			{
				// InFitting starts in "stateAmplification", so the active state is the
				// amplification presenter; index 1 is the page the cast below expects as
				// Tuning2PagePresenter.
				var amplification = (AmplificationStatePresenter)Program.MainPresenter.StateMachine.ActiveState;
				amplification.SelectedIndex = 1;
				try
				{
					var page = (Tuning2PagePresenter)amplification.SelectedPagePresenter;
					bool finished = false;
					ui.On("SoundGateDemoWizardPresenter", wizard =>
					{
						// the wizard's flow is the audible slot's demonstration flow
						session.Fitting.Slots.Audible.Data.GetDisposableDemonstrationModeFlowController().Finished += (s, e) => finished = true;
						Ui.Click(wizard, "btnCancel");
						Assert.False(wizard.Visible);
					});
					((Button)page.trigDemonstrationMode).PerformClick();
					Assert.Equal(new[] { "SoundGateDemoWizardPresenter" }, ui.Shown);
					Assert.True(finished);
				}
				finally { amplification.SelectedIndex = 0; }   // the tuning page amplification opens with is a setting of the run
			});
		}

		[Fact]
		public void G36_EasyFitChosenInThePreferences_OpensTheEasyFitModuleOnceFittingStarts_WhoseVolumeButtonRaisesBothSides()
		{
			// The preferences dialog below changes the run-wide mode, so it is kept here for the
			// finally block to put back.
			UIMode kept = RuntimePreferences.UIMode;
			using (new FacadeTestData())
			using (var ui = new Ui())
			{
				Program.Start().Show();
				try
				{
					ui.On("PreferencesStatePresenter", preferences =>
					{
						((Evvonex.Vcl.WinForms.VclComboBox)preferences.Controls.Find("ID_PREFERENCE_UI_MODE", true)[0]).SelectedItemId = "ID_PREFERENCE_VALUE_UI_MODE_EASYFIT";
						Ui.Click(preferences, "btnOK");
					});
					StartTests.Execute("Preferences");
					ui.On("HIDetectionStatePresenter", detection => Ui.Click(detection, "btnApply"));
					StartTests.Execute("Detection");
					StartTests.Execute("StartOrReinitializeFitting");
					Assert.Equal(new[] { "PreferencesStatePresenter", "HIDetectionStatePresenter" }, ui.Shown);
					Assert.Equal("EasyFitMainPresenter", Program.MainPresenter.GetType().Name);
					Assert.True(Program.MainPresenter.StateMachine.ActivateState("stateEasyFitAmplification"));
					// Find returns every btnVolumeBothUp in the window, and only the visible ones
					// are clicked. The check below expects a single click, level 1 on each side.
					foreach (var button in Program.MainWindow.Controls.Find("btnVolumeBothUp", true))
						if (button.Visible) ((IButtonControl)button).PerformClick();
					using (var session = Program.Context.GetActiveSession<ISession>())
						foreach (Side side in Sides.Both)
							Assert.Equal(1, session.Fitting.Slots.Active.TuningEasyFit[side].Volume.Data.Level);
				}
				finally
				{
					Program.MainWindow.Close();
					RuntimePreferences.UIMode = kept;   // the mode of the run, read from the preferences at start
				}
			}
		}

		[Fact]
		public void G30_SessionSavedWithACommentInTheSaveDialog_IsInTheClientsSessionsInTheOfficeDatabase()
		{
			StartTests.Started(ui =>
			{
				// the toolbar's Save is offered only when the session can save: not without a client
				Assert.False(Program.Context.ActionManager.GetCommand<Evvonex.Vcl.Common.ComplexCommand>("Save").Enabled);
				string clientId;
				using (var session = Program.Context.GetActiveSession<ISession>())
				{
					// The new client is saved so that the session has a client to save under; its
					// id finds the session row afterwards.
					clientId = session.OfficeSessionManager.NewClient().ClientId.Value;
					session.OfficeSessionManager.SaveClient();
				}
				ui.On("SaveAndQuitDialogPresenter", dialog =>
				{
					Ui.Type(dialog, "txbComment", "first visit");
					Assert.Equal("ckbNOAH", dialog.Controls.Find("ckbNOAH", true)[0].Text);   // a box shows what it ticks
					Ui.Click(dialog, "btnOK");
				});

				StartTests.Execute("SaveAndQuitWithDialog");

				Assert.Equal(new[] { "SaveAndQuitDialogPresenter" }, ui.Shown);
				using (var session = Program.Context.GetActiveSession<ISession>())
					Assert.Equal("first visit", session.OfficeSessionManager.ClientList.Client.FindByClientId(clientId).GetSessionRows().Single().Comment);
			});
		}

	}
}
