/*
 * Wraps a business-layer flow controller for the GUI. Navigation commands map to fixed action ids
 * (abort, accept, next, previous, retry) that are checked and run through ActionManager, and state
 * queries pass straight through. State information comes back in new disposable wrappers. The
 * constructor takes ownership of the controller and re-raises its four events as events of this
 * object; disposal unsubscribes them, disposes the controller and clears the field before the base
 * disposes. Subclasses choose the wrapper type for state information by overriding the two virtual
 * Do methods.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using Evvonex.Common;
using Evvonex.Flowcontroller;
using Evvonex.Gui.Common;
using Evvonex.Localization;

namespace Evvonex.Gui.BLFacade.V01.Data {
    internal class FlowController: ActionManager, IFlowController {

        /// <summary>
        /// Adapter that lets ActionManager list, check and run the flow controller's actions by id;
        /// each method forwards the call unchanged.
        /// </summary>
        private class ActionManagerFacade: ActionManager.IBLWrapper {

            /// <summary>
            /// The same instance as _blFlowController. The adapter never disposes it; the outer
            /// class does.
            /// </summary>
            readonly Evvonex.Flowcontroller.IFlowController _flowController;

            public ActionManagerFacade(Evvonex.Flowcontroller.IFlowController flowController) {
                _flowController=flowController;
            }

            public StringCollection GetActionIdList() {
                return _flowController.GetActionIdList();
            }

            public bool HasAction(string id) {
                return _flowController.HasAction(id);
            }

            public bool CanExecute(string id) {
                return _flowController.CanExecute(id);
            }

            public bool Execute(string id) {
                return _flowController.Execute(id);
            }

        }

        /// <summary>
        /// Owned by this wrapper and set to null on disposal, so members that read BlFlowController
        /// cannot be used after that.
        /// </summary>
        private Evvonex.Flowcontroller.IFlowController _blFlowController;

        public FlowController(SessionData sessionData, Evvonex.Flowcontroller.IFlowController disposableFlowController)
            : base(sessionData, new ActionManagerFacade(disposableFlowController)) {
            _blFlowController=disposableFlowController;
            // Each handler forwards to a Raise method below, so subscribers to this wrapper
            // receive the business layer's events with this object as sender.
            _blFlowController.StateChanged+=FlowController_StateChanged;
            _blFlowController.ControlChanged+=FlowController_ControlChanged;
            _blFlowController.Canceled+=FlowController_Canceled;
            _blFlowController.Finished+=FlowController_Finished;
        }

        protected override void DoDisposeManagedResources() {
            _blFlowController.StateChanged-=FlowController_StateChanged;
            _blFlowController.ControlChanged-=FlowController_ControlChanged;
            _blFlowController.Canceled-=FlowController_Canceled;
            _blFlowController.Finished-=FlowController_Finished;
            // Handlers are removed before the controller is disposed, so no event is forwarded
            // from a controller being torn down. The field is then cleared, so a later access
            // fails on null rather than reaching a disposed object.
            _blFlowController.Dispose();
            _blFlowController=null;
            base.DoDisposeManagedResources();
        }

        /// <summary>
        /// The Has properties answer through ActionExists and the Can properties through
        /// ActionAvailable. Each pair uses the same id; for example, HasApply and CanApply both
        /// check accept.
        /// </summary>
        public bool HasCancel {
            get {
                return ActionExists("abort");
            }
        }

        public bool HasApply {
            get {
                return ActionExists("accept");
            }
        }

        public bool HasGoToNextState {
            get {
                return ActionExists("next");
            }
        }

        public bool HasGoToPreviousState {
            get {
                return ActionExists("previous");
            }
        }

        public bool HasRetry {
            get {
                return ActionExists("retry");
            }
        }

        public bool CanCancel {
            get {
                return ActionAvailable("abort");
            }
        }

        public bool CanApply {
            get {
                return ActionAvailable("accept");
            }
        }

        public bool CanGoToNextState {
            get {
                return ActionAvailable("next");
            }
        }

        public bool CanGoToPreviousState {
            get {
                return ActionAvailable("previous");
            }
        }

        public bool CanRetry {
            get {
                return ActionAvailable("retry");
            }
        }

        /// <summary>
        /// Each command runs its action id through ActionExecute and returns that boolean: Cancel
        /// runs abort and Apply runs accept.
        /// </summary>
        public bool Cancel() {
            return ActionExecute("abort");
        }

        public bool Apply() {
            return ActionExecute("accept");
        }

        public bool GoToNextState() {
            return ActionExecute("next");
        }

        public bool GoToPreviousState() {
            return ActionExecute("previous");
        }

        public bool Retry() {
            return ActionExecute("retry");
        }

        /// <summary>
        /// The raw state id from the business layer; the StateChanged log line below prints the
        /// same value.
        /// </summary>
        public string StateId {
            get {
                return BlFlowController.GetState();
            }
        }

        public bool HasStateInformation {
            get {
                return BlFlowController.HasStateInformation();
            }
        }

        public bool HasStateSideInformation(Side side) {
            return BlFlowController.HasStateSideInformation(side);
        }

        /// <summary>
        /// Public entry points delegate to virtual Do methods, so subclasses can change the wrapper
        /// type while callers keep the same null check.
        /// </summary>
        public IFlowInformation GetDisposableStateInformation() {
            return DoGetDisposableStateInformation();
        }

        /// <summary>
        /// Returns null when the flow has no state information. Otherwise it returns a new
        /// FlowInformation that owns the object it wraps, so the caller disposes the wrapper and,
        /// with it, that object. Each call makes a fresh wrapper.
        /// </summary>
        protected virtual IFlowInformation DoGetDisposableStateInformation() {
            if(!HasStateInformation) {
                return null;
            }
            var blResult=BlFlowController.GetStateInformation();
            return new FlowInformation(SessionData, blResult);
        }

        public IFlowSideInformation GetDisposableStateSideInformation(Side side) {
            return DoGetDisposableStateSideInformation(side);
        }

        /// <summary>
        /// Same pattern for one side: null when the flow has no information for that side,
        /// otherwise a new FlowSideInformation that is also given the side.
        /// </summary>
        protected virtual IFlowSideInformation DoGetDisposableStateSideInformation(Side side) {
            if(!HasStateSideInformation(side)) {
                return null;
            }
            var blResult=BlFlowController.GetStateSideInformation(side);
            return new FlowSideInformation(SessionData, blResult, side);
        }

        #region SnapEvent implementation

        /// <summary>
        /// Handler list for StateChanged; all four events in this region use the same accessor
        /// pattern.
        /// </summary>
        private EventHandler mStateChangedHandlers;

        /// <summary>
        /// Occurs when the state of the flow controller has changed.
        /// </summary>
        public event EventHandler StateChanged {
            // Lock-free add. The handler is combined into a snapshot, and CompareExchange stores
            // the result only if the field still holds that snapshot. If another thread changed
            // the field in between, the returned value differs, becomes the new snapshot and the
            // loop retries.
            add {
                EventHandler currentHandler;
                EventHandler newHandler = mStateChangedHandlers;

                do {
                    currentHandler = newHandler;
                    newHandler = System.Threading.Interlocked.CompareExchange(ref mStateChangedHandlers,
                                           (EventHandler)Delegate.Combine(currentHandler, value),
                                           currentHandler);
                } while (newHandler != currentHandler);
            }
            // The same retry loop with Delegate.Remove. Removing a handler that is not in the list
            // leaves the list unchanged, and the loop ends after one pass.
            remove {
                EventHandler currentHandler;
                EventHandler newHandler = mStateChangedHandlers;

                do {
                    currentHandler = newHandler;
                    newHandler = System.Threading.Interlocked.CompareExchange(ref mStateChangedHandlers,
                                           (EventHandler)Delegate.Remove(currentHandler, value),
                                           currentHandler);
                } while (newHandler != currentHandler);
            }
        }

        private EventHandler mControlChangedHandlers;

        /// <summary>
        /// Occurs when the internal state of a control has changed e.g.: enabled status.
        /// </summary>
        /// <remarks>
        /// Event is raised by facaded business layer object.
        /// </remarks>
        public event EventHandler ControlChanged {
            add {
                EventHandler currentHandler;
                EventHandler newHandler = mControlChangedHandlers;

                do {
                    currentHandler = newHandler;
                    newHandler = System.Threading.Interlocked.CompareExchange(ref mControlChangedHandlers,
                                           (EventHandler)Delegate.Combine(currentHandler, value),
                                           currentHandler);
                } while (newHandler != currentHandler);
            }
            remove {
                EventHandler currentHandler;
                EventHandler newHandler = mControlChangedHandlers;

                do {
                    currentHandler = newHandler;
                    newHandler = System.Threading.Interlocked.CompareExchange(ref mControlChangedHandlers,
                                           (EventHandler)Delegate.Remove(currentHandler, value),
                                           currentHandler);
                } while (newHandler != currentHandler);
            }
        }
        /// <summary>
        /// Handler list for Canceled, filled and drained by the same loop as the other events.
        /// </summary>
        private EventHandler mCanceledHandlers;

        public event EventHandler Canceled {
            add {
                EventHandler currentHandler;
                EventHandler newHandler = mCanceledHandlers;

                do {
                    currentHandler = newHandler;
                    newHandler = System.Threading.Interlocked.CompareExchange(ref mCanceledHandlers,
                                           (EventHandler)Delegate.Combine(currentHandler, value),
                                           currentHandler);
                } while (newHandler != currentHandler);
            }
            remove {
                EventHandler currentHandler;
                EventHandler newHandler = mCanceledHandlers;

                do {
                    currentHandler = newHandler;
                    newHandler = System.Threading.Interlocked.CompareExchange(ref mCanceledHandlers,
                                           (EventHandler)Delegate.Remove(currentHandler, value),
                                           currentHandler);
                } while (newHandler != currentHandler);
            }
        }

        private EventHandler mFinishedHandlers;

        /// <summary>
        /// Occurs when the flow is completed e.g.: adaption is completed.
        /// </summary>
        public event EventHandler Finished {
            add {
                EventHandler currentHandler;
                EventHandler newHandler = mFinishedHandlers;

                do {
                    currentHandler = newHandler;
                    newHandler = System.Threading.Interlocked.CompareExchange(ref mFinishedHandlers,
                                           (EventHandler)Delegate.Combine(currentHandler, value),
                                           currentHandler);
                } while (newHandler != currentHandler);
            }
            remove {
                EventHandler currentHandler;
                EventHandler newHandler = mFinishedHandlers;

                do {
                    currentHandler = newHandler;
                    newHandler = System.Threading.Interlocked.CompareExchange(ref mFinishedHandlers,
                                           (EventHandler)Delegate.Remove(currentHandler, value),
                                           currentHandler);
                } while (newHandler != currentHandler);
            }
        }

        /// <summary>
        /// The Raise methods are public, so code other than the business-layer handlers can fire
        /// these events; DetectionFlowController calls RaiseFinished when the flow is retried.
        /// </summary>
        public void RaiseStateChanged() {
            if(mStateChangedHandlers!=null) {
                mStateChangedHandlers(this, EventArgs.Empty);
            }
        }

        public void RaiseControlChanged() {
            if(mControlChangedHandlers!=null) {
                mControlChangedHandlers(this, EventArgs.Empty);
            }
        }

        public void RaiseCanceled() {
            if(mCanceledHandlers!=null) {
                mCanceledHandlers(this, EventArgs.Empty);
            }
        }

        public void RaiseFinished() {
            if(mFinishedHandlers!=null) {
                mFinishedHandlers(this, EventArgs.Empty);
            }
        }

        #endregion // SnapEvent implementation

        /// <summary>
        /// Gives subclasses the owned controller; returns null once disposal has run.
        /// </summary>
        protected Evvonex.Flowcontroller.IFlowController BlFlowController {
            get {
                return _blFlowController;
            }
        }

        #region Event handling for 'STOKA'

        /// <summary>
        /// The sender is cast to the flow controller type so its new state id can be logged; a null
        /// sender logs ??? instead. The event is re-raised inside the log scope.
        /// </summary>
        private void FlowController_StateChanged(object sender, EventArgs e) {
            var flowController=(Evvonex.Flowcontroller.IFlowController)sender;
            using(Log.GetIndenter(Log.TraceLevel.Flow, "{0}.FlowController_StateChanged ==> {1}", GetType().Name, flowController!=null ? flowController.GetState() : "???")) {
                RaiseStateChanged();
            }
        }

        /// <summary>
        /// Each remaining handler logs the concrete type name, so a subclass instance logs under
        /// its own name, and then re-raises the event.
        /// </summary>
        private void FlowController_ControlChanged(object sender, EventArgs e) {
            using(Log.GetIndenter(Log.TraceLevel.Flow, "{0}.FlowController_ControlChanged", GetType().Name)) {
                RaiseControlChanged();
            }
        }

        private void FlowController_Canceled(object sender, EventArgs e) {
            using(Log.GetIndenter(Log.TraceLevel.Flow, "{0}.FlowController_Canceled", GetType().Name)) {
                RaiseCanceled();
            }
        }

        private void FlowController_Finished(object sender, EventArgs e) {
            using(Log.GetIndenter(Log.TraceLevel.Flow, "{0}.FlowController_Finished", GetType().Name)) {
                RaiseFinished();
            }
        }

        #endregion Event handling for 'STOKA'

    }
}
