/*
 * Tracks the demonstration-mode flow control of whichever slot is active and signals the GUI when
 * its start availability changes. The constructor subscribes to the slots data and runs the change
 * handler once to create the first control. Each later slot change disposes the old control and
 * cached controller, then builds a control for the new active slot. A flow controller wrapper is
 * created lazily on request and cached until the next slot change or disposal.
 */
using System;
using Evvonex.Bl.Fitting.Slotconceptcontrol;
using Evvonex.Bl.Fitting.Slotconceptcontrol.Flowcontrol;
using Evvonex.Gui.BLFacade.V01;
using System.Collections.Specialized;
using Evvonex.Gui.BLFacade;

namespace Evvonex.Gui.BLFacade.V01.Data {
   internal class AudibleSlotData: BaseData, IAudibleSlotData {
      #region Constructors
      #region Public Methods
      internal AudibleSlotData(  SessionNode session )
         : base( session ) {
         _slotsData = (SlotsData)session.Fitting.Slots.Data;
         // monitor the change of active slot to keep in touch with the active slot's flow control
         _slotsData.Changed += SlotsData_Changed;
         // Called once directly so the active slot's control exists from construction on.
         SlotsData_Changed( null, EventArgs.Empty );
      }
      #endregion Public Methods
      #endregion Constructors
      #region Internal Properties
      #region Public Properties
      #endregion Public Properties

      #region Protected Properties
      #region Public Properties
      #endregion Public Properties
      #endregion Protected Properties
      #endregion Internal Properties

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
      protected override void DoDisposeManagedResources() {
         DisposeSafely( ref _soundGateDemoFlowController );
         if( _soundGateDemoFlowControl != null ) {
            if( _soundGateDemoFlowControl.IsObjectValid() ) {
               _soundGateDemoFlowControl.HasFlowControllerChanged -= soundGateDemoFlowControl_HasFlowControllerChanged;
            }
         }
         DisposeSafely( ref _soundGateDemoFlowControl );
         _slotsData.Changed -= SlotsData_Changed;
         base.DoDisposeManagedResources();
      }
      #endregion Public Methods
      #endregion Protected Methods

      #region Private Methods
      #region Public Methods
      #endregion Public Methods
      #region Event Handling
      /// <summary>
      /// Handle the change of the active slot
      /// </summary>
      private void SlotsData_Changed( object sender, EventArgs e ) {
         // Captured before the control is replaced, so Changed is raised below only when
         // availability flips, e.g. from true to false when the new slot's control has no flow
         // controller.
         bool canStartDemonstrationModeOld = CanStartDemonstrationMode;
         // track the flow control in the active slot
         if( _soundGateDemoFlowControl != null ) {
            // Unsubscribe only from a control that still reports valid; the control is disposed
            // either way.
            if( _soundGateDemoFlowControl.IsObjectValid() ) {
               _soundGateDemoFlowControl.HasFlowControllerChanged -= soundGateDemoFlowControl_HasFlowControllerChanged;
            }
            DisposeSafely( ref _soundGateDemoFlowControl );
         }
         var slot = new StringCollection { _slotsData.GetSlotName( _slotsData.ActiveSlot ) };
         using( var target = BlControlFactory.CreateBinauralTarget( slot ) ) {
            // The factory result is cast directly: null leaves HasDemonstrationMode false, and a
            // result that is not an IFlowControl throws InvalidCastException.
            _soundGateDemoFlowControl = (IFlowControl)BlControlFactory.CreateControl( "DemonstrationModeControl", target );
            if( _soundGateDemoFlowControl != null ) {
               _soundGateDemoFlowControl.HasFlowControllerChanged += soundGateDemoFlowControl_HasFlowControllerChanged;
            }
            // The cached controller was built from the old control, so it is dropped here and
            // rebuilt on the next request.
            DisposeSafely( ref _soundGateDemoFlowController );
         }
         // notify the change of the flow control availability if any
         if( CanStartDemonstrationMode != canStartDemonstrationModeOld ) {
            RaiseChanged();
         }
      }
      private void soundGateDemoFlowControl_HasFlowControllerChanged( object sender, EventArgs e ) {
         RaiseChanged();
      }
      #endregion Event Handling
      #endregion Private Methods

      #region IAudibleSlotData Members
      public bool HasDemonstrationMode => _soundGateDemoFlowControl != null;

      public bool CanStartDemonstrationMode => HasDemonstrationMode && _soundGateDemoFlowControl.HasFlowController();

      public IFlowController GetDisposableDemonstrationModeFlowController() {
         if( CanStartDemonstrationMode ) {
            // A controller the caller has already disposed is recreated here. This object still
            // disposes the cached one itself on slot change and in DoDisposeManagedResources.
            // Returns null whenever the demonstration cannot start.
            if( _soundGateDemoFlowController == null || _soundGateDemoFlowController.IsDisposed ) {
               _soundGateDemoFlowController = new FlowController( SessionData, _soundGateDemoFlowControl.GetFlowController() );
            }
            return _soundGateDemoFlowController;
         } else {
            return null;
         }
      }
      #endregion IAudibleSlotData Members
      #region Fields
      #region Private Fields
      private readonly SlotsData _slotsData;
      private IFlowControl _soundGateDemoFlowControl;
      private IFlowController _soundGateDemoFlowController;
      #endregion Private Fields
      #endregion Fields
   }
}
