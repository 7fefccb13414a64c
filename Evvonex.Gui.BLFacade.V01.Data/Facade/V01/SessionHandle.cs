/*
 * Wraps a session so that several holders can share it while each disposes only its own handle.
 * Every member forwards to the wrapped session except Dispose, which marks only this handle and
 * removes the event handlers that were added through it. Each event add both subscribes on the
 * session and chains the matching removal onto _unsubscribe, so Dispose can undo them all in one
 * call.
 */
using System;
using Evvonex.Common;
using Evvonex.Gui.Common;
using Evvonex.Gui.BLFacade.V01.Data;

namespace Evvonex.Gui.BLFacade.V01
{
   /// <summary>
   /// A handle on a session (ISession.Clone): it reaches the same session tree and is disposed on
   /// its own; disposing it leaves the session and its other handles open, and ends what was
   /// subscribed through it to the session's events.
   /// </summary>
   public sealed class SessionHandle : ISession
   {
      private readonly ISession _session;

      internal SessionHandle(ISession session)
      {
         _session = session;
      }

      private bool _disposed;

      /// <summary>Disposed on its own, or with its session.</summary>
      public bool IsDisposed => _disposed || _session.IsDisposed;

      /// <summary>
      /// Starts as an empty delegate so Dispose can call it without a null check.
      /// </summary>
      private Action _unsubscribe = delegate { };

      public void Dispose()
      {
         // The wrapped session is never disposed here. A second Dispose only runs the empty
         // delegate left by the reset below.
         _disposed = true;
         _unsubscribe();
         // Reset so that handlers already removed are not removed again on a later Dispose.
         _unsubscribe = delegate { };
      }

      /// <summary>
      /// Clones the wrapped session, not this handle, so the new handle does not end when this one
      /// is disposed.
      /// </summary>
      public ISessionBase Clone() => _session.Clone();

      public ISessionData Data => _session.Data;
      public ClientNode Client => _session.Client;
      public ConnectionNode Connection => _session.Connection;
      public IDetection Detection => _session.Detection;
      public ISelection Selection => _session.Selection;
      public FittingNode Fitting => _session.Fitting;
      public IOfficeSessionManager OfficeSessionManager => _session.OfficeSessionManager;
      public IFittingModuleNavigator FittingModuleNavigator => _session.FittingModuleNavigator;
      public DataNode<ITransactionManagerData> TransactionManager => _session.TransactionManager;
      public RemFitNode RemFit => _session.RemFit;
      public PreferencesNode Preferences => _session.Preferences;
      public DataNode<IReportingData> Reporting => _session.Reporting;
      public DataNode<ITestboxData> Testbox => _session.Testbox;
      public InstrumentNode Settings => _session.Settings;
      public ISessionSide this[Side side] => _session[side];
      public SessionState SessionState => _session.SessionState;
      public Sides AvailableSides => _session.AvailableSides;
      public Sides ConnectedSides => _session.ConnectedSides;
      public Sides WritableSides => _session.WritableSides;
      public Side PreferredSide => _session.PreferredSide;
      public bool HasLeft => _session.HasLeft;
      public bool HasRight => _session.HasRight;
      public bool HasBoth => _session.HasBoth;
      public bool HasNone => _session.HasNone;
      public bool IsEmpty => _session.IsEmpty;
      public bool Contains(Side side) => _session.Contains(side);
      public Side GetEither() => _session.GetEither();

      /// <summary>
      /// Remove only unsubscribes on the session and leaves the queued removal in place, so it runs
      /// again at Dispose. A handler added after Dispose is queued for a following Dispose.
      /// </summary>
      public event EventHandler SessionStateChanged { add { _session.SessionStateChanged += value; _unsubscribe += () => _session.SessionStateChanged -= value; } remove { _session.SessionStateChanged -= value; } }
      public event EventHandler NodeChanged { add { _session.NodeChanged += value; _unsubscribe += () => _session.NodeChanged -= value; } remove { _session.NodeChanged -= value; } }
      public event EventHandler ChildChanged { add { _session.ChildChanged += value; _unsubscribe += () => _session.ChildChanged -= value; } remove { _session.ChildChanged -= value; } }

      public IDisposable GetUpdater() => _session.GetUpdater();
      public void FreezeBlSession() => _session.FreezeBlSession();
      public void UnfreezeBlSession() => _session.UnfreezeBlSession();
      public string Dump() => _session.Dump();
      public string Dump(Type type) => _session.Dump(type);
   }
}
