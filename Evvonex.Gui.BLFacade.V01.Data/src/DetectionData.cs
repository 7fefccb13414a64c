/*
 * Wraps the session's detection object for the GUI layer. Start chooses a programming channel,
 * subscribes to status changes and starts detection, while the status and side-availability
 * getters query the detection object on each read. The detection object is fetched from
 * SessionData on every use, so the only state kept here is the last flow controller wrapper made
 * by CreateFlowController. Disposal tears down that wrapper, removes the status handler and then
 * has SessionData reset the detection object. The two explicit interface methods return raw editor
 * and graph view objects unwrapped and keep no reference to them.
 */
using System;
using Evvonex.Bl.Fittinghelper.Hisystemtransfer;
using Evvonex.Bl.Fitting.Graphviewprovider;
using Evvonex.Bl.Hidetection;
using Evvonex.Bl.Acousticoptionseditor;
using Evvonex.Common;
using Evvonex.Flowcontroller;
using Evvonex.Gui.Common;
using ITransferSettingsResultInfo = Evvonex.Gui.BLFacade.ITransferSettingsResultInfo;

namespace Evvonex.Gui.BLFacade.V01.Data {
    public class DetectionData: BaseData, IDetectionData, IAcousticOptionsEditorProviderDataInternal, IGraphViewProviderDataInternal {

        /// <summary>
        /// Cast from the session's connection at construction, so a connection whose Data is not a
        /// ConnectionData fails here rather than in Start.
        /// </summary>
        private readonly ConnectionData _connectionData;
        /// <summary>
        /// Null until the first successful CreateFlowController call; each later successful call
        /// disposes the old wrapper and stores the new one.
        /// </summary>
        private IDetectionFlowController _flowController;
        
        internal DetectionData(SessionNode session)
            : base(session) {
            _connectionData=(ConnectionData)session.Connection.Data;
        }
        
        // --> Interface IDetectionData <-- //
        
        protected override void DoDisposeManagedResources() {
            // The wrapper goes first because it holds a flow controller obtained from the
            // detection object that is reset two lines below.
            DisposeSafely(ref _flowController);
            // Removes the handler Start added, so status changes no longer reach RaiseChanged once
            // this object is being disposed.
            BlHIDetection.StatusChanged -= HIDetection_StatusChanged;
            SessionData.ResetBlHIDetection();
            base.DoDisposeManagedResources();
        }

        public bool Start(ProgrammingChannel programmingChannel) {
            // Undefined means the connection's active channel. For example, Start(Undefined) with
            // an active channel X stores X as the selected channel and starts detection.
            if(programmingChannel==ProgrammingChannel.Undefined) {
                programmingChannel=_connectionData.ActiveProgrammingChannel;
            }
            using(var indenter=Log.GetIndenter("DetectionData.Start({0})", programmingChannel)) {
                // Subscribed before detection starts, so status changes raised during startup
                // already reach RaiseChanged.
                BlHIDetection.StatusChanged+=HIDetection_StatusChanged;
                _connectionData.SelectedProgrammingChannel=programmingChannel;
                var result=BlHIDetection.Start();
                indenter.Context+=String.Format("  => {0}", result);
                return result;
            }
        }

        /// <summary>
        /// Builds a flag set from the single sides in Sides.Both. A side is added only if the flow
        /// controller has information for it and that information reports IsHIAvailable. With no
        /// flow controller the result is Sides.None, and each object obtained here is disposed
        /// after use.
        /// </summary>
        public Sides AvailableSides {
            get {
                using(Evvonex.Flowcontroller.IFlowController flowController = BlHIDetection.GetFlowController()) {
                    Sides sides = Sides.None;
                    if(flowController!=null) {
                        foreach(Side side in Sides.Both) {
                            if(flowController.HasStateSideInformation(side)) {
                                using(Evvonex.Flowcontroller.IFlowSideInformation sideInformation = flowController.GetStateSideInformation(side)) {
                                    if(sideInformation.IsHIAvailable()) {
                                        sides|=side;
                                    }
                                }
                            }
                        }
                    }
                    return sides;
                }
            }
        }

        /// <summary>
        /// Read fresh from the detection object and logged on each access; nothing is cached.
        /// </summary>
        public string Status {
            get {
                string value=BlHIDetection.GetStatus();
                Log.DebugFlow("DetectionData.Status  => '{0}'", value);
                return value;
            }
        }

        public string StatusInformation {
            get {
                string value=BlHIDetection.GetStatusInformation();
                Log.DebugFlow("DetectionData.StatusInformation  => '{0}'", value);
                return value;
            }
        }

        /// <summary>
        /// With no flow controller on the detection object, this returns null and leaves the
        /// current wrapper in place. Otherwise the old wrapper is disposed and the new one becomes
        /// what FlowController returns.
        /// </summary>
        public IDetectionFlowController CreateFlowController() {
            if(BlHIDetection.HasFlowController()) {
                DisposeSafely(ref _flowController);
                return _flowController=new DetectionFlowController(SessionData, BlHIDetection.GetFlowController());
            }
            return null;
        }
        
        public IDetectionFlowController FlowController {
            get {
                return _flowController;
            }
        }

        public ITransferSettingsResultInfo GetTransferResult(bool includeDetails) {
            IHITransferResult blResult=BlHIDetection.GetHITransferResult();
            // When the detection object has no result, an empty TransferSettingsResultInfo is
            // returned rather than null.
            if(blResult!=null) {
                return TransferData.GetParsedTransferResult(blResult, includeDetails);
            }
            return new TransferSettingsResultInfo();
        }

        // --> Interface IAcousticOptionsEditorProviderData <-- //
        
        IAcousticOptionsEditor IAcousticOptionsEditorProviderDataInternal.GetDisposableBlAcousticOptionsEditor(Side side) {
            // Checks for disposal before SessionData is touched, then passes the raw editor
            // through ThrowIfBLReturnsNull before returning it unwrapped.
            ThrowIfDisposed();
            var blResult=BlHIDetection.GetAcousticOptionsEditor(side);
            ThrowIfBLReturnsNull(blResult, "AcousticOptionsEditor");
            return blResult;
        }

        // --> Interface IGraphViewProviderData <-- //
        
        IGraphView IGraphViewProviderDataInternal.GetDisposableBlGraphView(string graphType, Side side, string slotName) {
            ThrowIfDisposed();
            // Same guards as the acoustic options editor above; the graph view is chosen by
            // graphType and side.
            var blResult=BlHIDetection.GetGraphView(graphType, side);
            ThrowIfBLReturnsNull(blResult, "GraphView");
            return blResult;
        }

        /// <summary>
        /// Read from SessionData on every access rather than stored, so calls made after
        /// ResetBlHIDetection see whatever object the session then holds.
        /// </summary>
        private IHIDetection BlHIDetection {
            get {
                return SessionData.BlHIDetection;
            }
        }

        private void HIDetection_StatusChanged(object sender, EventArgs e) {
            RaiseChanged();
        }

        /// <summary>
        /// Flow controller wrapper for detection. It returns detection-specific side information
        /// and raises Finished whenever the underlying flow raises Retried.
        /// </summary>
        private class DetectionFlowController: FlowController, IDetectionFlowController {

            public DetectionFlowController(SessionData sessionData, Evvonex.Flowcontroller.IFlowController disposableFlowController)
                : base(sessionData, disposableFlowController) {
                BlFlowController.Retried+=FlowController_Retried;
            }

            /// <summary>
            /// Same checks as the base version, but the result is wrapped in
            /// DetectionFlowSideInformation, which the cast in the explicit interface method below
            /// depends on.
            /// </summary>
            protected override IFlowSideInformation DoGetDisposableStateSideInformation(Side side) {
                if(!HasStateSideInformation(side)) {
                    return null;
                }
                var blResult=BlFlowController.GetStateSideInformation(side);
                return new DetectionFlowSideInformation(SessionData, blResult, side);
            }

            /// <summary>
            /// Gets wrapped flow side information owned by the child controller specified by the given side
            /// </summary>
            /// <param name="side">Side</param>
            IDetectionFlowSideInformation IDetectionFlowController.GetDisposableStateSideInformation(Side side) {
                // A null for a side without information passes through the cast as null.
                return (IDetectionFlowSideInformation)GetDisposableStateSideInformation(side);
            }

            protected override void DoDisposeManagedResources() {
                // Must run before base disposal, which disposes the underlying controller and
                // nulls it, after which BlFlowController returns null.
                BlFlowController.Retried-=FlowController_Retried;
                base.DoDisposeManagedResources();
            }

            private void FlowController_Retried(object sender, EventArgs e) {
                RaiseFinished();
            }

        }

    }
}
