using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Evvonex.Common;
using Evvonex.Gui.BLFacade;
using Evvonex.Gui.BLFacade.V01;
using Evvonex.Gui.BLFacade.V01.Data;
using Evvonex.Gui.Common;
using Evvonex.Gui.Presenters.V01;
using Evvonex.Start;
using Evvonex.Tests.Facade;
using Xunit;

namespace Evvonex.Tests.Gui
{
	/// <summary>G6, G10: jobs of the running program, driven through their pages, wizards and dialogs as a user does.</summary>
	public class GuiHJobTests
	{
		/// <summary>The control of this name inside the controls of the given names, from the main window down.</summary>
		private static Control Find(params string[] path) =>
			path.Aggregate((Control)Program.MainWindow, (within, name) => within.Controls.Find(name, true).First());

		/// <summary>Types a text into a control and leaves it, as the user's keyboard and mouse do.</summary>
		private static void Enter(Control control, string text)
		{
			control.Text = text;
			typeof(Control).GetMethod("OnLeave", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { EventArgs.Empty });
		}

		[Fact]
		public void G10_LevelEnteredInTheRemEditorOfItsPage_IsTheClientsRemData()
		{
			StartTests.Started(ui =>
			{
				Assert.True(Program.MainPresenter.StateMachine.ActivateState("stateAudiogram"));
				var state = (AudiogramStatePresenter)Program.MainPresenter.StateMachine.ActiveState;
				state.SelectedIndex = 1;   // RECD
				Enter(Find("remEditor", "editorLeft", "grdClientSpecificData", "cell3"), "12");   // 1000 Hz
				Enter(Find("remEditor", "editorLeft", "grdClientSpecificData", "cell3"), "80");   // above the range the REM data take: the level before stays
				Assert.Equal("12", Find("remEditor", "editorLeft", "grdClientSpecificData", "cell3").Text);
				state.SelectedIndex = 2;   // REUG
				var reug = (Control)state.SelectedPagePresenter.View.Control;
				Enter(new[] { "remEditor", "editorRight", "grdClientSpecificData", "cell3" }.Aggregate(reug, (within, name) => within.Controls.Find(name, true).First()), "20");
				using (var session = StartTests.Session())
				{
					Assert.Equal(12.0, session.Client.RemData[RemDataType.Simulated][Side.Left].Data.ValuesClientSpecific[1000]);
					Assert.Equal(20.0, session.Client.RemData[RemDataType.RealEar][Side.Right].Data.ValuesClientSpecific[1000]);
				}
			});
		}

		[Fact]
		public void G6_InstrumentChosenInTheSelectionWizard_IsShownOnItsAcousticsPage_AndIsTheSessionsOnceAccepted()
		{
			StartTests.Started(ui =>
			{
				string chosen = null, shown = null;   // no client selected, as the program starts
				ui.On("HISelectionWizardPresenter", wizard =>
				{
					foreach (string side in new[] { "lbxTypesLeft", "lbxTypesRight" })
						((ListControl)wizard.Controls.Find(side, true).First()).SelectedIndex = 1;
					using (var session = StartTests.Session()) chosen = session.Selection.Data.HearingInstruments[1].Id;
					Ui.Click(wizard, "btnNext");
					shown = wizard.Controls.Find("pbxHILeft", true).OfType<Evvonex.Vcl.WinForms.VclPictureBox>().First().ImageName;
					Ui.Click(wizard, "btnAccept");
					Assert.False(wizard.Visible);   // nothing to transfer: Accept closes the wizard
				});
				StartTests.Execute("Selection");
				Assert.Equal(new[] { "HISelectionWizardPresenter" }, ui.Shown);
				Assert.StartsWith(System.IO.Path.Combine("HIs", chosen + "_"), shown);
				using (var session = StartTests.Session())
					Assert.Equal(Sides.Both, session.AvailableSides);
				// the prefitting module runs on the selection's new session: starting the fitting opens the fitting module
				StartTests.Execute("StartOrReinitializeFitting");
				Assert.Equal("FittingMainPresenter", Program.MainPresenter.GetType().Name);

				// in the fitting module, another model on the left: the transfer pages ask (the left side only) how to proceed and what to take over, Accept shows the summary
				string transferred = null;
				using (var session = StartTests.Session())
				{
					session.Fitting.Slots[SlotId.S1][TuningType.Post_1000][Sides.Right]["SoftSounds"].Data.Increase();
					// the sides uncoupled, the right's soft noise management its own
					session.Fitting.Slots.Data.SidesAreCoupled = false;
					session.Fitting.Slots[SlotId.S1].Data.AmplificationFeatures["SoftNoiseManagement"][Side.Right].SelectedItemId = "Strong";
				}
				Program.Context.RunIdleActions();
				ui.On("HISelectionWizardPresenter", wizard =>
				{
					var left = (ListControl)wizard.Controls.Find("lbxTypesLeft", true).First();
					left.SelectedIndex = 2;
					chosen = left.Text;
					Ui.Click(wizard, "btnNext");
					Assert.Equal("Transfer", wizard.Controls.Find("TransferSettingsChoices", true).Single(c => !(c is Panel)).Text);
					Assert.Equal("DLT_SELECTION - DLT_TRANSFER_SETTINGS", wizard.Text);
					Assert.Equal("lblHowToProceed", wizard.Controls.Find("TransferSelection1Left", true).First().Controls.Find("lblHowToProceed", true).First().Text);
					Ui.Click(wizard, "btnNext");
					wizard.Controls.Find("TransferSettingsItems", true).OfType<ComboBox>().Single().SelectedIndex = 1;   // gain only
					Ui.Click(wizard, "btnNext");
					Ui.Click(wizard, "btnAccept");
					Assert.True(wizard.Visible);
					transferred = wizard.Controls.Find("TransferSelectionSummaryLeft", true).First().Controls.Find("lblSettingsTransferred", true).First().Text;
					Ui.Click(wizard, "btnCancel");
				});
				StartTests.Execute("Selection");
				Assert.Equal("LBL_SEL_INFO_TRANSFER_SUCCESS", transferred);
				Assert.Equal("FittingMainPresenter", Program.MainPresenter.GetType().Name);
				using (var session = StartTests.Session())
				{
					Assert.Equal(chosen, session[Side.Left].Instrument.Data.MarketingName.Text);
					// the right, whose instrument stays, keeps its fitting
					Assert.Equal(1, session.Fitting.Slots[SlotId.S1][TuningType.Post_1000][Sides.Right]["SoftSounds"].Data.Level);
					Assert.Equal("Strong", session.Fitting.Slots[SlotId.S1].Data.AmplificationFeatures["SoftNoiseManagement"][Side.Right].SelectedItemId);
					Assert.False(session.Fitting.Slots.Data.SidesAreCoupled);
				}
				// the transfer pages left for the acoustics page, then back to keep the instrument: with nothing to transfer, Accept closes the wizard
				ui.On("HISelectionWizardPresenter", wizard =>
				{
					var left = (ListControl)wizard.Controls.Find("lbxTypesLeft", true).First();
					int kept = left.SelectedIndex;
					left.SelectedIndex = kept == 1 ? 2 : 1;
					Ui.Click(wizard, "btnNext");
					Ui.Click(wizard, "btnNext");
					wizard.Controls.Find("TransferSettingsItems", true).OfType<ComboBox>().Single().SelectedIndex = 1;
					Ui.Click(wizard, "btnNext");
					for (int i = 0; i < 3; i++) Ui.Click(wizard, "btnBack");
					left.SelectedIndex = kept;
					Ui.Click(wizard, "btnNext");
					Ui.Click(wizard, "btnAccept");
					Assert.False(wizard.Visible);
				});
				StartTests.Execute("Selection");
				// a wizard cancelled, then a detection: each next opening (the one after a Cancel too) starts from the session's instruments, the detected ones
				ui.On("HISelectionWizardPresenter", wizard => Ui.Click(wizard, "btnCancel"));
				ui.On("HIDetectionStatePresenter", detection => Ui.Click(detection, "btnApply"));
				var preselected = new System.Collections.Generic.List<string>();
				for (int i = 0; i < 2; i++)
					ui.On("HISelectionWizardPresenter", wizard =>
					{
						preselected.Add(wizard.Controls.Find("lbxTypesLeft", true).First().Text + "," + wizard.Controls.Find("lbxTypesRight", true).First().Text);
						Ui.Click(wizard, "btnCancel");
					});
				foreach (string command in new[] { "Selection", "Detection", "Selection", "Selection" }) StartTests.Execute(command);
				using (var session = StartTests.Session())
					Assert.All(preselected, both => Assert.Equal(session[Side.Left].Instrument.Data.MarketingName.Text + "," + session[Side.Right].Instrument.Data.MarketingName.Text, both));
				Assert.Equal(2, preselected.Count);
			});
		}
	}
}
