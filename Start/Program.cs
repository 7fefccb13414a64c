// The program's start: configuration, the facade session, the framework host with the views, and the main
// presenter of the module the session is in, in the WinForms message loop. Each state machine file names
// the main presenter of its module ("main"); when a command loads the file of another module, or opens
// the selected client for fitting, that module's main presenter takes over the main window.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Linq;
using Evvonex.AudioGraph.Common;
using Evvonex.Common;
using Evvonex.Gui.BLFacade.V01;
using Evvonex.Gui.Common;
using Evvonex.Gui.Common.WinForms;
using Evvonex.Gui.Configuration;
using Evvonex.Gui.Presenters;
using Evvonex.Vcl.Common;
using Commands = Evvonex.Gui.Common.Constants.Commands;

namespace Evvonex.Start
{
	public static class Program
	{
		private static readonly ApplicationContext _application = new ApplicationContext();
		private static string _pendingFile;
		private static ISession _moduleSession;
		private static Presenter _testbox;
		private static bool _fittingInClientManager;

		public static SapphireContext Context { get; private set; }
		public static BaseMainPresenter MainPresenter { get; private set; }
		public static Form MainWindow => _application.MainForm;

		[STAThread]
		public static void Main()
		{
			Application.EnableVisualStyles();
			if (Start() != null) Application.Run(_application);
		}

		/// <summary>Reads the configuration, joins the facade, the framework and the views and starts the startup module; returns the main window.</summary>
		public static Form Start()
		{
			ConfigurationManager.Initialize();
			Evvonex.Gui.Views.V01.ViewFactory.Register();
			Assembly.Load("Evvonex.Gui.Presenters.V01");
			Context = new SapphireContext { SessionFactory = () => FacadeV01.CreateSession() };
			Context.RegisterComplexCommand(Commands.StateMachineLoad, LoadStateMachine);
			Context.RegisterComplexCommand(Commands.cmdLoadStateMachine, LoadStateMachine);
			Context.RegisterSimpleCommand(Commands.GOTO_FITTING, OpenFitting);
			Context.RegisterSimpleCommand(Commands.START_NEW_FITTING, OpenFitting);
			Context.RegisterSimpleCommand(Commands.START_FOLLOW_UP, OpenFitting);
			Context.RegisterSimpleCommand(Commands.cmdStartDetection, a => Context.ActionManager.GetCommand<SimpleCommand>(Commands.Detection.ToString()).Execute());
			// the prefitting save page commits the fitting: the session's save and quit
			Context.RegisterComplexCommand(Commands.CommitFitting, a => { if (!Context.ActionManager.GetCommand<ComplexCommand>(Commands.Save.ToString()).Execute()) a.Cancel(); });
			// quit (after save or restore) ends the program: its main window closes, unless the active state keeps it open
			Context.RegisterSimpleCommand(Commands.Quit, a => { MainWindow.Close(); if (MainWindow.Visible) a.Cancel(); });
			Context.RegisterSimpleCommand(Commands.cmdStartHeadsetSelectionTest, a => Context.ActionManager.GetCommand<SimpleCommand>(Commands.Selection.ToString()).Execute());
			// the test box (StartTest): the pure-tone test shows the test box page with the test-box response of each connected instrument
			Context.RegisterSimpleCommand(Commands.PreparePureToneTest, PrepareTestbox);
			Context.RegisterSimpleCommand(Commands.StartPureToneTest, a => _testbox?.Show());
			FmiHelpers.Host = LaunchModule;
			StartModule("StartupMainPresenter", null, null);
			return MainWindow;
		}

		/// <summary>The main presenter a state machine file names.</summary>
		private static string MainPresenterOf(string file)
			=> (string)XDocument.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, file)).Root.Attribute("main");

		/// <summary>Runs first for a state machine file: a file of another module, or of the running one on a session put in its place, is loaded by that module's new main presenter, once the running command is done.</summary>
		private static void LoadStateMachine(ComplexAction action)
		{
			string file = (string)action.Command.CommandOptions;
			if (MainPresenter == null || MainPresenterOf(file) == MainPresenter.GetType().Name && !_moduleSession.IsDisposed) return;
			action.Cancel();
			_pendingFile = file;
			Context.RunWhenIdle(SwitchModule);
		}

		/// <summary>The client manager opens the selected client: a new session of it in the startup module.</summary>
		private static void OpenFitting(SimpleAction action)
		{
			// the client shown selected in the list, none when the list shows none
			if ((MainPresenter?.StateMachine.ActiveState as Evvonex.Gui.Presenters.V01.ClientManagerStatePresenter)?.SelectedPagePresenter is Evvonex.Gui.Presenters.V01.ClientManagerPagePresenter page && page.grdCustomerList.SelectedRow == null) return;
			_pendingFile = null;
			Context.RunWhenIdle(() =>
			{
				string previous = Close();
				NewSession();
				StartModule("StartupMainPresenter", null, previous);
			});
		}

		/// <summary>Puts a new session in place of the active one: it is opened on the selected client before the prior one lets the office database go.</summary>
		private static void NewSession()
		{
			Context.PushNewSession();
			using (var session = Context.GetActiveSession<ISession>()) _ = session.Data.SessionState;
			Context.PopPriorSession();
		}

		/// <summary>The client manager hands the session on to the client chosen there (ClientManagerPagePresenter: a change of the selection
		/// discards the fitting of the former client): the business layer takes it up again, kept (frozen) only for the client of its fitting;
		/// with the fitting it had when the client manager opened left behind, the program goes on in a new session.</summary>
		private static string LeaveClientManager()
		{
			string previous = Close();
			using (var session = Context.GetActiveSession<ISession>())
			{
				session.Data.FreezeBlSession();
				session.Data.DestroyBlSession();
				_ = session.Data.MustStartDetection;   // taken up again
				if (!_fittingInClientManager || session.Data.SessionState == Evvonex.Gui.BLFacade.SessionState.Data) return previous;
			}
			NewSession();
			return previous;
		}

		/// <summary>Main hosts the prefitting module the family selection launches: the startup module of the session, once the running command is done.</summary>
		private static bool LaunchModule(FmiHelpers.FmiCommand command)
		{
			if (command != FmiHelpers.FmiCommand.StartPrefittingModule) return false;
			_pendingFile = null;
			Context.RunWhenIdle(() => StartModule("StartupMainPresenter", null, Close()));
			return true;
		}

		/// <summary>Makes the test box page, with a test-box graph per connected instrument; its Cancel closes it.</summary>
		private static void PrepareTestbox(SimpleAction action)
		{
			var page = PresenterProvider.CreateAndInitializePresenter<Evvonex.Gui.Presenters.V01.Testbox1PagePresenter>("Testbox1PagePresenter", MainPresenter);
			// The graphs are made in one session update: a graph that makes the slots' data (prefitting, right after detection)
			// hears of their update once they are in place, not while they are made (it would ask for them again).
			using (var session = Context.GetActiveSession<ISession>())
			using (session.GetUpdater())
				foreach (Side side in session.ConnectedSides)
				{
					var graph = PresenterProvider.CreatePresenter<Evvonex.Gui.Presenters.V01.TestboxGraphPresenter>(page, "graph" + side);
					// the graph of the slot audible now: one made while another slot was audible is made anew
					var audible = session.Fitting.Slots.Audible[side];
					if (audible.Graph.Data.SlotId != audible.SlotId) audible.Graph.Data.Dispose();
					graph.Configure(side, audible.Graph, DisplayState.Enabled);
					graph.Initialize();
				}
			foreach (ITrigger button in new[] { page.btnRetry, page.btnApply, page.btnNext, page.btnPrevious }) button.Visible = false;
			page.btnCancel.Token = Tokens.BTN_CANCEL;
			page.btnCancel.Click += (s, e) => page.Close();
			((Form)page.CreateDialogViewContainer()).FormClosed += (s, e) => { page.Dispose(); if (_testbox == page) _testbox = null; };
			_testbox = page;
		}

		private static void SwitchModule()
		{
			string file = _pendingFile;
			_pendingFile = null;
			if (file == null) return;
			string previous = MainPresenter is Evvonex.Gui.Presenters.V01.ClientManagerMainPresenter ? LeaveClientManager() : Close();
			StartModule(MainPresenterOf(file), file, previous);
		}

		/// <summary>Disposes the running main presenter; returns its active state.</summary>
		private static string Close()
		{
			string previous = MainPresenter.StateMachine.ActiveStateId;
			MainPresenter.Dispose();
			MainPresenter = null;
			return previous;
		}

		/// <summary>Starts a module's main presenter, loads its state machine file when given, and shows its main window.</summary>
		private static void StartModule(string mainPresenter, string file, string previousStateId)
		{
			_moduleSession?.Dispose();
			_moduleSession = Context.GetActiveSession<ISession>();
			_fittingInClientManager = mainPresenter == "ClientManagerMainPresenter" && _moduleSession.Data.SessionState == Evvonex.Gui.BLFacade.SessionState.Data;
			MainPresenter = PresenterProvider.CreatePresenter<BaseMainPresenter>(mainPresenter, Context);
			MainPresenter.Start();
			if (file != null)
			{
				var load = Context.ActionManager.GetCommand<ComplexCommand>(Commands.StateMachineLoad.ToString());
				load.CommandOptions = file;
				load.Execute();
				string initial = previousStateId == null ? null : MainPresenter.GetInitialStateId(previousStateId);
				if (initial != null && initial != MainPresenter.StateMachine.ActiveStateId && MainPresenter.StateMachine.States.Any(s => s.Id == initial))
					MainPresenter.StateMachine.ActivateState(initial);
			}
			if (MainPresenter.MainWindow != null) ShowWindow(MainPresenter.MainWindow);
			while (_pendingFile != null && !Application.MessageLoop) SwitchModule();
		}

		private static void ShowWindow(Form window)
		{
			Form old = _application.MainForm;
			if (old == window) return;
			_application.MainForm = window;
			if (Application.MessageLoop || old?.Visible == true) window.Show();
			old?.Close();
		}
	}
}
