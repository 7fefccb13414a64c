// Stand-in for Evvonex.Gui.Presenters.BaseMainPresenter of the GUI framework: the main presenter of a program module: it makes the command handlers, the main window with the state view, the toolbar and the navigation, and runs the state machine that the load-state-machine command reads.
using System;
using System.Drawing;
using System.Windows.Forms;
using Evvonex.Common;
using Evvonex.Gui.Common;
using Evvonex.Vcl.Common;
using Commands = Evvonex.Gui.Common.Constants.Commands;

namespace Evvonex.Gui.Presenters
{
	public abstract class BaseMainPresenter : Presenter
	{
		private BaseCommandHandlers _commandHandlers;

		protected BaseMainPresenter()
		{
			StateMachine = new StateMachine(this);
			StateMachine.Loaded += (s, e) => CreateShellPresenters();
		}

		public StateMachine StateMachine { get; }
		public Form MainWindow { get; private set; }
		public BaseToolBarPresenter ToolBarPresenter { get; private set; }
		public BaseNavigationPresenter NavigationPresenter { get; private set; }

		public virtual bool HasNeedForMainView => true;
		public virtual string GetInitialStateId(string previouslyActiveStateId) => null;
		public virtual void InitializeAfterMainView() { }
		public virtual void InitializeWithoutMainView() { }
		protected virtual BaseCommandHandlers CreateCommandHandlersInstance() => null;
		protected virtual void OnStateChanged(string stateId, string oldStateId) { }

		/// <summary>Starts the module: initializes the presenter, then makes the main window when it is needed
		/// (InitializeAfterMainView) or goes on without one (InitializeWithoutMainView). Returns the main window, or null.</summary>
		public Form Start()
		{
			Initialize();
			if (HasNeedForMainView)
			{
				CreateMainWindow();
				InitializeAfterMainView();
			}
			else InitializeWithoutMainView();
			return MainWindow;
		}

		protected override void DoInitialize()
		{
			base.DoInitialize();
			MainPresenter = this;
			Context.RegisterComplexCommand(Commands.cmdLoadStateMachine, LoadStateMachine);
			Context.RegisterComplexCommand(Commands.StateMachineLoad, LoadStateMachine);
			Context.RegisterSimpleCommand(Commands.Commit, Commit);
			_commandHandlers = CreateCommandHandlersInstance();
			_commandHandlers?.Initialize();
		}

		/// <summary>Lets the command handlers do what needs the main view.</summary>
		public void InitializeCommandHandlersAfterView() => _commandHandlers?.InitializeAfterView();

		private void Commit(SimpleAction action)
		{
			if (!StateMachine.CommitActiveState()) action.Cancel();
		}

		private void LoadStateMachine(ComplexAction action)
		{
			if (MainWindow == null && HasView) CreateMainWindow();
			StateMachine.Load((string)action.Command.CommandOptions);
		}

		/// <summary>The main window: the main view, with the toolbar, navigation and the active state.</summary>
		private void CreateMainWindow()
		{
			// a main view larger than the window scrolls within it
			MainWindow = new Form { Text = "Evvonex", Size = new Size(1024, 768), StartPosition = FormStartPosition.Manual, Location = Point.Empty, AutoScroll = true };
			MainWindow.Controls.Add(View.Control);
			MainWindow.FormClosing += (s, e) => { if (e.CloseReason == CloseReason.UserClosing && StateMachine.ActiveState != null && !StateMachine.ActiveState.CanClose) e.Cancel = true; };
			MainWindow.FormClosed += (s, e) => Dispose();
			Activate();
		}

		private void CreateShellPresenters()
		{
			Context.ActionManager.ResetActions();
			DisposeSafely(ref _toolBar);
			DisposeSafely(ref _navigation);
			if (!string.IsNullOrEmpty(StateMachine.ToolBarPresenterName))
			{
				_toolBar = PresenterProvider.CreatePresenter<BaseToolBarPresenter>(StateMachine.ToolBarPresenterName, this, "ToolBar");
				ToolBarPresenter = _toolBar;
				_toolBar.Show();
			}
			DisposeSafely(ref _connection);
			foreach (var image in _images) image.Dispose();
			_images.Clear();
			if (!string.IsNullOrEmpty(StateMachine.ConnectionPresenterName))
			{
				_connection = PresenterProvider.CreatePresenter<Presenter>(StateMachine.ConnectionPresenterName, this, "Connection");
				_connection.Show();
			}
			foreach (var image in StateMachine.ImagePresenters)
			{
				var presenter = PresenterProvider.CreatePresenter<BaseImagePresenter>(image.Value, this, "Image" + image.Key);
				presenter.Side = image.Key;
				_images.Add(presenter);
				presenter.Show();
			}
			if (!string.IsNullOrEmpty(StateMachine.NavigationPresenterName))
			{
				_navigation = PresenterProvider.CreatePresenter<BaseNavigationPresenter>(StateMachine.NavigationPresenterName, this, "Navigation");
				NavigationPresenter = _navigation;
				_navigation.Show();
			}
		}

		private Presenter _connection;
		private readonly System.Collections.Generic.List<BaseImagePresenter> _images = new System.Collections.Generic.List<BaseImagePresenter>();
		private BaseToolBarPresenter _toolBar;
		private BaseNavigationPresenter _navigation;

		internal void RaiseStateChanged(string stateId, string oldStateId, BaseStatePresenter presenter)
		{
			OnStateChanged(stateId, oldStateId);
			var command = Context.ActionManager.GetCommand<ComplexCommand>(Commands.ToggleStateMachine.ToString());
			command.CommandOptions = presenter;
			command.Execute();
			_navigation?.UpdateStates();
		}

		protected override void DoDisposeManagedResources()
		{
			Context.UnregisterComplexCommand(Commands.cmdLoadStateMachine, LoadStateMachine);
			Context.UnregisterComplexCommand(Commands.StateMachineLoad, LoadStateMachine);
			Context.UnregisterSimpleCommand(Commands.Commit, Commit);
			DisposeSafely(ref _commandHandlers);
			if (MainPresenter == this) MainPresenter = null;
			base.DoDisposeManagedResources();
		}
	}
}
