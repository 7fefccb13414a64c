using System;
using System.Windows.Forms;
using Evvonex.Start;
using Evvonex.Tests.Facade;
using Xunit;

namespace Evvonex.Tests.Gui
{
	/// <summary>GUI jobs G29-G37 of helper gui-c, run in the started program.</summary>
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
					int choice = -1;
					ui.On("MessageBoxDialogPresenter", box => Ui.Click(box, "btnOK"))
						.On("ReportUnexpectedErrorDialogPresenter", report =>
						{
							choice = ((ComboBox)report.Controls.Find("socEMailOrTextFile", true)[0]).SelectedIndex;
							report.Close();
						});
					failing.Paint += (s, e) => { failing.Visible = false; throw new InvalidOperationException("unexpected"); };
					Program.MainWindow.Controls.Add(failing);
					failing.BringToFront();
					failing.Refresh();
					for (int i = 0; i < 100 && ui.Shown.Count < 2; i++)
					{
						Application.DoEvents();
						System.Threading.Thread.Sleep(20);
					}
					Assert.Equal(new[] { "MessageBoxDialogPresenter", "ReportUnexpectedErrorDialogPresenter" }, ui.Shown);
					Assert.Equal(0, choice);
				}
				finally
				{
					failing.Dispose();
					Program.MainWindow.Close();
				}
			}
		}
	}
}
