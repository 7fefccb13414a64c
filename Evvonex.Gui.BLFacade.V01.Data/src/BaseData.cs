/*
 * Common base for the V01 data objects that ties each object to its session's SessionData. It
 * exposes the session's business-layer editors and factories to derived classes. Each accessor
 * reads through SessionData on every call; nothing else is cached here.
 */
using Evvonex.Bl.Clientdataeditor;
using Evvonex.Bl.Fitting.Slotconceptcontrol;
using Evvonex.Gui.BLFacade.V01;
using Evvonex.Gui.Common;

namespace Evvonex.Gui.BLFacade.V01.Data {
   public class BaseData:Gui.BLFacade.BaseData {
      #region Constructors
      #region Public Methods
      #endregion Public Methods

      /// <summary>
      /// For SessionData itself, the as-cast makes the object its own session data. Any other
      /// derived type gets null, and its Bl* properties then throw NullReferenceException.
      /// </summary>
      protected BaseData( GetIDisposable getUpdaterDelegate ):base( getUpdaterDelegate ) {
         _sessionData = this as SessionData;
      }

      protected BaseData( SessionNode session ):base( session.GetUpdaterDelegate ) {
         // Direct cast, so the session node's Data must be a SessionData.
         _sessionData = (SessionData)session.Data;
      }
      #endregion Constructors

      #region Internal Properties
      #region Public Properties
      #endregion Public Properties

      internal SessionData SessionData => _sessionData;
      #endregion Internal Properties

      #region Protected Properties
      #region Public Properties
      #endregion Public Properties

      protected Evvonex.Bl.Fitting.Datalogging.IDataLogging  BlDataLogging  => _sessionData.BlDataLogging;
      protected Evvonex.Bl.Clientdataeditor.IClientDataEditor BlClientDataEditor => _sessionData.BlClientDataEditor;
      protected Evvonex.Bl.Fitting.Slotconceptcontrol.IControlFactory BlControlFactory => _sessionData.BlControlFactory;
      protected Evvonex.Bl.Fitting.Slotconceptcontrol.IViewFactory BlViewFactory => _sessionData.BlViewFactory;
      #endregion Protected Properties

      #region Private Properties
      #region Public Properties
      #endregion Public Properties
      #endregion Private Properties

      #region Internal Methods
      #region Public Methods
      #endregion Public Methods
      #endregion Internal Methods

      #region Protected Methods
      #region Public Methods
      #endregion Public Methods
      #endregion Protected Methods

      #region Private Methods
      #region Public Methods
      #endregion Public Methods
      #endregion Private Methods
      #region Fields
      #region Private Fields
      #endregion Private Fields
      private readonly SessionData _sessionData;
      #endregion Fields
   }
}
