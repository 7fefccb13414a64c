// Stand-in for Evvonex.Gui.Presenters.BaseCommandHandlers of the GUI framework: the command handlers of a main presenter: they register their commands when initialized and unregister them when disposed.
using System;
using Evvonex.Gui.Common;

namespace Evvonex.Gui.Presenters
{
	public abstract class BaseCommandHandlers : IDisposable
	{
		private ISessionBase _session;

		protected BaseCommandHandlers(Presenter owner) { Owner = owner; }

		public Presenter Owner { get; }
		public SapphireContext Context => Owner.Context;
		public PresenterProvider PresenterProvider => Presenters.PresenterProvider.Default;
		public bool IsInitialized { get; private set; }
		public bool IsDisposed { get; private set; }

		// a handle on a session discarded under the presenter (a selection's or a detection's new session) gives way to the active one
		protected ISessionBase Session => _session != null && !_session.IsDisposed ? _session : (_session = CreateActiveSessionClone());
		protected virtual ISessionBase CreateActiveSessionClone() => Context.GetActiveSession<ISessionBase>();

		public void DiscardSession()
		{
			var session = _session;
			_session = null;
			session?.Dispose();
		}

		public void Initialize()
		{
			if (IsInitialized) return;
			IsInitialized = true;
			DoInitialize();
		}

		/// <summary>Called once the main view exists.</summary>
		public void InitializeAfterView() => DoInitializeAfterView();

		protected virtual void DoInitialize() { }
		protected virtual void DoInitializeAfterView() { }
		protected virtual void DoDisposeManagedResources() { }

		public void Dispose()
		{
			if (IsDisposed) return;
			IsDisposed = true;
			if (IsInitialized) DoDisposeManagedResources();
			DiscardSession();
		}

		public static void DisposeSafely<T>(ref T disposable) where T : class => Presenter.DisposeSafely(ref disposable);
	}
}
