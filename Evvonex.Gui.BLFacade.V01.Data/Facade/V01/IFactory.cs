/*
 * Creates every data object behind the facade nodes. Each method takes the SessionNode it belongs
 * to, and where the data is scoped it also takes whichever of slot, side, sides, source, wearing
 * period, tuning type or control name selects it. Nodes pass these calls to their base class as
 * create functions, as DetectionNode, FeedbackNode, InstrumentNode and LifestyleNode show. Several
 * methods return an Internal interface instead of the public one.
 */
using System;
using System.Collections.Generic;
using Evvonex.Common;
using Evvonex.Localization;
using Evvonex.Gui.Common;
using Evvonex.Gui.BLFacade.V01.Data;

namespace Evvonex.Gui.BLFacade.V01
{
   /// <summary>The facade of Factory.</summary>
   public interface IFactory
   {
      /// <summary>
      /// The acoustics data is picked by editor provider type and side; DetectionNode passes a
      /// value of the same provider type to its base.
      /// </summary>
      IAcousticsData CreateAcousticsData(SessionNode session, AcousticOptionsEditorProviderType acousticOptionsEditorProviderType, Side side);
      IAudibleSlotData CreateAudibleSlotData(SessionNode session);
      /// <summary>
      /// There are three creators of IAudiogramData: this one by AudiogramSource and side, plus the
      /// in-situ and office variants, which take only a side. CreateAudiogramsData takes a source
      /// and no side.
      /// </summary>
      IAudiogramData CreateAudiogramData(SessionNode session, AudiogramSource source, Side side);
      IAudiogramsData CreateAudiogramsData(SessionNode session, AudiogramSource source);
      IAudiometryData CreateAudiometryData(SessionNode session);
      IClientData CreateClientData(SessionNode session);
      IClientInteractiveDataInternal CreateClientInteractiveData(SessionNode session);
      IConnectionDataInternal CreateConnectionData(SessionNode session);
      /// <summary>
      /// The controlName string selects which control's data is built; the dynamic data, indicators
      /// and tuning control creators take the same kind of string.
      /// </summary>
      IControlsData CreateControlsData(SessionNode session, string controlName);
      IDetectionData CreateDetectionData(SessionNode session);
      /// <summary>
      /// One overload is session-wide and the next is scoped to a slot. External REM mode has its
      /// own creator per slot, and DynamicNode can wrap any of these results.
      /// </summary>
      Data.IDynamicData CreateDynamicData(SessionNode session, string controlName);
      Data.IDynamicData CreateDynamicData(SessionNode session, SlotId slotId, string controlName);
      Data.IDynamicData CreateExternalRemModeDynamicData(SessionNode session, SlotId slotId);
      IFeedbackData CreateFeedbackData(SessionNode session, SlotId slotId);
      IFittingData CreateFittingData(SessionNode session);
      /// <summary>
      /// Indicators take a demo name in addition to the control name.
      /// </summary>
      IIndicatorsData CreateIndicatorsData(SessionNode session, string controlName, string demoName);
      IInSituAudiometryEditorDataInternal CreateInSituAudiometryEditorData(SessionNode session);
      IAudiogramData CreateInSituAudiogramData(SessionNode session, Side side);
      IInstrumentDataInternal CreateInstrumentData(SessionNode session, Side side);
      ILearningData CreateLearningData(SessionNode session);
      ILifestyleData CreateLifestyleData(SessionNode session);
      ILoggingData CreateLoggingData(SessionNode session);
      /// <summary>
      /// Both logging period creators are scoped by WearingPeriod, and the second is also scoped by
      /// Sides.
      /// </summary>
      ILoggingPeriodDataInternal CreateLoggingPeriodData(SessionNode sessionNode, WearingPeriod wearingPeriod);
      ILoggingPeriodSidesData CreateLoggingPeriodSidesData(SessionNode sessionNode, WearingPeriod wearingPeriod, Sides sides);
      IAudiogramData CreateOfficeAudiogramData(SessionNode session, Side side);
      IOfficeAudiometryEditorDataInternal CreateOfficeAudiometryEditorData(SessionNode sessionNode);
      IOfficeSessionManager CreateOfficeSessionManager(SessionNode sessionNode);
      IFittingModuleNavigator CreateFittingModuleNavigator(SessionNode sessionNode);
      IPairingData CreatePairingData(SessionNode session);
      /// <summary>
      /// Returns the same IPreferencesEditorDataInternal type whether isEditor is true or false.
      /// </summary>
      IPreferencesEditorDataInternal CreatePreferencesData(SessionNode session, bool isEditor);
      IProposalsData CreateProposalsData(SessionNode session);
      IProposalSlotData CreateProposalSlotData(SessionNode session, SlotId slotId);
      IProposalSlotSideData CreateProposalSlotSideData(SessionNode session, SlotId slotId, Side side);
      IRemDataData CreateRemDataData(SessionNode session);
      IRemDataTypeSideData CreateRemDataTypeSideData(SessionNode session, RemDataType type, Side side);
      IRemFitDataInternal CreateRemFitData(SessionNode session);
      IReportingData CreateReportingData(SessionNode session);
      /// <summary>
      /// Response graphs are created either by GraphViewProviderType or by slot, each with a side
      /// and a graph type string. FeedbackNode uses the slot overload with "Feedback".
      /// </summary>
      IResponseGraphData CreateResponseGraphData(SessionNode session, GraphViewProviderType graphViewProviderType, Side side, string graphType);
      IResponseGraphData CreateResponseGraphData(SessionNode session, SlotId slotId, Side side, string graphType);
      ISelectionData CreateSelectionData(SessionNode session);
      /// <summary>
      /// Unlike the other creators, this one is named CreateNewSessionData. It returns the internal
      /// session data interface.
      /// </summary>
      ISessionDataInternal CreateNewSessionData(SessionNode session);
      ISlotsData CreateSlotsData(SessionNode session);
      ISlotData CreateSlotData(SessionNode session, SlotId slotId);
      ISlotSideData CreateSlotSideData(SessionNode session, SlotId slotId, Side side);
      ITestboxData CreateTestboxData(SessionNode session);
      ITransactionManagerData CreateTransactionManagerData(SessionNode session);
      ITransferData CreateTransferData(SessionNode session);
      ITuningControlData CreateTuningControlData(SessionNode session, SlotId slotId, Sides sides, Evvonex.Gui.Common.TuningType tuningType, string controlName);
      /// <summary>
      /// The combo variant takes no control name, unlike CreateTuningControlData.
      /// </summary>
      ITuningControlData CreateTuningControlComboData(SessionNode session, SlotId slotId, Sides sides, Evvonex.Gui.Common.TuningType tuningType);
      ITuningData CreateTuningData(SessionNode session, SlotId slotId, Evvonex.Gui.Common.TuningType tuningType);
      /// <summary>
      /// A tuning grid is created for a single Side, whereas tuning controls take Sides.
      /// </summary>
      ITuningGridData CreateTuningGridData(SessionNode session, SlotId slotId, Side side, Evvonex.Gui.Common.TuningType tuningType, string name);
   }
}
