using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Evvonex.Common;
using Evvonex.Gui.BLFacade.V01;
using Evvonex.Gui.BLFacade.V01.Data;
using Evvonex.Gui.Common;
using Evvonex.Start;
using Evvonex.Tests.Facade;
using Xunit;

namespace Evvonex.Tests.Gui
{
	/// <summary>G5: the instruments are detected from the toolbar of the running program (then AutoFit, G24, can start).</summary>
	public class DetectionTests
	{
		internal static IEnumerable<Control> All(Control control) => control.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c)));

		[Fact]
		public void G5_DetectionFromTheToolbarFindsBothSimulatedInstruments_AndAcceptingConnectsThemToTheSession()
		{
			StartTests.Started(ui =>
			{
				var found = new List<string>();
				bool closed = false;
				ui.On("HIDetectionStatePresenter", detection =>
				{
					found.AddRange(All(detection).Where(c => c.Name == "lblHIName" && c.Text != "").Select(c => c.Text));
					// a button without a token shows its id; the flow's actions are buttons: accept takes the instruments found
					Assert.Equal("btnApply", detection.Controls.Find("btnApply", true).First().Text);
					All(detection).OfType<Button>().First(b => b.Text == "accept").PerformClick();
					closed = !detection.Visible;
				});
				StartTests.Execute("Detection");
				Assert.Equal(new[] { "HIDetectionStatePresenter" }, ui.Shown);
				Assert.Equal(2, found.Count);
				Assert.Contains(found, name => name.EndsWith("1001"));
				Assert.Contains(found, name => name.EndsWith("1002"));
				Assert.True(closed);
				using (var session = Program.Context.GetActiveSession<ISession>())
				{ Assert.Equal(Sides.Both, session.ConnectedSides); }
				// the REM fit can start now, for the detected instruments
				Assert.True(Program.Context.ActionManager.GetCommand<Evvonex.Vcl.Common.SimpleCommand>("AutoFit").Enabled);
				// in the fitting, a detection that finds none says so, and its Cancel leaves the fitting; found again, they join it
				StartTests.Execute("StartOrReinitializeFitting");
				using (var session = StartTests.Session()) session.Fitting.Slots[SlotId.S1][TuningType.Post_1000][Sides.Right]["Volume"].Data.Increase();
				var none = new List<string>();
				ui.On("HIDetectionStatePresenter", detection => { none.AddRange(All(detection).Where(c => c.Name == "lblHIName" && c.Text != "").Select(c => c.Text)); Ui.Click(detection, "btnCancel"); });
				ui.On("HIDetectionStatePresenter", detection => Ui.Click(detection, "btnApply"));
				try
				{
					foreach (string side in new[] { "NONE", null })
					{
						System.Environment.SetEnvironmentVariable("LEGO2MM2_LEFT", side);
						System.Environment.SetEnvironmentVariable("LEGO2MM2_RIGHT", side);
						StartTests.Execute("Detection");
						Assert.Equal("FittingMainPresenter", Program.MainPresenter.GetType().Name);
					}
				}
				finally { System.Environment.SetEnvironmentVariable("LEGO2MM2_LEFT", null); System.Environment.SetEnvironmentVariable("LEGO2MM2_RIGHT", null); }
				Assert.Equal(new[] { "LBL_END_NONE", "LBL_END_NONE" }, none);
				using (var session = Program.Context.GetActiveSession<ISession>())
				{
					Assert.Equal(Sides.Both, session.ConnectedSides);
					// the same instruments keep their fitting: the one the page tunes is the one its graph shows (and Save writes)
					var volume = session.Fitting.Slots[SlotId.S1][TuningType.Post_1000][Sides.Right]["Volume"].Data;
					volume.Increase();
					Assert.Equal(2, volume.Level);
					Assert.All(session.Fitting.Slots.Audible[Side.Right].Graph.Data.GetResponseCurve(60).YValues, gain => Assert.Equal(2, gain));
				}
				// coupled, with the right away: the Tuning 2 page open during the detection shows the left alone, and the step of both sides tunes the left; the pages made again meanwhile show the right once it is back,
				// and Tuning 1 the set of both; another instrument on the right: the pages show it from its chip, as Save writes it
				System.Func<ComboBox> pages = () => (ComboBox)Program.MainWindow.Controls.Find("selectOneController", true).First(c => c.Visible);
				System.Func<bool> rightGrid = () => Program.MainWindow.Controls.Find("tuningGridRight", true).Any(c => c.Controls.Find("dataGrid", true).Any(g => g.Visible));
				System.Func<IEnumerable<string>> buttons = () => All(Program.MainWindow).Where(c => c.Visible && c.Name.StartsWith("trig") && (c.Name.EndsWith("Up") || c.Name.EndsWith("Down"))).Select(c => c.Name).OrderBy(n => n.Length);
				System.Func<string> sets = () => string.Join(",", All(Program.MainWindow).Where(c => c.Name.StartsWith("tuning1Controls") && c.Controls.Find("btnUpVolume", true).Any(b => b.Visible)).Select(c => c.Name.Substring(15)));
				for (int i = 0; i < 6; i++) ui.On("HIDetectionStatePresenter", detection => Ui.Click(detection, "btnApply"));
				try
				{
					pages().SelectedIndex = 1;
					System.Environment.SetEnvironmentVariable("LEGO2MM2_RIGHT", "NONE");
					StartTests.Execute("Detection");
					Assert.False(rightGrid());
					pages().SelectedIndex = 0;
					using (var session = StartTests.Session())
					{
						((ITuningControl)session.Fitting.Slots.Active.Tuning1.Both["Volume"]).Data.Increase();
						Assert.Equal(1, ((ITuningControl)session.Fitting.Slots.Active.Tuning1[Sides.Left]["Volume"]).Data.Level);
					}
					StartTests.Execute("Prefitting");
					StartTests.Execute("Fitting");
					System.Environment.SetEnvironmentVariable("LEGO2MM2_RIGHT", null);
					StartTests.Execute("Detection");
					Assert.Equal("Both", sets());
					pages().SelectedIndex = 1;
					Assert.True(rightGrid());
					using (var session = StartTests.Session())
					{
						Assert.Equal(2, session.Fitting.Slots.Active.Tuning2[Sides.Right].ResponseGrid.Data.Values[0, 0]);
						System.Environment.SetEnvironmentVariable("LEGO2MM2_RIGHT", "ALOHA23:1:0:1:100");
						StartTests.Execute("Detection");
						Assert.Equal(0, session.Fitting.Slots.Active.Tuning2[Sides.Right].ResponseGrid.Data.Values[0, 0]);
						// the right away and back while the page stays open: it shows both grids again and the buttons of both sides
						foreach (string side in new[] { "NONE", "ALOHA23:1:0:1:100" })
						{
							System.Environment.SetEnvironmentVariable("LEGO2MM2_RIGHT", side);
							StartTests.Execute("Detection");
						}
						Assert.True(rightGrid());
						Assert.Equal(new[] { "trigCommonUp", "trigCommonDown" }, buttons());
						session.Fitting.Slots.Data.SidesAreCoupled = false;
					}
					// uncoupled, on Tuning 3: the right away and the left exchanged at one detection, the page shows the left alone, with the
					// up and down buttons of the left only
					pages().SelectedIndex = 2;
					System.Environment.SetEnvironmentVariable("LEGO2MM2_RIGHT", "NONE");
					System.Environment.SetEnvironmentVariable("LEGO2MM2_LEFT", "ALOHA04:1:0:1:100");
					StartTests.Execute("Detection");
					Assert.False(rightGrid());
					Assert.Equal(new[] { "trigLeftUp", "trigLeftDown" }, buttons());
				}
				finally { System.Environment.SetEnvironmentVariable("LEGO2MM2_RIGHT", null); System.Environment.SetEnvironmentVariable("LEGO2MM2_LEFT", null); }
			});
		}
	}
}
