using System;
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
using Xunit;

namespace Evvonex.Tests.Gui
{
	/// <summary>G16-G25: the fitting module's program, option, logging and pairing jobs of the running program, driven through its pages as a user does.</summary>
	public class GuiEJobTests
	{
		private static T Find<T>(string name) where T : Control => Program.MainWindow.Controls.Find(name, true).OfType<T>().First(c => c.Visible);

		[Fact]
		public void G18_FeatureChosenOnTheProgramFeaturesPage_AndFrequencyCompressionTicked_AreTheActiveSlotsOnBothSides()
		{
			StartTests.InFitting("statePrograms", (session, ui) =>
			{
				Find<ComboBox>("NoiseReduction").SelectedIndex = 2;
				Assert.True(Program.MainPresenter.StateMachine.ActivateState("stateFrequencyCompression"));
				Find<CheckBox>("FrequencyCompression").Checked = true;
				Assert.True(Program.MainPresenter.StateMachine.ActivateState("stateInstrumentFeatures"));
				Find<ComboBox>("BatteryIndicator").SelectedIndex = 0;   // Off

				var slot = session.Fitting.Slots[SlotId.S1];
				foreach (var side in new[] { Side.Left, Side.Right })
				{
					Assert.Equal("Strong", slot.Features.Data["NoiseReduction"][side].SelectedItemId);
					Assert.Equal("On", slot.FrequencyCompression.Data["FrequencyCompression"][side].SelectedItemId);
					Assert.Equal("Off", session.Fitting.Features.Data["BatteryIndicator"][side].SelectedItemId);
				}

				// the box shows the sides' coupling; uncoupled, each side has its own choice
				Assert.True(Program.MainPresenter.StateMachine.ActivateState("statePrograms"));
				Assert.True(Find<CheckBox>("chkSideCoupling").Checked);
				Find<CheckBox>("chkSideCoupling").Checked = false;
				var choices = Program.MainWindow.Controls.Find("NoiseReduction", true).OfType<ComboBox>().Where(c => c.Visible).ToList();
				Assert.Equal(new[] { "Right", "Left" }, choices.Select(c => c.Parent.Controls[c.Parent.Controls.GetChildIndex(c) - 1].Text));   // each after its side's name
				choices[0].SelectedIndex = 0;
				Assert.Equal("Strong", slot.Features.Data["NoiseReduction"][Side.Left].SelectedItemId);
				Assert.Equal("Off", slot.Features.Data["NoiseReduction"][Side.Right].SelectedItemId);
				Program.Context.RunIdleActions();   // what waits for the idle loop (the program buttons) runs before the program closes
			});
		}

		[Fact]
		public void G20_ControlUntickedOnTheOptionsPage_IsOffOnBothInstruments()
		{
			StartTests.InFitting("stateOptions", (session, ui) =>
			{
				var programButton = Find<CheckBox>("ProgramButton");
				Assert.True(programButton.Checked);
				programButton.Checked = false;
				Assert.Contains("LBL_SOUNDGATE", Find<Label>("lblTitle").Text);   // the external devices to pair
				Find<ComboBox>("selectOneController").SelectedIndex = 2;   // controls, audible indicators, visual indicators
				Find<CheckBox>("StatusLight").Checked = false;

				foreach (var side in new[] { Side.Left, Side.Right })
				{
					Assert.Equal("Off", session.Fitting.Controls.Data["ProgramButton"][side].SelectedItemId);
					Assert.Equal("Off", ((IIndicators)session.Fitting["VisualIndicators"]).Data["StatusLight"][side].SelectedItemId);
				}

				// uncoupled, each instrument has its own control
				Find<ComboBox>("selectOneController").SelectedIndex = 0;
				Find<CheckBox>("chkSideCoupling").Checked = false;
				Program.MainWindow.Controls.Find("ProgramButton", true).OfType<CheckBox>().First(c => c.Visible).Checked = true;   // the right's, listed first
				Assert.Equal("Off", session.Fitting.Controls.Data["ProgramButton"][Side.Left].SelectedItemId);
				Assert.Equal("On", session.Fitting.Controls.Data["ProgramButton"][Side.Right].SelectedItemId);
			});
		}

		[Fact]
		public void G17_ProgramsSwappedAndDeletedOnTheProgramAssignmentPage_TakeTheirTuningAlong_AndAProgramButtonPlaysItsProgram()
		{
			StartTests.InFitting("stateAmplification", (session, ui) =>
			{
				var button = Find<CheckBox>("btnProgram2");
				typeof(Control).GetMethod("OnClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(button, new object[] { EventArgs.Empty });
				Assert.Equal(SlotId.S2, session.Fitting.Slots.Data.ActiveSlot);
				Assert.True(button.Checked);
				var empty = Find<CheckBox>("btnProgram4");   // an empty slot is not made audible: the selector stays on the program that plays
				typeof(Control).GetMethod("OnClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(empty, new object[] { EventArgs.Empty });
				Assert.Equal(SlotId.S2, session.Fitting.Slots.Data.ActiveSlot);
				Assert.True(button.Checked && !empty.Checked);
				session.Fitting.Slots[SlotId.S2][TuningType.Post_1000][Sides.Left]["LoudSounds"].Data.Increase();
				Assert.True(Program.MainPresenter.StateMachine.ActivateState("stateProgramAssignment"));
				var header = Program.MainWindow.Controls.Find("lblHeader", true)[0];
				Assert.Equal("S1: Universal", header.Text);   // the slot's row shows its program from the start
				var swap = (CheckedListBox)Program.MainWindow.Controls.Find("trig1Swap", true)[0];
				Assert.Equal(new[] { "S2" }, swap.Items.Cast<object>().Select(item => item.ToString()));   // programs only: the first slot never empties

				swap.SetItemChecked(0, true);
				Application.DoEvents();

				Assert.Equal("S1: Noise", header.Text);
				Assert.Equal(1, session.Fitting.Slots[SlotId.S1][TuningType.Post_1000][Sides.Left]["LoudSounds"].Data.Level);
				ui.On("MessageBoxDialogPresenter", confirmation => Ui.Click(confirmation, "btnOK"));

				((IButtonControl)Program.MainWindow.Controls.Find("btnDelete", true)[0]).PerformClick();

				Assert.Equal(new[] { "MessageBoxDialogPresenter" }, ui.Shown);
				Assert.Equal("S1: Universal", header.Text);   // the programs after it move down one slot
				Assert.Null(session.Fitting.Slots[SlotId.S2].Data.ContentName);
				Assert.Equal("S2", Program.MainWindow.Controls.Find("lblHeader", true)[1].Text);
				// a program chosen for the slot the delete emptied starts from its own tuning, not the deleted program's
				((Evvonex.Vcl.WinForms.VclDropDownMenu)Program.MainWindow.Controls.Find("ddmSelect", true)[4]).Pick("Music", null);
				Assert.Equal("Music", session.Fitting.Slots[SlotId.S5].Data.ContentName?.Id);
				Assert.Equal(0, session.Fitting.Slots[SlotId.S5][TuningType.Post_1000][Sides.Left]["LoudSounds"].Data.Level);
				Assert.True(Program.Context.ActionManager.GetCommand<StackCommand>("Undo").Execute(2));
				Assert.Equal("S1: Noise", header.Text);   // undo gives the deleted program back, and the page shows it
				Program.Context.RunIdleActions();   // what waits for the idle loop (the program buttons) runs before the program closes
			});
		}

		[Fact]
		public void G16_SolutionAppliedOnTheClientInteractivePage_RaisesTheSoftSoundsOfBothSides()
		{
			StartTests.InFitting("stateClientInteractive", (session, ui) =>
			{
				Find<ComboBox>("sel1Problems").SelectedIndex = 1;   // soft sounds too weak
				Find<ComboBox>("sel1Solutions").SelectedIndex = 0;  // more soft sounds
				var apply = Find<Button>("btnApply");
				Assert.True(apply.Enabled);
				apply.PerformClick();

				var slot = session.Fitting.Slots[SlotId.S1][TuningType.Post_1000];
				Assert.Equal(2, slot[Sides.Left]["SoftSounds"].Data.Level);
				Assert.Equal(2, slot[Sides.Right]["SoftSounds"].Data.Level);
			});
		}

		[Fact]
		public void G19_FeedbackMeasuredFromTheFeedbackManager_AndAccepted_MakesBothSidesThresholdsMeasured()
		{
			StartTests.InFitting("stateFeedbackManager", (session, ui) =>
			{
				var feedback = session.Fitting.Slots.Active.Feedback.Data;
				Assert.NotEqual("Measured", feedback.ThresholdSources[Side.Left].SelectedItemId);
				// the left gains of the fitting raised above what is stable, not yet saved to the instrument
				for (int i = 0; i < 50; i++) session.Fitting.Slots[SlotId.S1][TuningType.Post_1000][Sides.Left]["SoftSounds"].Data.Increase();
				ui.On("FeedbackMeasurementStatePresenter", dialog =>
				{
					Ui.Click(dialog, "btnNext");
					// the result page shows each side's result
					foreach (string side in new[] { "Left", "Right" })
						Assert.StartsWith("ID_FBM_INFO_", dialog.Controls.Find(side, true).First().Text);
					Assert.Equal("ID_FBM_INFO_FEEDBACK_RISK", dialog.Controls.Find("Left", true).First().Text);
					var accept = dialog.Controls.Find("btnApply", true).First(b => b.Visible && b.Enabled);
					((IButtonControl)accept).PerformClick();
				});

				Find<Button>("trigCommonMeasure").PerformClick();

				Assert.Equal(new[] { "FeedbackMeasurementStatePresenter" }, ui.Shown);
				Assert.Equal("Measured", feedback.ThresholdSources[Side.Left].SelectedItemId);
				Assert.Equal("Measured", feedback.ThresholdSources[Side.Right].SelectedItemId);
				Assert.True(Find<CheckBox>("boolMeasured").Checked);
				Assert.Equal("boolMeasured", Find<CheckBox>("boolMeasured").Text);   // a box shows what it ticks
			});
		}

		[Fact]
		public void G22_LoggingTickedOnTheDataLoggingPage_ShowsEachSidesProgramUsage()
		{
			StartTests.InFitting("stateDataLogging", (session, ui) =>
			{
				Assert.Empty(Program.MainWindow.Controls.Find("chart", true).Where(c => c.Visible));
				Find<CheckBox>("chkLoggingActive").Checked = true;
				Assert.True(session.Fitting.Logging.Data.GetLoggingEnabled());

				var charts = Program.MainWindow.Controls.Find("chart", true).OfType<IChart>().Where(c => ((Control)c).Visible).ToList();
				Assert.Equal(2, charts.Count);
				Assert.All(charts, chart => Assert.NotEmpty(chart.Points));

				// the environments page shows those of the program played, as it opens
				var pages = Find<ComboBox>("selectOneController");
				pages.SelectedIndex = pages.FindStringExact("LBL_DL_BTN_ENVIRONMENTS");
				charts = Program.MainWindow.Controls.Find("chart", true).OfType<IChart>().Where(c => ((Control)c).Visible).ToList();
				Assert.Equal(2, charts.Count);
				Assert.All(charts, chart => Assert.Equal(100, chart.Points["Universal"]));

				// a program played while logging runs has its share and its environments on both pages, as the first has
				System.Threading.Thread.Sleep(300);
				typeof(Control).GetMethod("OnClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(Find<CheckBox>("btnProgram2"), new object[] { EventArgs.Empty });
				Program.Context.RunIdleActions();   // the program buttons follow before the program closes
				System.Threading.Thread.Sleep(300);
				foreach (var program in new[] { "S1 Universal", "S2 Noise" })
				{
					Find<ComboBox>("Slots").SelectedIndex = Find<ComboBox>("Slots").FindStringExact(program);
					charts = Program.MainWindow.Controls.Find("chart", true).OfType<IChart>().Where(c => ((Control)c).Visible).ToList();
					Assert.Equal(2, charts.Count);
					Assert.All(charts, chart => Assert.Equal(100, chart.Points[program.Split(' ')[1]]));
				}
				pages.SelectedIndex = pages.FindStringExact("LBL_DL_BTN_STATISTICS");
				charts = Program.MainWindow.Controls.Find("chart", true).OfType<IChart>().Where(c => ((Control)c).Visible).ToList();
				Assert.All(charts, chart => Assert.True(chart.Points["S1"] > 0 && chart.Points["S2"] > 0));

				// logging switched off ends the period: its shares, whole percentages that add up to 100, count no further
				Find<CheckBox>("chkLoggingActive").Checked = false;
				var shares = charts.Select(chart => string.Join(",", chart.Points)).ToList();
				Assert.All(charts, chart => Assert.Equal(100, chart.Points.Values.Sum()));
				System.Threading.Thread.Sleep(300);
				pages.SelectedIndex = pages.FindStringExact("LBL_DL_BTN_ENVIRONMENTS");
				pages.SelectedIndex = pages.FindStringExact("LBL_DL_BTN_STATISTICS");
				charts = Program.MainWindow.Controls.Find("chart", true).OfType<IChart>().Where(c => ((Control)c).Visible).ToList();
				Assert.Equal(shares, charts.Select(chart => string.Join(",", chart.Points)));

				// switched on again, a new period: both pages tell of the program played in it alone
				Find<CheckBox>("chkLoggingActive").Checked = true;
				Assert.All(charts, chart => Assert.Equal(100, chart.Points["S2"]));
				pages.SelectedIndex = pages.FindStringExact("LBL_DL_BTN_ENVIRONMENTS");
				Find<ComboBox>("Slots").SelectedIndex = Find<ComboBox>("Slots").FindStringExact("S1 Universal");
				Assert.Empty(Program.MainWindow.Controls.Find("chart", true).Where(c => c.Visible));

				// the volume control's usage has a page of its own, without the input-level view the data does not offer
				pages.SelectedIndex = pages.FindStringExact("LBL_DL_BTN_VC_USAGE");
				Assert.Equal("NoVolumeControlChanges", Find<Label>("lblNoDataAvailable").Text);
				Assert.DoesNotContain(Program.MainWindow.Controls.Find("btnMoreLeft", true), c => c.Visible);

				// Music put into S3, played a moment before S1, which is worn two hours (the time played the stand-in logged): two shares
				// below 1 % lifted to 1 %, the shares still add up to 100; the wearing hours are those of the period
				Assert.True(Program.MainPresenter.StateMachine.ActivateState("stateProgramAssignment"));
				((Evvonex.Vcl.WinForms.VclDropDownMenu)Program.MainWindow.Controls.Find("ddmSelect", true)[2]).Pick("Music", null);
				Assert.True(Program.MainPresenter.StateMachine.ActivateState("stateDataLogging"));
				foreach (var program in new[] { "btnProgram3", "btnProgram1" })
					typeof(Control).GetMethod("OnClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(Find<CheckBox>(program), new object[] { EventArgs.Empty });
				var instruments = Type.GetType("Evvonex.Bl.Instruments.InstrumentSession, Evvonex.Bl").GetProperty("Current").GetValue(null);
				var fitting = instruments.GetType().GetProperty("Fitting", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(instruments);
				((System.Collections.Generic.Dictionary<string, TimeSpan>)fitting.GetType().GetField("Played").GetValue(fitting))["S1"] = TimeSpan.FromHours(2);
				Find<CheckBox>("chkLoggingActive").Checked = false;
				pages = Find<ComboBox>("selectOneController");
				pages.SelectedIndex = pages.FindStringExact("LBL_DL_BTN_STATISTICS");
				charts = Program.MainWindow.Controls.Find("chart", true).OfType<IChart>().Where(c => ((Control)c).Visible).ToList();
				Assert.All(charts, chart => Assert.Equal(100, chart.Points.Values.Sum()));
				Assert.Equal("2", Find<Label>("lblTotalWearingTimeLeft").Text);

				// the environments page left on S3, whose program is then deleted: the page is entered again, S3 without data
				pages.SelectedIndex = pages.FindStringExact("LBL_DL_BTN_ENVIRONMENTS");
				Find<ComboBox>("Slots").SelectedIndex = Find<ComboBox>("Slots").FindStringExact("S3 Music");
				Assert.True(Program.MainPresenter.StateMachine.ActivateState("stateProgramAssignment"));
				ui.On("MessageBoxDialogPresenter", confirmation => Ui.Click(confirmation, "btnOK"));
				((IButtonControl)Program.MainWindow.Controls.Find("btnDelete", true)[2]).PerformClick();
				Assert.True(Program.MainPresenter.StateMachine.ActivateState("stateDataLogging"));
				Assert.Empty(Program.MainWindow.Controls.Find("chart", true).Where(c => c.Visible));

				// a new detection while logging is off: the statistics tell of the ended period as before
				pages = Find<ComboBox>("selectOneController");
				pages.SelectedIndex = pages.FindStringExact("LBL_DL_BTN_STATISTICS");
				shares = Program.MainWindow.Controls.Find("chart", true).OfType<IChart>().Where(c => ((Control)c).Visible).Select(chart => string.Join(",", chart.Points)).ToList();
				pages.SelectedIndex = pages.FindStringExact("LBL_DL_BTN_ENVIRONMENTS");
				ui.On("HIDetectionStatePresenter", detection => Ui.Click(detection, "btnApply"));
				StartTests.Execute("Detection");
				pages.SelectedIndex = pages.FindStringExact("LBL_DL_BTN_STATISTICS");
				Assert.Equal(shares, Program.MainWindow.Controls.Find("chart", true).OfType<IChart>().Where(c => ((Control)c).Visible).Select(chart => string.Join(",", chart.Points)));
				Assert.Equal("2", Find<Label>("lblTotalWearingTimeLeft").Text);
			});
		}

		[Fact]
		public void G23_LearningTickedOnceLoggingIsOn_KeepsTheLimitChosenOnTheLearningPage_AndIsAppliedInItsDialog()
		{
			StartTests.InFitting("stateDataLogging", (session, ui) =>
			{
				Find<CheckBox>("chkLoggingActive").Checked = true;
				Assert.True(Program.MainPresenter.StateMachine.ActivateState("stateDataLearning"));
				var learningActive = Find<CheckBox>("ckbLearningActive");
				Assert.True(learningActive.Enabled);
				learningActive.Checked = true;
				Find<ComboBox>("cbbLearningLimitLeftLower").SelectedIndex = 1;   // -6dB, -3dB, 0dB

				var learning = session.Fitting.Logging.Learning.Data;
				Assert.True(learning.GetLearningEnabled());
				Assert.Equal("-3dB", learning.LearningLimitLower[Side.Left].SelectedItemId);
				Assert.Equal("-6dB", learning.LearningLimitLower[Side.Right].SelectedItemId);

				// what was learned is applied in the learning dialog
				ui.On("LearningDialogPresenter", dialog =>
				{
					Assert.DoesNotContain(dialog.Controls.Find("rdbLeft", true), c => c.Visible);   // the side choice alone chooses the side
					Assert.EndsWith(DateTime.Today.ToString("d"), dialog.Controls.Find("lblGainChangesSinceLeft", true)[0].Text);
					Assert.Same(dialog.Controls.Find("gpxChartLeft", true)[0], dialog.Controls.Find("chartLeft", true)[0].Parent.Parent);   // each side's chart in its frame
					var s1 = (CheckBox)dialog.Controls.Find("S1", true)[0];
					s1.Checked = false;   // a program unticked for learning stays so on another side choice
					((ComboBox)dialog.Controls.Find("socSides", true)[0]).SelectedIndex = 2;
					Assert.False(s1.Checked);
					Ui.Click(dialog, "btnAccept");
				});
				StartTests.Execute("SHOW_LEARNING_GUI");
				Assert.Equal(new[] { "LearningDialogPresenter" }, ui.Shown);
				Assert.True(learning.IsApplied);
			});
		}

		[Fact]
		public void G21_AccessoryPairedInTheWizardFromTheOptionsPage_IsShownPairedWithItsCode_AndItsPairingRemoved()
		{
			StartTests.InFitting("stateOptions", (session, ui) =>
			{
				var sources = new System.Collections.Generic.List<string>();
				Action<Form> pair = wizard =>
				{
					Func<string, Button> button = name => wizard.Controls.Find(name, true).OfType<Button>().FirstOrDefault(b => b.Visible && b.Enabled);
					for (int step = 0; step < 10 && button("btnNext") != null; step++) button("btnNext").PerformClick();
					var source = wizard.Controls.Find("VolumeControlSource", true).OfType<ComboBox>().Single();
					Assert.Equal("LBL_RCP", wizard.Controls.Find("LBL_RCP", true).OfType<Label>().Single().Text);   // the accessory found, as information
					sources.Add(source.Text);
					source.SelectedIndex = source.Items.Count - 1;   // the external device
					button("btnApply").PerformClick();
				};
				ui.On("PairingStatePresenter", pair).On("PairingStatePresenter", pair);

				Find<Button>("trigStartPairing").PerformClick();

				Assert.Equal(new[] { "PairingStatePresenter" }, ui.Shown);
				Assert.True(session.Fitting.Controls.Pairing.Data.IsPaired);
				Assert.True(Find<Button>("trigRemovePairing").Visible);
				Assert.Contains(session.Fitting.Controls.Pairing.Data.Code, Find<Label>("lblCode").Text);

				// the pairing is removed, and paired again with the volume control source chosen before
				Find<Button>("trigRemovePairing").PerformClick();
				Assert.False(session.Fitting.Controls.Pairing.Data.IsPaired);
				Find<Button>("trigStartPairing").PerformClick();
				Assert.Equal(new[] { "HearingInstrument", "ExternalDevice" }, sources);
			});
		}

		[Fact]
		public void G25_ExternalRemModeTickedOnItsPage_IsOnForTheActiveSlotOnBothSides()
		{
			StartTests.InFitting("stateExternalRemMode", (session, ui) =>
			{
				var externalRem = Find<CheckBox>("ExternalREM");
				Assert.False(externalRem.Checked);
				externalRem.Checked = true;

				var mode = session.Fitting.Slots.Active.ExternalRemMode.Data["ExternalREM"];
				Assert.Equal("On", mode[Side.Left].SelectedItemId);
				Assert.Equal("On", mode[Side.Right].SelectedItemId);
			});
		}
	}
}
