/*
 * Is the root of a facade session tree. Its own data is made by the static factory on the first
 * read of Data, and that data's Changed event is re-raised as NodeChanged. Every top node is also
 * made on first read and registered under a private RootNode, whose ChildChanged is what callers
 * subscribe to. Update scopes nest through a depth counter, and Updated is raised only when the
 * outermost scope is disposed. Dispose releases the session data if it was made and marks the
 * session, and handles and update scopes check that mark.
 */
using System;
using Evvonex.Common;
using Evvonex.Gui.Common;
using Evvonex.Gui.BLFacade;
using Evvonex.Gui.BLFacade.V01.Data;

namespace Evvonex.Gui.BLFacade.V01
{
   /// <summary>
   /// The root node of a facade session. Its Data is the session data (made directly by the
   /// factory), every other node's Data is made by the factory through the session data's store.
   /// </summary>
   public class SessionNode : ISession
   {
      /// <summary>
      /// Static, so it is shared by every session in the process.
      /// </summary>
      internal static readonly IFactory Factory = new Factory();

      private ISessionDataInternal _data;
      /// <summary>
      /// Raised by each UpdateScope and lowered by its Dispose; zero means no scope is open.
      /// </summary>
      private int _updateDepth;
      private readonly RootNode _root;
      private readonly SideNodes<SessionSideNode> _sides;
      private ClientNode _client;
      private ConnectionNode _connection;
      private DetectionNode _detection;
      private SelectionNode _selection;
      private FittingNode _fitting;
      private DataNode<ITransactionManagerData> _transactionManager;
      private RemFitNode _remFit;
      private PreferencesNode _preferences;
      private DataNode<IReportingData> _reporting;
      private DataNode<ITestboxData> _testbox;

      public SessionNode()
      {
         // Each call opens a new scope, so every caller must dispose what it gets or Updated is
         // never raised.
         GetUpdaterDelegate = () => new UpdateScope(this);
         _root = new RootNode(this);
         // Side nodes are made when a side is first indexed and are registered under the root, so
         // their changes also reach ChildChanged.
         _sides = new SideNodes<SessionSideNode>(side => _root.Add(new SessionSideNode(this, side)));
      }

      /// <summary>The updater: nested scopes; Updated is raised when the outermost one ends.</summary>
      public GetIDisposable GetUpdaterDelegate { get; }

      public event EventHandler Updated;

      /// <summary>How many update scopes are open.</summary>
      internal int UpdateDepth => _updateDepth;

      public IDisposable GetUpdater() => GetUpdaterDelegate();

      public ISessionData Data
      {
         get
         {
            // Made on first read, so any member that goes through Data, such as AvailableSides or
            // the Has checks, creates the session data.
            if (_data == null)
            {
               _data = Factory.CreateNewSessionData(this);
               // Re-raised with the session, not the data, as sender.
               _data.Changed += (sender, e) => NodeChanged?.Invoke(this, e);
            }
            return _data;
         }
      }

      public event EventHandler NodeChanged;

      public event EventHandler ChildChanged { add { _root.ChildChanged += value; } remove { _root.ChildChanged -= value; } }

      /// <summary>
      /// Each top node is created once, added under the root and cached in its field.
      /// </summary>
      public ClientNode Client => _client ?? (_client = _root.Add(new ClientNode(this)));
      public ConnectionNode Connection => _connection ?? (_connection = _root.Add(new ConnectionNode(this)));
      public IDetection Detection => _detection ?? (_detection = _root.Add(new DetectionNode(this)));
      public ISelection Selection => _selection ?? (_selection = _root.Add(new SelectionNode(this)));
      public FittingNode Fitting => _fitting ?? (_fitting = _root.Add(new FittingNode(this)));
      /// <summary>
      /// Not cached: every read asks the factory for a new object.
      /// </summary>
      public IOfficeSessionManager OfficeSessionManager => Factory.CreateOfficeSessionManager(this);
      public IFittingModuleNavigator FittingModuleNavigator => Factory.CreateFittingModuleNavigator(this);
      public DataNode<ITransactionManagerData> TransactionManager => _transactionManager ?? (_transactionManager = _root.Add(new DataNode<ITransactionManagerData>(this, () => Factory.CreateTransactionManagerData(this))));
      public RemFitNode RemFit => _remFit ?? (_remFit = _root.Add(new RemFitNode(this)));
      public PreferencesNode Preferences => _preferences ?? (_preferences = _root.Add(new PreferencesNode(this)));
      public DataNode<IReportingData> Reporting => _reporting ?? (_reporting = _root.Add(new DataNode<IReportingData>(this, () => Factory.CreateReportingData(this))));
      public DataNode<ITestboxData> Testbox => _testbox ?? (_testbox = _root.Add(new DataNode<ITestboxData>(this, () => Factory.CreateTestboxData(this))));

      /// <summary>The instrument settings of the preferred side.</summary>
      public InstrumentNode Settings => this[PreferredSide].Instrument;

      public ISessionSide this[Side side] => _sides[side];

      public SessionState SessionState => Data.SessionState;
      public Sides AvailableSides => Data.AvailableSides;
      public Sides ConnectedSides => Data.ConnectedSides;
      public Sides WritableSides => Data.WritableSides;
      public Side PreferredSide => Data.PreferredSide;

      public event EventHandler SessionStateChanged
      {
         // Subscribing goes to the session data, so it creates that data if it was not made yet.
         add { Data.SessionStateChanged += value; }
         remove { Data.SessionStateChanged -= value; }
      }

      /// <summary>
      /// These derive from AvailableSides and read it again on each call.
      /// </summary>
      public bool HasLeft => AvailableSides.HasLeft;
      public bool HasRight => AvailableSides.HasRight;
      public bool HasBoth => AvailableSides.HasBoth;
      public bool HasNone => AvailableSides.HasNone;
      public bool IsEmpty => AvailableSides.IsEmpty;
      public bool Contains(Side side) => AvailableSides.Contains(side);
      public Side GetEither() => AvailableSides.GetEither();

      /// <summary>A line about the session's state, for logs.</summary>
      public string Dump(Type type) => type.Name + " " + Dump();

      /// <summary>
      /// Dump(type) prefixes this line with the type's name and a space.
      /// </summary>
      public string Dump() => string.Format("Session: {0}, available {1}, connected {2}, preferred {3}", SessionState, AvailableSides, ConnectedSides, PreferredSide);

      public void FreezeBlSession() => Data.FreezeBlSession();
      public void UnfreezeBlSession() => Data.UnfreezeBlSession();

      public bool IsDisposed { get; private set; }

      /// <summary>Another handle on this session, disposed on its own.</summary>
      public ISessionBase Clone() => new SessionHandle(this);

      public void Dispose()
      {
         // A second call does nothing. Data that was never made is not created just to dispose it,
         // and the top nodes are not disposed here.
         if (!IsDisposed)
         {
            IsDisposed = true;
            _data?.Dispose();
         }
      }

      /// <summary>The parent of the session's top nodes, so their changes reach ChildChanged.</summary>
      private sealed class RootNode : Node
      {
         public RootNode(SessionNode session) : base(session) { }

         /// <summary>
         /// The local starts null so that Child takes the given node as this root's child and
         /// returns it. The caller caches the result.
         /// </summary>
         public T Add<T>(T node) where T : Node
         {
            T field = null;
            return Child(ref field, () => node);
         }
      }

      private sealed class UpdateScope : IDisposable
      {
         private SessionNode _session;

         public UpdateScope(SessionNode session)
         {
            _session = session;
            // The depth rises at construction, so a scope counts as open from the moment
            // GetUpdater returns it.
            _session._updateDepth++;
         }

         public void Dispose()
         {
            // A session discarded while the scope was open (the selection's transfer) tells no one.
            if (_session != null && --_session._updateDepth == 0 && !_session.IsDisposed)
            {
               // With two nested scopes the depth goes 0, 1, 2. Disposing the inner scope brings
               // it to 1 and raises nothing; disposing the outer one brings it to 0 and raises
               // Updated once. The depth is lowered even when the session is disposed.
               _session.Updated?.Invoke(_session, EventArgs.Empty);
            }
            // Cleared so that a second Dispose of the same scope cannot lower the depth again.
            _session = null;
         }
      }
   }
}
