using System.Windows.Forms;
using Evvonex.Start;
using Evvonex.Tests.Facade;
using Evvonex.Vcl.Common;
using Xunit;

namespace Evvonex.Tests.Gui
{
	/// <summary>S1 and G1: the program starts into the module of its session, and the module commands switch the main presenter.</summary>
	public class StartTests
	{
		/// <summary>Runs a command of the running module, then what waits for the idle loop (a module switch).</summary>
		internal static void Execute(string command)
		{
			Program.Context.ActionManager.GetCommand<SimpleCommand>(command).Execute();
			Program.Context.RunIdleActions();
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

					Execute("ClientManager");
					Assert.Equal("ClientManagerMainPresenter", Program.MainPresenter.GetType().Name);
					Assert.Equal("stateClient", Program.MainPresenter.StateMachine.ActiveStateId);
					Assert.False(window.Visible);

					Assert.True(Program.MainWindow.Visible);

					Execute("Prefitting");
					Assert.Equal("PrefittingMainPresenter", Program.MainPresenter.GetType().Name);
					Assert.Equal("statePersonalData", Program.MainPresenter.StateMachine.ActiveStateId);
				}
				finally { Program.MainWindow.Close(); }
			}
		}
	}
}
