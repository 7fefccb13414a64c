using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Evvonex.Common;
using Evvonex.Gui.BLFacade;
using Evvonex.Gui.BLFacade.V01;
using Evvonex.Gui.BLFacade.V01.Data;
using Evvonex.Gui.Common;
using Evvonex.Start;
using Evvonex.Tests.Facade;
using Evvonex.Vcl.Common;
using Fusion;
using Xunit;
using Environment = System.Environment;

namespace Evvonex.Tests.Gui
{
	/// <summary>G4, G27, G29, G30, G35 in the started program: the error paths of detection and of writing to the instruments,
	/// mute, save and the test-box command, driven through the toolbar commands and the dialogs they open.</summary>
	public class GuiFJobTests
	{
		/// <summary>The chip's mute flag in RAM, as Fusion reads it.</summary>
		internal static string Muted(Side side) => Instruments.InstrumentTests.ReadChip(side).IChipSettings.ReadXMLSettings("software_fixed/windowmcx_fixed_mmi/button_mute_activated", eMEMORY_TYPE.RAM);

		[Fact]
		public void G29_MuteToggledOnTheToolbar_ReachesTheChip_AndUnmuteClearsIt()
		{
			StartTests.InFitting("stateAmplification", (session, ui) =>
			{
				var mute = Program.Context.ActionManager.GetCommand<ToggleCommand>("ToggleMuteRight");
				Assert.True(mute.Enabled);
				mute.Checked = true;
				Assert.Contains(">1<", Muted(Side.Right));
				Assert.Contains(">0<", Muted(Side.Left));
				mute.Checked = false;
				Assert.Contains(">0<", Muted(Side.Right));
			});
		}

		[Fact]
		public void G30_SaveAndQuitConfirmedInItsDialog_WritesTheTuningToTheInstruments()
		{
			StartTests.InFitting("stateAmplification", (session, ui) =>
			{
				int before = Instruments.InstrumentTests.ReadChip(Side.Right).IAllPrograms.GetIProgram(1).GetGain(0).GetValue(5, 3);
				session.Fitting.Slots[SlotId.S1][TuningType.Post_1000][Sides.Right]["LoudSounds"].Data.Increase();
				// with the preference Lock HI on, the end-session wizard asks for the password that locks the instruments
				var preferences = session.Preferences.Editor.Data;
				preferences.GetPreferenceById("ID_PREFERENCE_LOCK_HI").Group.SelectedItemId = "ID_PREFERENCE_VALUE_ON";
				preferences.ApplyChanges();
				ui.On("SaveAndQuitDialogPresenter", dialog => Ui.Click(dialog, "btnOK"));
				ui.On("EndSessionWizardPresenter", wizard =>
				{
					Ui.Type(wizard, "tbxPassword", "2468");
					Assert.False(wizard.Controls.Find("btnApply", true).First().Enabled);
					Ui.Type(wizard, "tbxConfirm", "2468");
					Ui.Click(wizard, "btnApply");
				});

				StartTests.Execute("SaveAndQuitWithDialog");

				Assert.Equal(new[] { "SaveAndQuitDialogPresenter", "EndSessionWizardPresenter" }, ui.Shown);
				Assert.Equal(before + 1, Instruments.InstrumentTests.ReadChip(Side.Right).IAllPrograms.GetIProgram(1).GetGain(0).GetValue(5, 3));
				// and quits: the program's window closes
				Assert.False(Program.MainWindow.Visible);
				// the next session's detection asks for it
				using (var next = FacadeV01.CreateSession())
				{
					var detection = next.Detection.Data;
					detection.Start(ProgrammingChannel.Undefined);
					detection.CreateFlowController();
					foreach (Side side in Sides.Both)
						using (var found = detection.FlowController.GetDisposableStateSideInformation(side))
						{
							Assert.Equal(LockState.Locked, found.LockState);
							found.PasswordToCheck = "2468";
							Assert.Equal(LockState.Unlocked, found.LockState);
						}
					preferences.GetPreferenceById("ID_PREFERENCE_LOCK_HI").Group.SelectedItemId = "ID_PREFERENCE_VALUE_OFF";
					preferences.ApplyChanges();
					session.Data.StartSaveFlow();
					session.Data.SetPassword("", "");   // the simulated instruments keep a password for the run
				}
			});
		}

		[Fact]
		public void G35_MuteWrittenToAnInstrumentThatIsGone_OpensTheConnectionDialog_WhoseRetryWritesItOnceTheInstrumentIsBack()
		{
			StartTests.InFitting("stateAmplification", (session, ui) =>
			{
				ui.On("ConnectionControllerStatePresenter", dialog =>
				{
					Assert.Equal("Failed", session.Connection.Data.Status);
					// a Retry while the instrument is still gone stays in this dialog
					Ui.Click(dialog, "btnRetry");
					Assert.True(dialog.Visible);
					Environment.SetEnvironmentVariable("LEGO2MM2_RIGHT", null);
					Ui.Click(dialog, "btnRetry");
					Assert.False(dialog.Visible);
				});
				ui.On("ConnectionControllerStatePresenter", dialog => Ui.Click(dialog, "btnCancel"));
				ui.On("ConnectionControllerStatePresenter", dialog => Ui.Click(dialog.Controls.Find("CommonFlowStateInfo", true)[0], "abort"));
				ui.On("ConnectionControllerStatePresenter", dialog => Ui.Click(dialog, "btnRetry"));
				var mute = Program.Context.ActionManager.GetCommand<ToggleCommand>("ToggleMuteRight");
				void Mute(int dialogs, string right = "NONE")
				{
					try
					{
						Environment.SetEnvironmentVariable("LEGO2MM2_RIGHT", right);
						mute.Checked = true;
						for (int i = 0; i < 6000 && ui.Shown.Count < dialogs; i++)
						{
							Application.DoEvents();
							System.Threading.Thread.Sleep(20);
						}
					}
					finally { Environment.SetEnvironmentVariable("LEGO2MM2_RIGHT", null); }
				}
				Mute(1);
				Assert.Equal(new[] { "ConnectionControllerStatePresenter" }, ui.Shown);
				Assert.Equal("Written", session.Connection.Data.Status);
				Assert.Contains(">1<", Muted(Side.Right));
				// unmuted, then a mute while it is gone again, cancelled: nothing is written and the mute button is off
				mute.Checked = false;
				Mute(2);
				Assert.Equal(2, ui.Shown.Count);
				Assert.False(mute.Checked);
				Assert.Contains(">0<", Muted(Side.Right));
				// the flow's own abort writes nothing either: the mute button is off again
				Mute(3);
				Assert.Equal(3, ui.Shown.Count);
				Assert.False(mute.Checked);
				// back: the mute of the instrument lost since opens the dialog, whose Retry writes it
				Mute(4, null);
				Assert.Equal(4, ui.Shown.Count);
				Assert.Contains(">1<", Muted(Side.Right));
			});
		}

		[Fact]
		public void G4_FamilySelectionWithoutAProgrammingDevice_OpensTheNoProgrammingDeviceDialog()
		{
			Environment.SetEnvironmentVariable("LEGO2MM2_DEVICE", "NONE");
			try
			{
				StartTests.Started(ui =>
				{
					string shown = null;
					// a device chosen and cancelled is not shown at the next opening
					ui.On("NoProgrammingDeviceDialogPresenter", dialog =>
					{
						var device = (ComboBox)dialog.Controls.Find("ID_PREFERENCE_PROGRAMMING_DEVICE", true)[0];
						shown = device.Text;
						device.SelectedIndex = device.FindStringExact(shown == "ExpressLink" ? "NoahLink" : "ExpressLink");
						Ui.Click(dialog, "btnCancel");
					});
					ui.On("NoProgrammingDeviceDialogPresenter", dialog =>
					{
						// its message, and the programming-device preference alone
						Assert.NotEqual("", dialog.Controls.Find("lblMessage", true)[0].Text);
						Assert.Equal(shown, dialog.Controls.Find("ID_PREFERENCE_PROGRAMMING_DEVICE", true)[0].Text);
						Assert.Empty(dialog.Controls.Find("ID_PREFERENCE_LOCK_HI", true));
						Ui.Click(dialog, "btnOK");
					});
					StartTests.Execute("FamilySelectionStateMachine");
					StartTests.Execute("ClientManager");
					StartTests.Execute("FamilySelectionStateMachine");
					Assert.Equal(2, ui.Shown.Count(name => name == "NoProgrammingDeviceDialogPresenter"));
					// nothing of the dialog is left in the main window
					Assert.Empty(Program.MainWindow.Controls.Find("NoProgrammingDeviceDialogView", true));
				});
			}
			finally { Environment.SetEnvironmentVariable("LEGO2MM2_DEVICE", null); }
		}

		[Fact]
		public void G27_TestboxCommandIsOfferedOnlyOnceTheInstrumentsAreConnected()
		{
			StartTests.Started(ui =>
			{
				Assert.False(Program.Context.ActionManager.GetCommand<SimpleCommand>("StartTest").Enabled);
				// the test box page shows the test-box response of each connected instrument; Cancel closes it
				void Testbox(double gain = 0)
				{
					int curves = 0;
					bool answered = false;
					ui.On("Testbox1PagePresenter", page =>
					{
						foreach (string graph in new[] { "graphLeft", "graphRight" })
						{
							var drawn = ((Evvonex.AudioGraph.Common.AudioGraphControl)page.Controls.Find(graph, true)[0].Controls.Find("audioGraph", true)[0]).Curves;
							curves += drawn.Select(curve => curve.Attributes.Level).Where(level => level == 60 || level == 90).Distinct().Count();
							// the curves of the program playing
							Assert.All(drawn.Where(curve => curve.Attributes.Level == 60).SelectMany(curve => curve.Data.YValues), y => Assert.Equal(gain, y));
						}
						Ui.Click(page, "btnCancel");
						Assert.False(page.Visible);
						answered = true;
					});
					StartTests.Execute("StartTest");
					for (int i = 0; i < 6000 && !answered; i++)
					{
						Application.DoEvents();
						System.Threading.Thread.Sleep(20);
					}
					Assert.Equal(4, curves);
				}
				ui.On("HIDetectionStatePresenter", detection => Ui.Click(detection, "btnApply"));
				StartTests.Execute("Detection");
				// offered in prefitting once detection connected the instruments, and opened there
				Assert.True(Program.Context.ActionManager.GetCommand<SimpleCommand>("StartTest").Enabled);
				Testbox();
				StartTests.Execute("StartOrReinitializeFitting");
				Assert.Equal("FittingMainPresenter", Program.MainPresenter.GetType().Name);
				Assert.True(Program.Context.ActionManager.GetCommand<SimpleCommand>("StartTest").Enabled);
				using (var session = StartTests.Session())
					session.Fitting.Slots[SlotId.S1][TuningType.Post_1000][Sides.Both]["Volume"].Data.Increase();
				Testbox(1);
				// opened again while another program plays, the box shows that program
				using (var session = StartTests.Session())
					session.Fitting.Slots.Data.ActiveSlot = SlotId.S2;
				Testbox();
			});
		}
	}
}
