using System;
using Evvonex.Common;

namespace Evvonex.Gui.BLFacade.V01
{
   /// <summary>The root of the facade session tree: the session data and the node branches below it.</summary>
   public interface ISession : IDisposable
   {
      ISessionData Data { get; }
      ClientNode Client { get; }
      DataNode<Data.IConnectionData> Connection { get; }
      DataNode<Data.IDetectionData> Detection { get; }
      DataNode<Data.ISelectionData> Selection { get; }
      FittingNode Fitting { get; }
      Data.IOfficeSessionManager OfficeSessionManager { get; }
      Data.IFittingModuleNavigator FittingModuleNavigator { get; }
      DataNode<Data.ITransactionManagerData> TransactionManager { get; }
      DataNode<Data.IRemFitData> RemFit { get; }
      PreferencesNode Preferences { get; }
      DataNode<Data.IReportingData> Reporting { get; }
      DataNode<Data.ITestboxData> Testbox { get; }
      SessionState SessionState { get; }
      Sides AvailableSides { get; }
      Sides ConnectedSides { get; }
      Sides WritableSides { get; }
      Side PreferredSide { get; }
      event EventHandler SessionStateChanged;
      IDisposable GetUpdater();
      void FreezeBlSession();
      void UnfreezeBlSession();
      bool IsDisposed { get; }
   }
}
