using System.Linq;
using System.Windows.Forms;
using Evvonex.Gui.BLFacade.V01;
using Evvonex.Gui.Common;
using Evvonex.Start;
using Evvonex.Tests.Facade;
using Evvonex.Vcl.Common;
using Xunit;

namespace Evvonex.Tests.Gui
{
	/// <summary>S1 and G1: the program starts into the module of its session, and the module commands switch the main presenter
	/// (to the fitting module once the session has a fitting, whose toolbar stays within the window).</summary>
	public class StartTests
	{
		/// <summary>Runs a command of the running module, then what waits for the idle loop (a module switch).</summary>
		internal static void Execute(string command)
		{
			Program.Context.ActionManager.GetCommand<SimpleCommand>(command).Execute();
			Program.Context.RunIdleActions();
		}

		/// <summary>Clicks the toolbar button of a command of the running module, then runs what waits for the idle loop.</summary>
		internal static void Click(string command)
		{
			((Button)Program.MainWindow.Controls.Find(command, true).First()).PerformClick();
			Program.Context.RunIdleActions();
		}

		internal static ISession Session() => Program.Context.GetActiveSession<ISession>();

		/// <summary>Saves an office audiogram point (left, air conduction, 40 dB at 1 kHz) in the session's editor.</summary>
		internal static void SaveAudiogramPoint(ISession session)
		{
			var audiogram = session.Client.Audiometry.Editors.Office.Data;
			audiogram.ActiveSide = Evvonex.Common.Side.Left;
			audiogram.ActiveCurveType = Evvonex.Gui.BLFacade.AudiogramMeasurement.AirConduction;
			Assert.True(audiogram.SetPoint(1000, 40));
			audiogram.SavePoint();
			Assert.True(audiogram.Apply());
		}

		/// <summary>Starts the program (it opens in prefitting) and runs the job in it.</summary>
		internal static void Started(System.Action<Ui> job)
		{
			using (new FacadeTestData())
			using (var ui = new Ui())
			{
				Program.Start().Show();
				try { job(ui); }
				finally { Program.MainWindow.Close(); }
			}
		}

		/// <summary>Starts the program, connects the simulated instruments on its session, starts the fitting and opens the fitting module in a state.</summary>
		internal static void InFitting(string stateId, System.Action<ISession, Ui> job)
		{
			Started(ui =>
			{
				using (var session = Session())
				{
					session.OfficeSessionManager.NewClient();
					session.OfficeSessionManager.SaveClient();
					Assert.True(session.Detection.Data.Start(ProgrammingChannel.Undefined));
					session.Detection.Data.CreateFlowController();
					Assert.True(session.Data.StartFitting());
					Execute("Fitting");
					Assert.Equal("FittingMainPresenter", Program.MainPresenter.GetType().Name);
					Assert.True(Program.MainPresenter.StateMachine.ActivateState(stateId));
					job(session, ui);
				}
			});
		}

		[Fact]
		public void S1_G1_ProgramStartsIntoPrefittingAndTheModuleCommandsSwitchTheMainPresenter()
		{
			using (new FacadeTestData())
			using (var ui = new Ui())
			{
				Form window = Program.Start();
				try
				{
					window.Show();
					Assert.Same(window, Program.MainWindow);
					Assert.Equal("PrefittingMainPresenter", Program.MainPresenter.GetType().Name);
					Assert.Equal("statePersonalData", Program.MainPresenter.StateMachine.ActiveStateId);
					Assert.Same(Program.MainPresenter.MainWindow, Program.MainWindow);
					// the toolbar's fitting module waits for a started fitting
					Assert.False(Program.MainWindow.Controls.Find("Fitting", true).Single().Enabled);

					// left on a page that commits, the module commits no more once another module runs
					Assert.True(Program.MainPresenter.StateMachine.ActivateState("stateAudiogram"));
					Execute("ClientManager");
					Assert.Equal("ClientManagerMainPresenter", Program.MainPresenter.GetType().Name);
					Assert.Equal("stateClient", Program.MainPresenter.StateMachine.ActiveStateId);
					Assert.False(window.Visible);

					Assert.True(Program.MainWindow.Visible);
					Execute("FamilySelectionStateMachine");
					Assert.Equal("FamilySelectionMainPresenter", Program.MainPresenter.GetType().Name);
					Execute("ClientManager");

					Execute("Prefitting");
					Assert.Equal("PrefittingMainPresenter", Program.MainPresenter.GetType().Name);
					Assert.Equal("statePersonalData", Program.MainPresenter.StateMachine.ActiveStateId);

					// the fitting module is reached once a fitting is started for the detected instruments; then the module commands switch to it
					using (var session = Program.Context.GetActiveSession<ISession>())
					{
						Assert.True(session.Detection.Data.Start(ProgrammingChannel.Undefined));
						Assert.True(session.Detection.Data.CreateFlowController().Apply());
					}
					Execute("StartOrReinitializeFitting");
					Assert.Equal("FittingMainPresenter", Program.MainPresenter.GetType().Name);
					Click("Prefitting");
					Assert.Equal("PrefittingMainPresenter", Program.MainPresenter.GetType().Name);
					Click("Fitting");
					Assert.Equal("FittingMainPresenter", Program.MainPresenter.GetType().Name);
					// the toolbar's commands wrap into rows within the window's width
					Control commands = Program.MainWindow.Controls.Find("Commands", true)[0];
					Assert.True(commands.Width < Program.MainWindow.ClientSize.Width, commands.Width + " in " + Program.MainWindow.ClientSize.Width);
					// and the main view keeps its whole size: what lies beyond the window is reached by scrolling
					Control view = Program.MainPresenter.View.Control;
					Assert.True(view.Height >= view.PreferredSize.Height && Program.MainWindow.AutoScroll, view.Height + " of " + view.PreferredSize.Height);
					// ToggleMode switches to the easy-fit module and back
					var mode = Program.Context.ActionManager.GetCommand<ToggleCommand>("ToggleMode");
					mode.Checked = !mode.Checked;
					Program.Context.RunIdleActions();
					Assert.Equal("EasyFitMainPresenter", Program.MainPresenter.GetType().Name);
					mode.Checked = !mode.Checked;
					Program.Context.RunIdleActions();
					Assert.Equal("FittingMainPresenter", Program.MainPresenter.GetType().Name);
				}
				finally { Program.MainWindow.Close(); }
			}
		}
	}
}
