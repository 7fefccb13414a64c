/*
 * Adapts a business-layer action manager, reached only through the nested IBLWrapper interface, to
 * the GUI's IActionManager. Existence, availability and execution queries pass straight to the
 * wrapper. ActionList rebuilds a list of single-group bands from the wrapper's action ids on every
 * read. Disposal follows the dispose pattern, with overridable hooks for managed and unmanaged
 * cleanup.
 */
using System.Collections.Generic;
using Evvonex.Bl.Common;
using Evvonex.Common;
using Evvonex.Gui.Common;
using System;
using System.Collections.Specialized;

namespace Evvonex.Gui.BLFacade.V01.Data {

   internal class ActionManager:IActionManager {
      public interface IBLWrapper {
         StringCollection GetActionIdList();
         bool HasAction( string id );
         bool CanExecute( string id );
         bool Execute( string id );
      }
      
      #region Constructors

      /// <summary>
      /// The constructor is protected, so instances come only from derived classes; they supply the
      /// wrapper and reach the session through SessionData.
      /// </summary>
      protected ActionManager( SessionData sessionData, IBLWrapper actionManager ) {
         _sessionData   = sessionData;
         _actionManager = actionManager;
      }

      /// <summary>
      /// The finalizer passes false, so only DoFreeUnmanagedResources runs, since managed objects
      /// may already be finalized by then.
      /// </summary>
      ~ActionManager() {
         DoDispose(false);
      }
      #endregion // Constructors

      #region IDisposable
      /// <summary>
      /// Implements IDisposable.Dispose 
      /// See http://www.codeproject.com/csharp/idisposable.asp
      /// </summary>
      public void Dispose() {
         DoDispose( true );
         GC.SuppressFinalize( this );
      }

      /// <summary>
      /// Dispose managed resources. Called by DoDispose()
      /// Override in derived class
      /// </summary>
      protected virtual void DoDisposeManagedResources() {}
      
      /// <summary>
      /// Dispose unmanaged resources. Called by DoDispose()
      /// Override in derived class
      /// </summary>
      protected virtual void DoFreeUnmanagedResources() {}

     private void DoDispose( bool isDisposing) {
         // This guard makes a second Dispose call a no-op.
         if( IsDisposed ) {
            return;
         }
         if( isDisposing ) {
            DoDisposeManagedResources();
         }
         DoFreeUnmanagedResources();
         IsDisposed = true;
      }
      #endregion //IDisposable

      #region IActionManager Members

      public bool ActionExists( string action ) {
         return _actionManager.HasAction( action );
      }

      public bool ActionAvailable( string action ) {
         return _actionManager.CanExecute( action );
      }

      public bool ActionExecute( string action ) {
         using( Evvonex.Common.Log.GetIndenter( Evvonex.Common.Log.TraceLevel.Trace, "{0}.ActionExecute( {1} )", GetType().Name, action ) ) {
            return _actionManager.Execute( action );
         }
      }


      public List<ISingleGroupBand> ActionList {
         get {
            // The same list instance is cleared and refilled on each read, so a list returned
            // earlier changes under whoever holds it. Availability is sampled from CanExecute at
            // read time, and each Group gets the wrapper's Execute as its delegate. A null id list
            // yields an empty list.
            if( _actionList == null ) {
               _actionList = new List<ISingleGroupBand>();
            } else {
               _actionList.Clear();
            }
            var list = _actionManager.GetActionIdList();
            if( list != null ) {
               for( int iter = 0; iter < list.Count; ++iter ) {
                  bool available = _actionManager.CanExecute( list[iter] );
                  _actionList.Add(new SingleGroupBand(new Group(list[iter], string.Empty, true, available, "", new Group.ActionDelegate(  _actionManager.Execute))));
              }
            }
            return _actionList;
         }
      }

      public bool IsDisposed { get; private set; }

      #endregion

      #region ActionManager properties

      protected SessionData SessionData => _sessionData;

      #endregion

      #region ActionManager Members
      #region Private Members
      #endregion // Private Members
      #endregion // ActionManager Members
      #region Fields
      #region Private Fields
      private readonly SessionData _sessionData;
      private readonly IBLWrapper _actionManager;
      private List<ISingleGroupBand> _actionList;
      #endregion Private Fields
      #endregion Fields
   }
}
