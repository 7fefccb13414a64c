using System;
using Evvonex.Common;
using Evvonex.Gui.Common;
using Evvonex.Gui.BLFacade.V01.Data;

namespace Evvonex.Gui.BLFacade.V01
{
   /// <summary>
   /// The root node of a facade session. Its Data is the session data (made directly by the
   /// factory), every other node's Data is made by the factory through the session data's store.
   /// </summary>
   public class SessionNode : ISession
   {
      internal static readonly IFactory Factory = new Factory();

      private ISessionDataInternal _data;
      private int _updateDepth;
      private ClientNode _client;
      private DataNode<IConnectionData> _connection;
      private DataNode<IDetectionData> _detection;
      private DataNode<ISelectionData> _selection;
      private FittingNode _fitting;
      private DataNode<ITransactionManagerData> _transactionManager;
      private DataNode<IRemFitData> _remFit;
      private PreferencesNode _preferences;
      private DataNode<IReportingData> _reporting;
      private DataNode<ITestboxData> _testbox;

      public SessionNode()
      {
         GetUpdaterDelegate = () => new UpdateScope(this);
      }

      /// <summary>The updater: nested scopes; Updated is raised when the outermost one ends.</summary>
      public GetIDisposable GetUpdaterDelegate { get; }

      public event EventHandler Updated;

      public IDisposable GetUpdater() => GetUpdaterDelegate();

      public ISessionData Data => _data ?? (_data = Factory.CreateNewSessionData(this));

      public ClientNode Client => _client ?? (_client = new ClientNode(this));
      public DataNode<IConnectionData> Connection => _connection ?? (_connection = new DataNode<IConnectionData>(this, () => Factory.CreateConnectionData(this)));
      public DataNode<IDetectionData> Detection => _detection ?? (_detection = new DataNode<IDetectionData>(this, () => Factory.CreateDetectionData(this)));
      public DataNode<ISelectionData> Selection => _selection ?? (_selection = new DataNode<ISelectionData>(this, () => Factory.CreateSelectionData(this)));
      public FittingNode Fitting => _fitting ?? (_fitting = new FittingNode(this));
      public IOfficeSessionManager OfficeSessionManager => Factory.CreateOfficeSessionManager(this);
      public IFittingModuleNavigator FittingModuleNavigator => Factory.CreateFittingModuleNavigator(this);
      public DataNode<ITransactionManagerData> TransactionManager => _transactionManager ?? (_transactionManager = new DataNode<ITransactionManagerData>(this, () => Factory.CreateTransactionManagerData(this)));
      public DataNode<IRemFitData> RemFit => _remFit ?? (_remFit = new DataNode<IRemFitData>(this, () => Factory.CreateRemFitData(this)));
      public PreferencesNode Preferences => _preferences ?? (_preferences = new PreferencesNode(this));
      public DataNode<IReportingData> Reporting => _reporting ?? (_reporting = new DataNode<IReportingData>(this, () => Factory.CreateReportingData(this)));
      public DataNode<ITestboxData> Testbox => _testbox ?? (_testbox = new DataNode<ITestboxData>(this, () => Factory.CreateTestboxData(this)));

      public SessionState SessionState => Data.SessionState;
      public Sides AvailableSides => Data.AvailableSides;
      public Sides ConnectedSides => Data.ConnectedSides;
      public Sides WritableSides => Data.WritableSides;
      public Side PreferredSide => Data.PreferredSide;

      public event EventHandler SessionStateChanged
      {
         add { Data.SessionStateChanged += value; }
         remove { Data.SessionStateChanged -= value; }
      }

      public void FreezeBlSession() => Data.FreezeBlSession();
      public void UnfreezeBlSession() => Data.UnfreezeBlSession();

      public bool IsDisposed { get; private set; }

      public void Dispose()
      {
         if (!IsDisposed)
         {
            IsDisposed = true;
            _data?.Dispose();
         }
      }

      private sealed class UpdateScope : IDisposable
      {
         private SessionNode _session;

         public UpdateScope(SessionNode session)
         {
            _session = session;
            _session._updateDepth++;
         }

         public void Dispose()
         {
            if (_session != null && --_session._updateDepth == 0)
            {
               _session.Updated?.Invoke(_session, EventArgs.Empty);
            }
            _session = null;
         }
      }
   }
}
