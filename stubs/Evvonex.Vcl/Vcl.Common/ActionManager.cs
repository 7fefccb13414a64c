// Stand-in for Evvonex.Vcl.Common.ActionManager of the GUI framework (Evvonex.Vcl): the commands by id, the actions they ran, and the undoable-action scopes the undo stack listens to.
using System;
using System.Collections.Generic;
using System.Linq;
using Evvonex.Common;
using Evvonex.Localization;

namespace Evvonex.Vcl.Common
{
	public class ActionManager
	{
		private readonly Dictionary<string, BaseCommand> _commands = new Dictionary<string, BaseCommand>();
		private readonly Dictionary<string, BaseAction> _executedActions = new Dictionary<string, BaseAction>();
		private int _lastActionId;
		private int _undoLocks;
		private int _openUndoableActions;

		/// <summary>Raised when the commands are set back, e.g. when another state machine is loaded.</summary>
		public event EventHandler ActionsReset;
		public event EventHandler<ActionManagerEventArgs> UndoableActionStarted;
		public event EventHandler<ActionManagerEventArgs> UndoableActionCompleted;

		public IEnumerable<BaseCommand> Commands => _commands.Values;

		/// <summary>The command with this id; it is made, of the type asked for, on first use.</summary>
		public T GetCommand<T>(string commandId) where T : BaseCommand, new()
		{
			if (_commands.TryGetValue(commandId, out BaseCommand command))
			{
				if (command is T found) return found;
				if (command.HasHandlers || !command.GetType().IsAssignableFrom(typeof(T)))
					throw new InvalidOperationException(string.Format("Command {0} is a {1}, not a {2}", commandId, command.GetType().Name, typeof(T).Name));
			}
			var created = new T { CommandId = commandId, ActionManager = this };
			if (command != null)
			{
				created.Enabled = command.Enabled;
				created.Visible = command.Visible;
				created.Description = command.Description;
			}
			_commands[commandId] = created;
			return created;
		}

		public BaseAction GetExecutedAction(string actionId) => actionId != null && _executedActions.TryGetValue(actionId, out BaseAction action) ? action : null;

		public bool IsUndoAllowed => _undoLocks == 0;

		/// <summary>While the lock is held, no undoable action is recorded.</summary>
		public IDisposable GetUndoLock()
		{
			_undoLocks++;
			return new UndoLock(this);
		}

		/// <summary>Everything done until the scope is disposed is one undoable action with this description.</summary>
		public UndoableActionScope GetUndoableActionScope(Token description) => GetUndoableActionScope(description, 0);

		/// <summary>The same; without a description the action has none.</summary>
		public UndoableActionScope GetUndoableActionScope(Token? description) => GetUndoableActionScope(description, 0);

		/// <summary>The same, with the time (ms) within which following changes join the same undo entry.</summary>
		public UndoableActionScope GetUndoableActionScope(Token description, int timeoutInMiliseconds) => GetUndoableActionScope((Token?)description, timeoutInMiliseconds);

		private UndoableActionScope GetUndoableActionScope(Token? description, int timeoutInMiliseconds)
		{
			var command = new SimpleCommand { CommandId = "UndoableActionScope", ActionManager = this, TimeoutInMiliseconds = timeoutInMiliseconds };
			var action = new SimpleAction(command) { Description = description };
			return new UndoableActionScope(this, Register(action));
		}

		public void ResetActions() => ActionsReset?.Invoke(this, EventArgs.Empty);

		internal BaseAction Register(BaseAction action)
		{
			action.Id = (++_lastActionId).ToString();
			_executedActions[action.Id] = action;
			return action;
		}

		internal bool BeginUndoable(BaseAction action)
		{
			if (!IsUndoAllowed) return false;
			if (_openUndoableActions++ == 0) UndoableActionStarted?.Invoke(this, new ActionManagerEventArgs(action));
			return true;
		}

		internal void EndUndoable(BaseAction action)
		{
			if (--_openUndoableActions == 0) UndoableActionCompleted?.Invoke(this, new ActionManagerEventArgs(action));
		}

		/// <summary>Runs the preconditions, then the handlers; false when one cancelled the action.</summary>
		internal bool Execute(BaseCommand command, BaseAction action)
		{
			Register(action);
			var registrations = command.Registrations.ToArray();
			if (action.Description == null) action.Description = command.UndoToken ?? command.Description;
			foreach (var registration in registrations)
			{
				if (registration.Precondition != null && !registration.Precondition(action)) action.Cancel();
				if (action.IsCancelled) return false;
			}
			bool undoable = (command.Undoable || command.UndoToken.HasValue) && BeginUndoable(action);
			try
			{
				foreach (var registration in registrations)
				{
					registration.Handler(action);
					if (action.IsCancelled) break;
				}
			}
			finally
			{
				if (undoable) EndUndoable(action);
			}
			return !action.IsCancelled;
		}

		private sealed class UndoLock : IDisposable
		{
			private ActionManager _manager;
			public UndoLock(ActionManager manager) { _manager = manager; }
			public void Dispose() { if (_manager != null) _manager._undoLocks--; _manager = null; }
		}

		/// <summary>An undoable action open until disposed.</summary>
		public sealed class UndoableActionScope : IDisposable
		{
			private ActionManager _manager;
			private readonly BaseAction _action;

			internal UndoableActionScope(ActionManager manager, BaseAction action)
			{
				_action = action;
				if (manager.BeginUndoable(action)) _manager = manager;
			}

			public BaseAction Action => _action;

			public void Dispose()
			{
				_manager?.EndUndoable(_action);
				_manager = null;
			}
		}
	}
}
