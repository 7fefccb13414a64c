using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Evvonex.Common;
using Evvonex.Gui.BLFacade;
using Evvonex.Gui.BLFacade.V01;
using Evvonex.Gui.BLFacade.V01.Data;
using Evvonex.Gui.Common;
using Evvonex.Localization;
using Evvonex.Start;
using Evvonex.Vcl.Common;
using Evvonex.Tests.Facade;
using Xunit;

namespace Evvonex.Tests.Gui
{
	/// <summary>GUI jobs G29-G37, run in the started program.</summary>
	public class GuiCJobTests
	{
		/// <summary>G37: an exception nothing caught in the GUI thread asks whether to report it; reporting opens the report,
		/// set to the text file.</summary>
		[Fact]
		public void G37_AnErrorNothingCaughtOffersTheUnexpectedErrorReport()
		{
			using (new FacadeTestData())
			using (var ui = new Ui())
			{
				Program.Start().Show();
				var failing = new Panel { Dock = DockStyle.Fill };
				try
				{
					int choice = -1, afterMail = -1;
					ui.On("MessageBoxDialogPresenter", box => Ui.Click(box, "btnOK"))
						.On("ReportUnexpectedErrorDialogPresenter", report =>
						{
							var way = (ComboBox)report.Controls.Find("socEMailOrTextFile", true)[0];
							choice = way.SelectedIndex;
							// e-mail: no mail program here, so the report says so and goes back to the text file
							way.SelectedIndex = 1;
							Ui.Click(report, "btnOK");
							afterMail = way.SelectedIndex;
							report.Close();
						});
					failing.Paint += (s, e) => { failing.Visible = false; throw new InvalidOperationException("unexpected"); };
					Program.MainWindow.Controls.Add(failing);
					failing.BringToFront();
					failing.Refresh();
					for (int i = 0; i < 6000 && !ui.Shown.Contains("ReportUnexpectedErrorDialogPresenter"); i++)
					{
						Application.DoEvents();
						System.Threading.Thread.Sleep(20);
					}
					Assert.Equal(new[] { "MessageBoxDialogPresenter", "ReportUnexpectedErrorDialogPresenter" }, ui.Shown.Skip(ui.Shown.Count - 3).Take(2));
					Assert.Equal(0, choice);
					Assert.Equal("MessageBoxDialogPresenter", ui.Shown.Last());
					Assert.Equal(0, afterMail);
				}
				finally
				{
					failing.Dispose();
					Program.MainWindow.Close();
				}
			}
		}
		/// <summary>G31: Undo and Redo are enabled only while there is a change to take back or make again; a change to the client
		/// made in an undoable action and a tuning step in the fitting module are taken back by Undo (the chip plays the program
		/// the step was made on again, wherever it is now), also after a look at an options page, and made again by Redo (a gain an Undo
		/// held at the edge of its range as it was before the Undo).</summary>
		[Fact]
		public void G31_UndoAndRedoTakeBackAndRemakeAChangeToTheClientAndToTheFitting()
		{
			StartTests.InFitting("stateAmplification", (session, ui) =>
			{
				var undo = Program.Context.ActionManager.GetCommand<StackCommand>("Undo");
				var redo = Program.Context.ActionManager.GetCommand<StackCommand>("Redo");
				Assert.False(undo.Enabled);
				Assert.False(redo.Enabled);
				var client = session.Client.Data;
				var before = client.GetLanguageList().Values.ToList();
				var after = new Dictionary<int, Token> { { 0, client.LanguageListFull.First(l => !before.Contains(l)) } };
				using (Program.Context.ActionManager.GetUndoableActionScope(new Token("UNDO_LANGUAGES")))
					client.SetLanguageList(after, PersonalDataEditingConflictResolution.Discard);
				foreach (var button in Program.MainWindow.Controls.Find("btnUpVolume", true))
					if (button.Visible) ((IButtonControl)button).PerformClick();
				Func<int> volume = () => ((ITuningControl)session.Fitting.Slots[SlotId.S1][TuningType.Post_1000][Sides.Left]["Volume"]).Data.Level;
				Assert.Equal(1, volume());
				session.Fitting.Slots.Data.ActiveSlot = SlotId.S2;
				Assert.True(undo.Enabled);
				Assert.False(redo.Enabled);
				// an options page keeps an undo list of its own; leaving it gives the state's list back
				Assert.True(Program.MainPresenter.StateMachine.ActivateState("stateOptions"));
				Assert.False(undo.Enabled);
				Assert.True(Program.MainPresenter.StateMachine.ActivateState("stateAmplification"));

				Assert.True(undo.Execute(1));
				Assert.Equal(0, volume());
				Assert.Equal(after.Values, client.GetLanguageList().Values);
				Assert.Equal(SlotId.S1, session.Fitting.Slots.Data.ActiveSlot);
				var chip = Evvonex.Tests.Instruments.InstrumentTests.ReadChip(Side.Left);
				chip.IChipStatus.ReadChipStatus();
				Assert.Equal(1, chip.IChipStatus.Program);
				Assert.True(undo.Execute(1));
				Assert.Equal(before, client.GetLanguageList().Values);
				Assert.False(undo.Enabled);
				// a step on an options page (the volume control off) is of its list alone: it leaves this state's Redo list, and
				// Undo and Redo here leave it
				Func<CheckBox> volumeControl = () => Program.MainWindow.Controls.Find("VolumeControl", true).OfType<CheckBox>().First(box => box.Visible);
				Assert.True(Program.MainPresenter.StateMachine.ActivateState("stateOptions"));
				volumeControl().Checked = false;
				Assert.True(Program.MainPresenter.StateMachine.ActivateState("stateAmplification"));
				Assert.True(redo.Execute(2));
				Assert.Equal(after.Values, client.GetLanguageList().Values);
				Assert.Equal(1, volume());
				Assert.False(redo.Enabled);

				// volume down follows undo and redo; a click that changes nothing leaves redo as it was
				var down = Program.MainWindow.Controls.Find("btnDownVolume", true).First(button => button.Visible);
				Assert.True(down.Enabled);
				Assert.True(undo.Execute(1));
				Assert.False(down.Enabled);
				using (Program.Context.ActionManager.GetUndoableActionScope(new Token("UNDO_VOLUME_DOWN")))
					session.Fitting.Slots.Active.Tuning1.Both.Volume.Data.Decrease();
				Assert.True(redo.Enabled);

				// a soft-noise choice (Tuning 3) is an undo step of its own: Undo takes it back alone, Redo makes it again
				((ComboBox)Program.MainWindow.Controls.Find("selectOneController", true).First(box => box.Visible)).SelectedIndex = 2;
				Program.Context.RunIdleActions();
				Func<string> softNoise = () => session.Fitting.Slots.Active[Side.Left].Data.SoftNoiseManagementStateId;
				var softNoisePanel = Program.MainWindow.Controls.Find("softNoiseManagementLeft", true).First(panel => panel.Visible);
				((CheckBox)softNoisePanel.Controls.Find("btnSoftNoiseManagement2", true)[0]).Checked = true;
				Assert.Equal("Strong", softNoise());
				Assert.True(undo.Execute(1));
				Assert.Equal("Mild", softNoise());
				Assert.Equal(after.Values, client.GetLanguageList().Values);
				Assert.True(redo.Execute(1));
				Assert.Equal("Strong", softNoise());
				Assert.True(Program.MainPresenter.StateMachine.ActivateState("stateOptions"));
				Assert.False(volumeControl().Checked);

				// what a step in another state's list did to the same gains stays: Undo takes back this state's volume +1 alone
				// (client-interactive's volume -1 kept), Redo makes only it again
				Action<string, string> state = (from, to) => { Assert.True(Program.MainPresenter.StateMachine.ActivateState(from)); Assert.True(Program.MainPresenter.StateMachine.ActivateState(to)); };
				state("stateOptions", "stateAmplification");
				((ComboBox)Program.MainWindow.Controls.Find("selectOneController", true).First(box => box.Visible)).SelectedIndex = 0;
				Program.Context.RunIdleActions();
				for (int i = 0; i < 2; i++)
					foreach (var button in Program.MainWindow.Controls.Find("btnUpVolume", true))
						if (button.Visible) ((IButtonControl)button).PerformClick();
				Action<int> volumeDownThereThenUndoRedo = redone =>
				{
					state("stateAmplification", "stateClientInteractive");
					using (Program.Context.ActionManager.GetUndoableActionScope(new Token("UNDO_VOLUME_DOWN")))
						session.Fitting.Slots.Active.Tuning1.Both.Volume.Data.Decrease();
					state("stateClientInteractive", "stateAmplification");
					Assert.True(undo.Execute(1));
					Assert.Equal(0, volume());
					Assert.True(redo.Execute(1));
					Assert.Equal(redone, volume());
				};
				volumeDownThereThenUndoRedo(1);
				// a second volume -1 there takes the gains to 0: Undo of the volume +1 here holds them at 0, its Redo gives them back as
				// they were, and with client-interactive's steps undone too only the first volume +1 is left (no gain drifts)
				volumeDownThereThenUndoRedo(0);
				Assert.True(undo.Execute(1));
				// held at 0 again: a step made and undone there leaves what the range cut off, so the Redo here gives the steps still done
				state("stateAmplification", "stateClientInteractive");
				using (Program.Context.ActionManager.GetUndoableActionScope(new Token("UNDO_VOLUME_UP")))
					session.Fitting.Slots.Active.Tuning1.Both.Volume.Data.Increase();
				Assert.True(undo.Execute(1));
				state("stateClientInteractive", "stateAmplification");
				Assert.True(redo.Execute(1));
				Assert.Equal(0, volume());
				Assert.True(undo.Execute(1));
				state("stateAmplification", "stateClientInteractive");
				Assert.True(undo.Execute(2));
				Assert.Equal(1, volume());
				// the copy S1 -> S3 (client-interactive's list) swapped S2 <-> S3 (Amplification's list): Undo of the copy takes it away
				// where the swap moved it (the Noise program stays) and Redo gives it back there, no second copy
				Action<string, int, string> tick = (list, slot, target) => { var box = (CheckedListBox)Program.MainWindow.Controls.Find(list, true)[slot]; box.SetItemChecked(box.Items.Cast<object>().Select(item => item.ToString()).ToList().IndexOf(target), true); Application.DoEvents(); };
				Func<IEnumerable<string>> programs = () => new[] { SlotId.S1, SlotId.S2, SlotId.S3 }.Select(slot => session.Fitting.Slots[slot].Data.ContentName?.Id);
				state("stateClientInteractive", "stateProgramAssignment");
				tick("trig1Copy", 0, "S3");
				state("stateAmplification", "stateProgramAssignment");
				tick("trig1Swap", 1, "S3");
				Assert.Equal(new[] { "Universal", "Universal", "Noise" }, programs());
				state("stateClientInteractive", "stateClientInteractive");
				Assert.True(undo.Execute(1));
				Assert.Equal(new[] { "Universal", null, "Noise" }, programs());
				Assert.True(redo.Execute(1));
				Assert.Equal(new[] { "Universal", "Universal", "Noise" }, programs());
				// the program the copy was made on, swapped S1 <-> S3 since and played there, plays on after the copy's Undo
				state("stateAmplification", "stateProgramAssignment");
				tick("trig1Swap", 0, "S3");
				session.Fitting.Slots.Data.ActiveSlot = SlotId.S3;
				state("stateClientInteractive", "stateClientInteractive");
				Assert.True(undo.Execute(1));
				Assert.Equal(new[] { "Noise", null, "Universal" }, programs());
				Assert.Equal(SlotId.S3, session.Fitting.Slots.Data.ActiveSlot);
				chip = Evvonex.Tests.Instruments.InstrumentTests.ReadChip(Side.Left);
				chip.IChipStatus.ReadChipStatus();
				Assert.Equal(3, chip.IChipStatus.Program);
				Program.Context.RunIdleActions();   // what waits for the idle loop (the program buttons) runs before the program closes
			});
		}
		/// <summary>G33: the language chosen on the language page that the Language command opens becomes the program's language (its
		/// user-interface culture) and is kept: the next module started has it.</summary>
		[Fact]
		public void G33_LanguageChosenInThePreferencesBecomesTheProgramsLanguage()
		{
			Language kept = ApplicationStrings.CurrentLanguage;
			using (new FacadeTestData())
			using (var ui = new Ui())
			{
				Program.Start().Show();
				try
				{
					string chosen = ApplicationStrings.CurrentCulture == "de-DE" ? "fr-FR" : "de-DE";
					ui.On("PreferencesStatePresenter", preferences =>
					{
						((ComboBox)preferences.Controls.Find("cbxLanguage", true)[0]).SelectedItem = chosen;
						Ui.Click(preferences, "btnOK");
					});
					StartTests.Execute("Language");
					Assert.Contains("PreferencesStatePresenter", ui.Shown);
					Assert.Equal(chosen, ApplicationStrings.CurrentCulture);
					Assert.Equal(chosen, System.Globalization.CultureInfo.CurrentUICulture.Name);
					StartTests.Execute("ClientManager");
					Assert.Equal(chosen, ApplicationStrings.CurrentCulture);
				}
				finally
				{
					ApplicationStrings.CurrentLanguage = kept;
					Program.MainWindow.Close();
				}
			}
		}
	}
}
