/*
 * Implements IFactory by turning each Create call into a lookup on the SessionData attached to the
 * given session node. Every Create method except CreateNewSessionData forwards its arguments
 * unchanged, session node first, to Retrieve<T>. Retrieve<T> reads the node's Data as a
 * SessionData and lets that object's Retrieve<T> produce the instance from the same argument
 * array. Those methods therefore need the node's Data to hold a SessionData already.
 * CreateTuningControlComboData also wires two sub-controls into a combo control that reports it
 * needs them.
 */
using Evvonex.Bl.Sessionmanager;
using Evvonex.BSA.Bl.Slotconceptmodel;
using Evvonex.BSA.Bl.Slotconceptmodel.Response;
using Evvonex.Bl.Fitting.Slotconceptcontrol.Flowcontrol;
using Evvonex.Bl.Fitting.Slotconceptmodel;
using Evvonex.Bl.Fitting.Slotconceptmodel.Response;
using Evvonex.Common;

namespace Evvonex.Gui.BLFacade.V01.Data
{
    /// <summary>
    /// Holds no fields; every object handed out, except by CreateNewSessionData, comes from the
    /// session's SessionData.
    /// </summary>
    internal class Factory : IFactory
    {
        public Factory()
        {
        }

    #region IFactory implementation
        public IAcousticsData CreateAcousticsData(SessionNode session, AcousticOptionsEditorProviderType acousticOptionsEditorProviderType, Side side)
        {
            // The type argument picks the concrete class requested from SessionData, while the
            // method returns it through its interface; the remaining arguments go on in the order
            // given.
            return Retrieve<AcousticsData>(session, acousticOptionsEditorProviderType, side);
        }

        public IAudibleSlotData CreateAudibleSlotData(SessionNode session)
        {
            return Retrieve<AudibleSlotData>(session);
        }

        public IAudiogramData CreateAudiogramData(SessionNode session, AudiogramSource source, Side side)
        {
            return Retrieve<AudiogramData>(session, source, side);
        }

        public IAudiogramsData CreateAudiogramsData(SessionNode session, AudiogramSource source)
        {
            return Retrieve<AudiogramsData>(session, source);
        }

        public IAudiometryData CreateAudiometryData(SessionNode session)
        {
            return Retrieve<AudiometryData>(session);
        }

        public IClientData CreateClientData(SessionNode session)
        {
            return Retrieve<ClientData>(session);
        }

        public IClientInteractiveDataInternal CreateClientInteractiveData(SessionNode session)
        {
            return Retrieve<ClientInteractiveData>(session);
        }

        public IConnectionDataInternal CreateConnectionData(SessionNode session)
        {
            return Retrieve<ConnectionData>(session);
        }

        public IControlsData CreateControlsData(SessionNode session, string controlName)
        {
            return Retrieve<ControlsData>(session, controlName);
        }

        public IDetectionData CreateDetectionData(SessionNode session)
        {
            return Retrieve<DetectionData>(session);
        }

        public IDynamicData CreateDynamicData(SessionNode session, string controlName)
        {
            // This overload and the next both ask for DynamicData, one with the array (session,
            // controlName) and one with (session, slotId, controlName).
            return Retrieve<DynamicData>(session, controlName);
        }

        public IDynamicData CreateDynamicData(SessionNode session, SlotId slotId, string controlName)
        {
            return Retrieve<DynamicData>(session, slotId, controlName);
        }

        public IDynamicData CreateExternalRemModeDynamicData(SessionNode session, SlotId slotId)
        {
            // The REM-mode variant is handed out as plain IDynamicData, so callers use it like any
            // other dynamic data.
            return Retrieve<ExternalRemModeDynamicData>(session, slotId);
        }

        public IFeedbackData CreateFeedbackData(SessionNode session, SlotId slotId)
        {
            return Retrieve<FeedbackData>(session, slotId);
        }

        public IFittingData CreateFittingData(SessionNode session)
        {
            return Retrieve<FittingData>(session);
        }

        public IIndicatorsData CreateIndicatorsData(SessionNode session, string controlName, string demoName)
        {
            return Retrieve<IndicatorsData>(session, controlName, demoName);
        }

        public IInSituAudiometryEditorDataInternal CreateInSituAudiometryEditorData(SessionNode session)
        {
            return Retrieve<InSituAudiometryEditorData>(session);
        }

        public IAudiogramData CreateInSituAudiogramData(SessionNode session, Side side)
        {
            // AudiogramData, InSituAudiogramData and OfficeAudiogramData are three different
            // concrete types, all handed out as IAudiogramData.
            return Retrieve<InSituAudiogramData>(session, side);
        }

        public IInstrumentDataInternal CreateInstrumentData(SessionNode session, Side side)
        {
            return Retrieve<InstrumentData>(session, side);
        }

        public ILearningData CreateLearningData(SessionNode session)
        {
            return Retrieve<LearningData>(session);
        }

        public ILifestyleData CreateLifestyleData(SessionNode session)
        {
            return Retrieve<LifestyleData>(session);
        }

        public ILoggingData CreateLoggingData(SessionNode session)
        {
            return Retrieve<LoggingData>(session);
        }

        public ILoggingPeriodDataInternal CreateLoggingPeriodData(SessionNode sessionNode, WearingPeriod wearingPeriod)
        {
            return Retrieve<LoggingPeriodData>(sessionNode, wearingPeriod);
        }

        public ILoggingPeriodSidesData CreateLoggingPeriodSidesData(SessionNode sessionNode, WearingPeriod wearingPeriod, Sides sides)
        {
            return Retrieve<LoggingPeriodSidesData>(sessionNode, wearingPeriod, sides);
        }

        public IAudiogramData CreateOfficeAudiogramData(SessionNode session, Side side)
        {
            return Retrieve<OfficeAudiogramData>(session, side);
        }

        public IOfficeAudiometryEditorDataInternal CreateOfficeAudiometryEditorData(SessionNode sessionNode)
        {
            return Retrieve<OfficeAudiometryEditorData>(sessionNode);
        }

        public IOfficeSessionManager CreateOfficeSessionManager(SessionNode sessionNode)
        {
            return Retrieve<OfficeSessionManager>(sessionNode);
        }

        public IFittingModuleNavigator CreateFittingModuleNavigator(SessionNode sessionNode)
        {
            return Retrieve<FittingModuleNavigator>(sessionNode);
        }

        public IPairingData CreatePairingData(SessionNode session)
        {
            return Retrieve<PairingData>(session);
        }

        public IPreferencesEditorDataInternal CreatePreferencesData(SessionNode session, bool isEditor)
        {
            // isEditor travels as a boxed bool in the argument array, and the result is typed as
            // the editor interface whatever its value.
            return Retrieve<PreferencesData>(session, isEditor);
        }

        public IProposalsData CreateProposalsData(SessionNode session)
        {
            return Retrieve<ProposalsData>(session);
        }

        public IProposalSlotData CreateProposalSlotData(SessionNode session, SlotId slotId)
        {
            return Retrieve<ProposalSlotData>(session, slotId);
        }

        public IProposalSlotSideData CreateProposalSlotSideData(SessionNode session, SlotId slotId, Side side)
        {
            return Retrieve<ProposalSlotSideData>(session, slotId, side);
        }

        public IRemDataData CreateRemDataData(SessionNode session)
        {
            return Retrieve<RemDataData>(session);
        }

        public IRemDataTypeSideData CreateRemDataTypeSideData(SessionNode session, RemDataType type, Side side)
        {
            return Retrieve<RemDataTypeSideData>(session, type, side);
        }

        public IRemFitDataInternal CreateRemFitData(SessionNode session)
        {
            return Retrieve<RemFitData>(session);
        }

        public IReportingData CreateReportingData(SessionNode session)
        {
            return Retrieve<ReportingData>(session);
        }

        public IResponseGraphData CreateResponseGraphData(SessionNode session, GraphViewProviderType graphViewProviderType, Side side, string graphType)
        {
            // These two overloads differ only in the second argument, a graph provider type or a
            // slot id, and both ask for ResponseGraphData.
            return Retrieve<ResponseGraphData>(session, graphViewProviderType, side, graphType);
        }

        public IResponseGraphData CreateResponseGraphData(SessionNode session, SlotId slotId, Side side, string graphType)
        {
            return Retrieve<ResponseGraphData>(session, slotId, side, graphType);
        }

        public ISelectionData CreateSelectionData(SessionNode session)
        {
            return Retrieve<SelectionData>(session);
        }

        public ISessionDataInternal CreateNewSessionData(SessionNode session)
        {
            // The only method that constructs an object directly instead of going through
            // Retrieve. It returns a new SessionData on every call, and nothing here stores it on
            // the node.
            return new SessionData(session);
        }

        public ISlotsData CreateSlotsData(SessionNode session)
        {
            return Retrieve<SlotsData>(session);
        }

        public ISlotData CreateSlotData(SessionNode session, SlotId slotId)
        {
            return Retrieve<SlotData>(session, slotId);
        }

        public ISlotSideData CreateSlotSideData(SessionNode session, SlotId slotId, Side side)
        {
            return Retrieve<SlotSideData>(session, slotId, side);
        }

        public ITestboxData CreateTestboxData(SessionNode session)
        {
            return Retrieve<TestboxData>(session);
        }

        public ITransactionManagerData CreateTransactionManagerData(SessionNode session)
        {
            return Retrieve<TransactionManagerData>(session);
        }

        public ITransferData CreateTransferData(SessionNode session)
        {
            return Retrieve<TransferData>(session);
        }

        public ITuningControlData CreateTuningControlData(SessionNode session, SlotId slotId, Sides sides, Evvonex.Gui.Common.TuningType tuningType, string controlName)
        {
            return Retrieve<TuningControlData>(session, slotId, sides, tuningType, controlName);
        }

        public ITuningControlData CreateTuningControlComboData(SessionNode session, SlotId slotId, Sides sides, Evvonex.Gui.Common.TuningType tuningType)
        {
            TuningControlComboData data = Retrieve<TuningControlComboData>(session, slotId, sides, tuningType);
            // Sub-controls are attached only when the combo reports NeedsConfiguring, so an
            // already configured combo is returned as it is.
            if (data.NeedsConfiguring)
            {
                //The user preferences distinguish between the combo control and the sub-controls it is composed of. For this reason we have to explicitly specify which sub-controls need to be included. We do it here, in the factory.
                TuningControlData mpo = Retrieve<TuningControlData>(session, slotId, sides, tuningType, "MPO");
                TuningControlData response = Retrieve<TuningControlData>(session, slotId, sides, tuningType, "Response");
                data.Configure(mpo, response);
            }
            return data;
        }

        public ITuningData CreateTuningData(SessionNode session, SlotId slotId, Evvonex.Gui.Common.TuningType tuningType)
        {
            return Retrieve<TuningData>(session, slotId, tuningType);
        }

        public ITuningGridData CreateTuningGridData(SessionNode session, SlotId slotId, Side side, Evvonex.Gui.Common.TuningType tuningType, string name)
        {
            return Retrieve<TuningGridData>(session, slotId, side, tuningType, name);
        }

    #endregion
        
        /// <summary>
        /// DebuggerStepThrough keeps the debugger from stopping inside this small forwarding
        /// helper.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        internal T Retrieve<T>(params object[] parms)
        {
            // parms[0] must be a SessionNode whose Data is a SessionData. An empty array throws
            // IndexOutOfRangeException, and any other object there throws InvalidCastException.
            SessionData session = (SessionData)((SessionNode)parms[0]).Data;
            // The whole array, node included, is passed on; for CreateSlotSideData, for example,
            // SessionData receives (session, slotId, side).
            return session.Retrieve<T>(parms);
        }
    }
}
