/*
 * Serves as the root of the node tree. It exposes the session data and each branch, such as
 * client, connection, detection, selection, fitting, REM fit, preferences, reporting, testbox and
 * settings, as a property, along with side queries and session state. Some branches are typed as
 * concrete nodes, and others as interfaces or as DataNode<T>.
 */
using System;
using Evvonex.Common;
using Evvonex.Gui.Common;
using Evvonex.Gui.BLFacade.V01.Data;

namespace Evvonex.Gui.BLFacade.V01
{
   /// <summary>The root of the facade session tree: the session data and the node branches below it.</summary>
   public interface ISession : ISessionBase, ISessionLight
   {
      ISessionData Data { get; }
      ClientNode Client { get; }
      ConnectionNode Connection { get; }
      IDetection Detection { get; }
      ISelection Selection { get; }
      FittingNode Fitting { get; }
      IOfficeSessionManager OfficeSessionManager { get; }
      IFittingModuleNavigator FittingModuleNavigator { get; }
      DataNode<ITransactionManagerData> TransactionManager { get; }
      RemFitNode RemFit { get; }
      PreferencesNode Preferences { get; }
      DataNode<IReportingData> Reporting { get; }
      DataNode<ITestboxData> Testbox { get; }
      InstrumentNode Settings { get; }
      SessionState SessionState { get; }
      Sides ConnectedSides { get; }
      Sides WritableSides { get; }
      Side PreferredSide { get; }
      /// <summary>
      /// HasLeft, HasRight, HasBoth, HasNone, IsEmpty, Contains and GetEither are side queries that
      /// sit beside ConnectedSides and WritableSides.
      /// </summary>
      bool HasLeft { get; }
      bool HasRight { get; }
      bool HasBoth { get; }
      bool HasNone { get; }
      bool IsEmpty { get; }
      bool Contains(Side side);
      Side GetEither();
      event EventHandler SessionStateChanged;
      event EventHandler ChildChanged;
      /// <summary>
      /// Returns an IDisposable, so a caller can scope an update in a using block. ISessionData has
      /// the same member.
      /// </summary>
      IDisposable GetUpdater();
      void FreezeBlSession();
      void UnfreezeBlSession();
      /// <summary>
      /// Dump has a form with no parameters and a form that takes a Type.
      /// </summary>
      string Dump();
      string Dump(Type type);
   }
}
