using System;
using System.Linq;
using System.Windows.Forms;
using Evvonex.Common;
using Evvonex.Gui.BLFacade.V01;
using Xunit;

namespace Evvonex.Tests.Gui
{
	/// <summary>G5 in the started program: the password entry the detection dialog shows for a locked instrument.</summary>
	public class GuiKJobTests
	{
		/// <summary>Types the password into the one password box of the detection dialog (the locked left side's), then applies.</summary>
		private static void ApplyWithPassword(Ui ui, string password)
		{
			ui.On("HIDetectionStatePresenter", detection =>
			{
				Control box = DetectionTests.All(detection).Single(c => c.Name == "tbxPassword");
				box.Text = password;
				Ui.Click(detection, "btnApply");
			});
			StartTests.Execute("Detection");
		}

		[Fact]
		public void G5_LockedInstrumentStaysOutWithAWrongPasswordTypedInTheDetectionDialog_AndJoinsWithItsOwn()
		{
			Environment.SetEnvironmentVariable("EVVONEX_HI_PASSWORD_LEFT", "4711");
			try
			{
				StartTests.Started(ui =>
				{
					ApplyWithPassword(ui, "1234");
					using (ISession session = StartTests.Session()) Assert.Equal(Sides.Right, session.ConnectedSides);
					ApplyWithPassword(ui, "4711");
					using (ISession session = StartTests.Session()) Assert.Equal(Sides.Both, session.ConnectedSides);
					Assert.Equal(new[] { "HIDetectionStatePresenter", "HIDetectionStatePresenter" }, ui.Shown);
				});
			}
			finally { Environment.SetEnvironmentVariable("EVVONEX_HI_PASSWORD_LEFT", null); }
		}
	}
}
