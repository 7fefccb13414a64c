// Stand-in for Evvonex.Vcl.Common.BaseCommand of the GUI framework (Evvonex.Vcl): a command that handlers register for; executing it runs the preconditions, then the handlers, as one action of the action manager.
using System;
using System.Collections.Generic;
using System.Linq;
using Evvonex.Localization;

namespace Evvonex.Vcl.Common
{
	public abstract class BaseCommand
	{
		private bool _enabled = true;
		private bool _visible = true;
		private Token? _description;
		private int _updating;

		internal sealed class Registration
		{
			public Delegate Key;
			public Action<BaseAction> Handler;
			public Func<BaseAction, bool> Precondition;
			public Token? UndoToken;
		}

		internal readonly List<Registration> Registrations = new List<Registration>();

		public string CommandId { get; internal set; }
		public ActionManager ActionManager { get; internal set; }
		public bool Undoable { get; set; }
		public bool IsInitialized { get; set; }
		public int TimeoutInMiliseconds { get; set; }
		public bool HasHandlers => Registrations.Count > 0;

		/// <summary>Raised when what a menu or toolbar shows of the command changes.</summary>
		public event EventHandler Changed;

		public virtual bool Enabled { get { return _enabled; } set { _enabled = value; RaiseChanged(); } }
		public bool Visible { get { return _visible; } set { _visible = value; RaiseChanged(); } }
		public Token? Description { get { return _description; } set { _description = value; RaiseChanged(); } }

		/// <summary>Holds back Changed until the updater is disposed.</summary>
		public IDisposable GetUpdater()
		{
			_updating++;
			return new Scope(() => { _updating--; RaiseChanged(); });
		}

		protected void RaiseChanged()
		{
			if (_updating == 0) Changed?.Invoke(this, EventArgs.Empty);
		}

		internal void AddHandler(Delegate key, Action<BaseAction> handler, Func<BaseAction, bool> precondition, Token? undoToken)
		{
			Registrations.Add(new Registration { Key = key, Handler = handler, Precondition = precondition, UndoToken = undoToken });
			RaiseChanged();
		}

		internal void RemoveHandler(Delegate key)
		{
			Registrations.RemoveAll(r => Equals(r.Key, key));
			RaiseChanged();
		}

		internal abstract BaseAction CreateAction();

		/// <summary>Runs the command as a new action; false when it is disabled or the action was cancelled.</summary>
		protected bool ExecuteAction(BaseAction action)
		{
			if (!Enabled) return false;
			return ActionManager.Execute(this, action);
		}

		internal Token? UndoToken => Registrations.Select(r => r.UndoToken).FirstOrDefault(t => t.HasValue);

		private sealed class Scope : IDisposable
		{
			private Action _onDispose;
			public Scope(Action onDispose) { _onDispose = onDispose; }
			public void Dispose() { _onDispose?.Invoke(); _onDispose = null; }
		}
	}
}
