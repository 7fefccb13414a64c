using System;
using Evvonex.Common;
using Evvonex.Gui.BLFacade.V01;
using Evvonex.Start;
using Evvonex.Tests.Facade;
using Xunit;

namespace Evvonex.Tests.Gui
{
	/// <summary>G4, G5 in the started program: the error paths of detection, driven through the toolbar commands and the dialogs they open.</summary>
	public class GuiFJobTests
	{
		[Fact]
		public void G4_FamilySelectionWithoutAProgrammingDevice_OpensTheNoProgrammingDeviceDialog()
		{
			Environment.SetEnvironmentVariable("LEGO2MM2_DEVICE", "NONE");
			try
			{
				using (new FacadeTestData())
				using (var ui = new Ui())
				{
					Program.Start().Show();
					try
					{
						StartTests.Execute("FamilySelectionStateMachine");
						Assert.Contains("NoProgrammingDeviceDialogPresenter", ui.Shown);
					}
					finally { Program.MainWindow.Close(); }
				}
			}
			finally { Environment.SetEnvironmentVariable("LEGO2MM2_DEVICE", null); }
		}

		[Fact]
		public void G5_LockedInstrumentDetectedFromTheToolbar_StaysOutOfTheSessionWhenDetectionIsApplied()
		{
			Environment.SetEnvironmentVariable("EVVONEX_HI_PASSWORD_LEFT", "4711");
			try
			{
				using (new FacadeTestData())
				using (var ui = new Ui())
				{
					Program.Start().Show();
					try
					{
						ui.On("HIDetectionStatePresenter", detection => Ui.Click(detection, "btnApply"));
						StartTests.Execute("Detection");
						Assert.Equal(new[] { "HIDetectionStatePresenter" }, ui.Shown);
						using (var session = Program.Context.GetActiveSession<ISession>())
							Assert.Equal(Sides.Right, session.ConnectedSides);
					}
					finally { Program.MainWindow.Close(); }
				}
			}
			finally { Environment.SetEnvironmentVariable("EVVONEX_HI_PASSWORD_LEFT", null); }
		}
	}
}
