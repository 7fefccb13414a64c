/*
 * Base for the presenter-level command handlers. At initialization it sets up ThreadHelper,
 * subscribes to FmiHelpers.SafeToClose, and registers the language, preferences and about commands
 * plus four state-machine load commands on the context; disposal removes them again before the
 * base tears down. Each load command first runs the Commit command through
 * Precondition_CommitCurrentState and is cancelled if that fails. It then runs the
 * StateMachineLoad command with its state-machine file name. The SafeToClose handler copies the
 * event's values into the two short fields, either hands them to a main-thread confirmation or
 * forces them to 1, and writes them back to the event.
 */
using System;

using Evvonex.Common;
using Evvonex.Gui.BLFacade.V01;
using Evvonex.Gui.Common;
using Evvonex.Gui.Common.WinForms;
using Evvonex.Vcl.Common;

namespace Evvonex.Gui.Presenters.V01
{
	public abstract partial class CommandHandlers : BaseCommandHandlers
	{
		/// <summary>
		/// These hold copies of the SafeToClose event's user-informed flag and result. The handler
		/// fills them from the event and writes them back after its branch, so their initial values
		/// are replaced on every call.
		/// </summary>
		private short _userInformed = 0;
		private short _result = 1;

		public CommandHandlers (Presenter owner):
			base (owner)
		{
		}

		#region DoInitialize, DoDispose methods
		protected override void DoInitialize ()
		{
			base.DoInitialize ();

			// Set up before the SafeToClose subscription, whose handler can pass work to
			// ExecuteOnMainThread.
			ThreadHelper.Initialize ();
			using ( Log.GetIndenter("Registering the NOAH events.") )
			{
				LogThreadingDetails ();

				FmiHelpers.SafeToClose += new EventHandler<FmiHelpers.SafeToCloseEventArgs> (CommandHandlers_SafeToClose);
			}

			RegisterLanguage ();
			RegisterPreferences ();

			Context.RegisterSimpleCommand (Constants.Commands.About, CommandHandler_About);
			// Precondition_CommitCurrentState runs before the handler; if the commit fails it
			// cancels the action, so no new state machine is loaded after a failed commit.
			Context.RegisterSimpleCommand (Constants.Commands.FamilySelectionStateMachine, CommandHandler_LoadFamilySelectionStateMachine, Precondition_CommitCurrentState);
			Context.RegisterSimpleCommand (Constants.Commands.ClientManager, CommandHandler_LoadClientManagerStateMachine, Precondition_CommitCurrentState);
			Context.RegisterSimpleCommand (Constants.Commands.Prefitting, CommandHandler_LoadPrefittingStateMachine, Precondition_CommitCurrentState);
			Context.RegisterSimpleCommand (Constants.Commands.Fitting, CommandHandler_LoadFittingStateMachine, Precondition_CommitCurrentState);
		}

		protected override void DoDisposeManagedResources ()
		{
			Context.UnregisterSimpleCommand (Constants.Commands.FamilySelectionStateMachine, CommandHandler_LoadFamilySelectionStateMachine);
			Context.UnregisterSimpleCommand (Constants.Commands.ClientManager, CommandHandler_LoadClientManagerStateMachine);
			Context.UnregisterSimpleCommand (Constants.Commands.Prefitting, CommandHandler_LoadPrefittingStateMachine);
			Context.UnregisterSimpleCommand (Constants.Commands.Fitting, CommandHandler_LoadFittingStateMachine);

			Context.UnregisterSimpleCommand (Constants.Commands.About, CommandHandler_About);

			UnregisterLanguage ();
			UnregisterPreferences ();

			using ( Log.GetIndenter("Unregistering the NOAH events.") )
			{
				LogThreadingDetails ();

				FmiHelpers.SafeToClose -= new EventHandler<FmiHelpers.SafeToCloseEventArgs> (CommandHandlers_SafeToClose);
			}

			base.DoDisposeManagedResources ();
		}

		protected override ISessionBase CreateActiveSessionClone ()
		{
			// Returns the context's active session typed as ISession.
			return Context.GetActiveSession<ISession>();
		}

		#endregion DoInitialize, DoDispose methods

		#region private properties
		/// <summary>
		/// session of the NoahUI
		/// </summary>
		protected new ISession Session
		{ 
			[System.Diagnostics.DebuggerStepThrough]
			get {	return ((ISession) base.Session);	}
		}
		#endregion private properties

		/// <summary>
		/// this method is used in some constructors of the state machine (for restart and load)
		/// </summary>
		/// <param name="file">containing the state machine</param>
		protected void LoadNewStateMachine ( string file )
		{
			using ( Performance.Scope scope = Performance.GetScope(Log.TraceLevel.Verbose, string.Format("FittingCommandHandlers.LoadNewStateMachine( \"{0}\" )", file)) )
			using ( ISession session = Context.GetActiveSession<ISession>() )
			{
				// StateMachineLoad is looked up by its string id and receives the file name
				// through CommandOptions, which is set before Execute.
				var loadStateMachine = ((VclContext) Context).ActionManager.GetCommand<ComplexCommand> (Constants.Commands.StateMachineLoad.ToString ());
				loadStateMachine.CommandOptions = file;
				loadStateMachine.Execute ();
			}
		}

		protected virtual bool MustDisplayConfirmationDialogOnExit
		{
			get { return true; }
		}

		#region Precondition
		protected bool Precondition_CommitCurrentState ( BaseAction action )
		{
			// Runs the registered Commit command; its boolean result decides whether the pending
			// action may continue.
			bool result = ((VclContext) Context).ActionManager.GetCommand<SimpleCommand>(Constants.Commands.Commit.ToString()).Execute();
			if ( result == false)
			// if something goes wrong when committing, we do not want to continue when e.g. 'loadStateMachine' is executed.
			// This case should only occure if the user interferes while state machine execution.
			{
				action.Cancel();
			}
			return result;
		}
		#endregion Precondition

		#region CommandHanlder for (un)registering preferences
		private void RegisterPreferences ()
		{
			Log.DebugDetails ("Registering preferences handler");
			Context.RegisterSimpleCommand (Constants.Commands.Preferences, CommandHandler_Preferences);
		}

		private void UnregisterPreferences ()
		{
			Log.DebugDetails ("Unregistering preferences handler");
			Context.UnregisterSimpleCommand (Constants.Commands.Preferences, CommandHandler_Preferences);
		}

		private void CommandHandler_Preferences (SimpleAction action)
		{
			// The handler acts only when the action carries the Preferences command id; a null
			// action, a null command or any other id is ignored.
			if ((action != null) && (action.Command != null) && (action.Command.CommandId == Constants.Commands.Preferences.ToString()))
			{
				using ( PreferencesStatePresenter presenter = PresenterProvider.CreateAndInitializePresenter <PreferencesStatePresenter>("PreferencesStatePresenter", Owner) )
				{
					if ( presenter != null )
					{
						presenter.Show();
					}
				}
			}
		}
		#endregion CommandHanlder for (un)registering preferences

		#region CommandHandler for handling language
		/// <summary>
		/// (un)register method for the handler to handle language changes
		/// </summary>
		private void RegisterLanguage ()
		{
			Log.DebugDetails ("Registering language handler");
			Context.RegisterSimpleCommand (Constants.Commands.Language, HandleLanguage);
		}

		private void UnregisterLanguage ()
		{
			Log.DebugDetails ("Unregistering language handler");
			Context.UnregisterSimpleCommand (Constants.Commands.Language, HandleLanguage);
		}

		private void HandleLanguage (SimpleAction action)
		{
			if ((action != null) && (action.Command != null) && (action.Command.CommandId == Constants.Commands.Language.ToString()))
			{
				// Unlike the preferences handler, this one creates the presenter uninitialized so
				// that InitialPage can be set before Initialize runs.
				using (PreferencesStatePresenter presenter = PresenterProvider.CreatePresenter<PreferencesStatePresenter>("PreferencesStatePresenter", Owner))
				{
					if ( presenter != null )
					{
						// first select localization - configures tree
						presenter.InitialPage = typeof(PreferencesLanguagePagePresenter);
						presenter.Initialize ();

						presenter.Show ();
					}
				}
			}
		}
		#endregion CommandHandler for handling language

		#region CommandHandlers

		#region About
		private void CommandHandler_About (SimpleAction action)
		{
			using (AboutPresenter newPresenter = PresenterProvider.CreateAndInitializePresenter<AboutPresenter> ("AboutPresenter", Owner) )
			{
				newPresenter.Show ();
			}
		}
		#endregion About

		#region StateMachine
		// load new state machines and restart is called on gui
		// old state machine are done extra (restart internally)
		// -> dependency on gui
		private void CommandHandler_LoadClientManagerStateMachine (SimpleAction action)
		{
			// Each loader passes a fixed file name; this one makes LoadNewStateMachine pass
			// StateMachine.ClientManager.xml as the load command's options.
			LoadNewStateMachine("StateMachine.ClientManager.xml");
		}

		private void CommandHandler_LoadFamilySelectionStateMachine (SimpleAction action)
		{
			LoadNewStateMachine("StateMachine.FamilySelection.xml");
		}

		private void CommandHandler_LoadPrefittingStateMachine (SimpleAction action)
		{
			LoadNewStateMachine("StateMachine.Prefitting.xml");
		}

		private void CommandHandler_LoadFittingStateMachine (SimpleAction action)
		{
			LoadNewStateMachine("StateMachine.Fitting.Pharos.xml");
		}
		#endregion

		#endregion CommandHandlers

		#region NOAH SafeToClose event
		void CommandHandlers_SafeToClose (object sender, FmiHelpers.SafeToCloseEventArgs e)
		{
			_result = e._result;
			_userInformed = e._UserInformed;

			if ( MustDisplayConfirmationDialogOnExit )
			{
				// With confirmation enabled, the decision is left to the main-thread method, and
				// whatever the fields hold after this call is written back to the event.
				ThreadHelper.ExecuteOnMainThread (CommandHandler_SafeToClose_OnMainThread);
			}
			else
			{
				_result = 1;		// result of FmiHelpers.SafeToClose, force OK
				_userInformed = 1;	// user was informed, that TF is llisted if Open
			}

			// Written back in both branches, so the event's sender sees the values chosen here.
			e._result = _result;
			e._UserInformed = _userInformed;
		}
		#endregion NOAH SafeToClose event

		#region private helper methods
		private static void LogThreadingDetails ()
		{
			// Logs the app domain id, managed thread id and apartment state, so the threads that
			// subscribe and unsubscribe can be compared.
			Log.DebugDetails ("AppDomainId = {0}, ManagedThreadId = {1}, Threading Model = {2}", AppDomain.CurrentDomain.Id, System.Threading.Thread.CurrentThread.ManagedThreadId.ToString (), System.Threading.Thread.CurrentThread.GetApartmentState ().ToString ());
		}
		#endregion
	}
}
