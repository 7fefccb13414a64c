using System;
using System.Linq;
using System.Windows.Forms;
using Evvonex.Common;
using Evvonex.Gui.BLFacade;
using Evvonex.Gui.BLFacade.V01.Data;
using Evvonex.Gui.BLFacade.V01;
using Evvonex.Gui.Common;
using Evvonex.Start;
using Evvonex.Tests.Facade;
using Evvonex.Vcl.Common;
using Xunit;

namespace Evvonex.Tests.Gui
{
	/// <summary>G15-G28: the fitting module of the running program, on instruments set up through the facade session.</summary>
	public class GuiBJobTests
	{
		private static string Cells(ITuningSide side)
		{
			var grid = side.ResponseGrid.Data.Values;
			var cells = new System.Text.StringBuilder();
			for (int row = 0; row < grid.RowCount; row++)
				for (int col = 0; col < grid.ColCount; col++) cells.Append(grid[row, col]).Append(' ');
			return cells.ToString();
		}

		private static ITuningControlData Tuning1(ISession session, Sides side, string control) => ((ITuningControl)session.Fitting.Slots.Active.Tuning1[side][control]).Data;

		private static T Find<T>(Control root, string name) where T : Control => root.Controls.Find(name, true).OfType<T>().First(c => c.Visible);

		private static int[] Row(ITuningGrid grid, int row) => Enumerable.Range(0, grid.Data.Values.ColCount).Select(col => grid.Data.Values[row, col]).ToArray();

		[Fact]
		public void G15_SimpleControlClickedOnTheTuningPage_RaisesBothSides_AndResetTakesItBack()
		{
			StartTests.InFitting("stateAmplification", (session, ui) =>
			{
				var window = Program.MainWindow;
				var tuning2 = session.Fitting.Slots.Active.Tuning2;
				Find<Button>(window, "btnUpMPO").PerformClick();
				Assert.True(Find<Button>(window, "RESET_CHANGE_LEFT").Enabled);   // the MPO alone differs from the session's start
				Find<Button>(window, "btnUpVolume").PerformClick();

				Assert.Equal(1, Tuning1(session, Sides.Left, "Volume").Level);
				Assert.Equal(1, Tuning1(session, Sides.Right, "Volume").Level);
				Assert.Equal(new[] { 1, 1, 1, 1, 1, 1, 1, 1 }, Row(tuning2[Sides.Left].MpoGrid, 0));

				// Tuning 2: two cells selected in the left gain grid, common up raises them a step on both (coupled) sides
				Find<ComboBox>(window, "selectOneController").SelectedIndex = 1;
				Program.Context.RunIdleActions();
				int[] gains = Row(tuning2[Sides.Right].ResponseGrid, 1);
				var grid = Find<DataGridView>(Find<Control>(window, "tuningGridLeft"), "dataGrid");
				grid.Rows[1].Cells[2].Selected = grid.Rows[1].Cells[3].Selected = true;
				Assert.True(Find<Button>(window, "trigCommonUp").Enabled);
				Find<Button>(window, "trigCommonUp").PerformClick();
				gains[2]++;
				gains[3]++;
				Assert.Equal(gains, Row(tuning2[Sides.Left].ResponseGrid, 1));
				Assert.Equal(gains, Row(tuning2[Sides.Right].ResponseGrid, 1));

				// soft noise management: the left choice, then a button of the right side clicked twice (the button of the state the
				// side holds stays pressed), which its choice then shows
				Find<ComboBox>(Find<Control>(window, "softNoiseManagementLeft"), "sel1SoftNoiseManagement").SelectedIndex = 0;
				Assert.Equal("Off", session.Fitting.Slots.Active[Side.Left].Data.SoftNoiseManagementStateId);
				var right = Find<Control>(window, "softNoiseManagementRight");
				var strong = Find<CheckBox>(right, "btnSoftNoiseManagement2");
				for (int i = 0; i < 2; i++) typeof(Control).GetMethod("OnClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(strong, new object[] { EventArgs.Empty });
				Assert.True(strong.Checked);
				Assert.Equal("Strong", session.Fitting.Slots.Active[Side.Right].Data.SoftNoiseManagementStateId);
				Assert.Equal("Strong", ((ISelectOne)Find<ComboBox>(right, "sel1SoftNoiseManagement")).SelectedItemId);
				// set apart, the right Off; coupled again, the right instrument holds the left's Strong that both then show
				var coupled = Find<CheckBox>(window, "boolSidesAreCoupled");
				coupled.Checked = false;
				Find<CheckBox>(Find<Control>(window, "softNoiseManagementRight"), "btnSoftNoiseManagement0").Checked = true;
				coupled.Checked = true;
				coupled.Checked = false;
				Assert.Equal("Strong", session.Fitting.Slots.Active[Side.Right].Data.SoftNoiseManagementStateId);
				coupled.Checked = true;

				// the toolbar's reset of the left side offers its choices; the one picked resets that side only
				var reset = Find<Button>(window, "RESET_CHANGE_LEFT");
				Assert.True(reset.Enabled);
				reset.PerformClick();
				reset.ContextMenuStrip.Items["SessionStart"].PerformClick();
				Assert.Equal(0, Tuning1(session, Sides.Left, "Volume").Level);
				Assert.Equal(1, Tuning1(session, Sides.Right, "Volume").Level);
				Assert.Equal(new int[8], Row(tuning2[Sides.Left].MpoGrid, 0));
				Assert.Equal(new[] { 1, 1, 1, 1, 1, 1, 1, 1 }, Row(tuning2[Sides.Right].MpoGrid, 0));

				// own voice: the low bands of loud sounds (the grid's upper rows); sound (brighter): the high bands
				Find<ComboBox>(window, "selectOneController").SelectedIndex = 0;
				Program.Context.RunIdleActions();
				Find<Button>(window, "btnUpOwnVoice").PerformClick();
				Find<Button>(window, "btnRightSound").PerformClick();
				Assert.Equal(new[] { 1, 1, 1, 1, 1, 1, 1, 1 }, Row(tuning2[Sides.Left].ResponseGrid, 0));
				Assert.Equal(new[] { 0, 0, 0, 0, 1, 1, 1, 1 }, Row(tuning2[Sides.Left].ResponseGrid, 3));
			});
		}

		[Fact]
		public void G26_DirectionChosenInTheCopyWizard_AndAccepted_GivesTheOtherSideTheSourceSidesTuning_OnTheChip()
		{
			StartTests.InFitting("stateAmplification", (session, ui) =>
			{
				Func<Side, int> chip = side => Evvonex.Tests.Instruments.InstrumentTests.ReadChip(side).IAllPrograms.GetIProgram(1).GetGain(0).GetValue(5, 3);
				int left = chip(Side.Left);
				var slot = session.Fitting.Slots[SlotId.S1][TuningType.Post_1000];
				slot[Sides.Left]["LoudSounds"].Data.Increase();
				Assert.NotEqual(Cells(slot[Sides.Left]), Cells(slot[Sides.Right]));
				ui.On("CopyLRWizardPresenter", wizard =>
				{
					var direction = (ComboBox)wizard.Controls.Find("socTransferDirection", true)[0];
					Assert.Equal(1, direction.SelectedIndex);   // right to left, as the command says
					direction.SelectedIndex = 0;                // the user turns it: left to right
					Ui.Click(wizard, "btnAccept");
					Ui.Click(wizard, "btnCancel");
					Assert.False(wizard.Visible);
				});

				StartTests.Execute("COPY_RIGHT_TO_LEFT");

				Assert.Equal(new[] { "CopyLRWizardPresenter" }, ui.Shown);
				Assert.Equal(1, slot[Sides.Right]["LoudSounds"].Data.Level);
				Assert.Equal(Cells(slot[Sides.Left]), Cells(slot[Sides.Right]));
				session.Data.ShallSaveToHIs = true;
				session.Data.StartSaveFlow();
				Assert.Equal(left + 1, chip(Side.Right));
			});
		}
	}
}
