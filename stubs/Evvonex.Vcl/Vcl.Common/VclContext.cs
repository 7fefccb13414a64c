// Stand-in for Evvonex.Vcl.Common.VclContext of the GUI framework (Evvonex.Vcl): the context all presenters of the program share: the action manager with its commands, the stack of active sessions, the wait cursor, the exception dialog and the idle queue.
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Evvonex.Common;
using Evvonex.Gui.Common;
using Evvonex.Localization;
using Commands = Evvonex.Gui.Common.Constants.Commands;

namespace Evvonex.Vcl.Common
{
	public class VclContext
	{
		private readonly List<ISessionBase> _sessions = new List<ISessionBase>();
		private readonly Queue<Action> _idleQueue = new Queue<Action>();
		private bool _idleHooked;

		/// <summary>Makes a new session of the program; PushNewSession calls it.</summary>
		public Func<ISessionBase> SessionFactory { get; set; }

		public ActionManager ActionManager { get; } = new ActionManager();

		// ----- sessions -----

		/// <summary>A handle on the active session, to be disposed by the caller; null when there is none.</summary>
		public T GetActiveSession<T>() where T : class, ISessionBase
		{
			if (_sessions.Count == 0)
			{
				if (SessionFactory == null) return null;
				PushNewSession();
			}
			return (T)_sessions[_sessions.Count - 1].Clone();
		}

		/// <summary>Makes a new session the active one.</summary>
		public void PushNewSession()
		{
			if (SessionFactory == null) throw new InvalidOperationException("VclContext.SessionFactory is not set");
			_sessions.Add(SessionFactory());
		}

		/// <summary>Drops and disposes the session below the active one.</summary>
		public void PopPriorSession()
		{
			if (_sessions.Count < 2) return;
			ISessionBase prior = _sessions[_sessions.Count - 2];
			_sessions.RemoveAt(_sessions.Count - 2);
			prior.Dispose();
		}

		// ----- user feedback -----

		public void ShowWaitCursor(bool show)
		{
			Application.UseWaitCursor = show;
			Cursor.Current = show ? Cursors.WaitCursor : Cursors.Default;
			if (show) RunWhenIdle(() => ShowWaitCursor(false));
		}

		/// <summary>Shows an exception with a message to the user (after logging it).</summary>
		public Action<Exception, string> ShowExceptionDialog { get; set; } = (exception, message) =>
		{
			Log.Error(exception, message ?? "");
			MessageBox.Show((message ?? exception.Message) + Environment.NewLine + Environment.NewLine + exception, exception.GetType().Name,
				MessageBoxButtons.OK, MessageBoxIcon.Error);
		};

		/// <summary>Runs the action when the message loop is next idle.</summary>
		public void RunWhenIdle(Action action)
		{
			_idleQueue.Enqueue(action);
			if (_idleHooked) return;
			_idleHooked = true;
			Application.Idle += OnIdle;
		}

		/// <summary>Runs what waits for the idle time now (the message loop does this by itself).</summary>
		public void RunIdleActions()
		{
			while (_idleQueue.Count > 0) _idleQueue.Dequeue()();
		}

		private void OnIdle(object sender, EventArgs e)
		{
			Application.Idle -= OnIdle;
			_idleHooked = false;
			RunIdleActions();
		}

		// ----- commands -----

		public void RegisterSimpleCommand(Commands id, Action<SimpleAction> handler, Func<BaseAction, bool> precondition = null, Token? undoToken = null)
			=> ActionManager.GetCommand<SimpleCommand>(id.ToString()).RegisterHandler(handler, precondition, undoToken);

		public void UnregisterSimpleCommand(Commands id, Action<SimpleAction> handler, Func<BaseAction, bool> precondition = null)
			=> ActionManager.GetCommand<SimpleCommand>(id.ToString()).UnregisterHandler(handler);

		public void RegisterSingletonCommand(Commands id, Action<SimpleAction> handler, Func<BaseAction, bool> precondition = null, Token? undoToken = null)
		{
			var command = ActionManager.GetCommand<SimpleCommand>(id.ToString());
			command.Registrations.Clear();
			command.RegisterHandler(handler, precondition, undoToken);
		}

		public void UnregisterSingletonCommand(Commands id, Action<SimpleAction> handler, Func<BaseAction, bool> precondition = null)
			=> UnregisterSimpleCommand(id, handler);

		public void RegisterComplexCommand(Commands id, Action<ComplexAction> handler, Func<BaseAction, bool> precondition = null, Token? undoToken = null)
			=> ActionManager.GetCommand<ComplexCommand>(id.ToString()).RegisterHandler(handler, precondition, undoToken);

		public void UnregisterComplexCommand(Commands id, Action<ComplexAction> handler, Func<BaseAction, bool> precondition = null)
			=> ActionManager.GetCommand<ComplexCommand>(id.ToString()).UnregisterHandler(handler);

		public void RegisterSingletonComplexCommand(Commands id, Action<ComplexAction> handler, Func<BaseAction, bool> precondition = null, Token? undoToken = null)
		{
			var command = ActionManager.GetCommand<ComplexCommand>(id.ToString());
			command.Registrations.Clear();
			command.RegisterHandler(handler, precondition, undoToken);
		}

		public void UnregisterSingletonComplexCommand(Commands id, Action<ComplexAction> handler, Func<BaseAction, bool> precondition = null)
			=> UnregisterComplexCommand(id, handler);

		public void RegisterStackCommand(Commands id, Action<StackAction> handler, Func<BaseAction, bool> precondition = null)
			=> ActionManager.GetCommand<StackCommand>(id.ToString()).RegisterHandler(handler, precondition);

		public void UnregisterStackCommand(Commands id, Action<StackAction> handler)
			=> ActionManager.GetCommand<StackCommand>(id.ToString()).UnregisterHandler(handler);
	}
}
