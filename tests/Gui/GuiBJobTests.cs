using System;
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

		[Fact]
		public void G15_SimpleControlClickedOnTheTuningPage_RaisesBothSides_AndResetTakesItBack()
		{
			StartTests.InFitting("stateAmplification", (session, ui) =>
			{
				foreach (var button in Program.MainWindow.Controls.Find("btnUpVolume", true))
					if (button.Visible) ((IButtonControl)button).PerformClick();

				Assert.Equal(1, Tuning1(session, Sides.Left, "Volume").Level);
				Assert.Equal(1, Tuning1(session, Sides.Right, "Volume").Level);
				var reset = Program.Context.ActionManager.GetCommand<PickCommand>("RESET_CHANGE_LEFT");
				Assert.True(reset.Enabled);
				reset.Execute(reset.Choices[0].Id);
				Assert.Equal(0, Tuning1(session, Sides.Left, "Volume").Level);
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
