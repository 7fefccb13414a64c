// Stand-in for the fitting half of the business layer (data logging and learning, fine-tuning
// proposals, slot concept model and control: slots, effects, features, tuning views and controls):
// declarations only. The working stand-in reaches the instruments through Fusion.
using System;
using System.Collections.Specialized;
using Evvonex.Basetype;
using Evvonex.Common;
using Evvonex.Flowcontroller;
using Evvonex.Gui.BLFacade;
using Evvonex.Gui.BLFacade.V01.Data;
using Evvonex.Service.Componentmanager;
using Evvonex.Bl.Sessionmanager;

namespace Evvonex.Bl.Fitting.Datalogging
{
   public enum ERisk { ENone, ELow, EMedium, EHigh }
   public enum ESides { ENone, ELeft, ERight, EBoth, NONE = ENone }
   public enum EWearingPeriod { SinceLastSession, SinceFirstFitting }
   public interface IDataLoggingComponent : IComponent
   {
      IDataLogging CreateDataLogging(IPublicSession session); IDataLoggingControl CreateDataLoggingControl(IPublicSession session);
      Evvonex.Bl.Fitting.Datalearning.IDataLearning CreateDataLearning(IPublicSession session); Evvonex.Bl.Fitting.Finetuning.IFineTuning CreateFineTuning(IPublicSession session);
      bool ApplyDataLearning(Evvonex.Bl.Fitting.Datalearning.IDataLearning learning); bool RejectDataLearning(Evvonex.Bl.Fitting.Datalearning.IDataLearning learning);
      bool IsDataLearningApplied(Evvonex.Bl.Fitting.Datalearning.IDataLearning learning); bool IsDataLearningRejected(Evvonex.Bl.Fitting.Datalearning.IDataLearning learning);
   }
   public interface IDataLoggingControl : IDisposable
   {
      bool CanShowDataLogging(); bool CanEnableDataLogging(); bool IsDataLoggingEnabled(); bool EnableDataLogging(bool enable); string GetDataLoggingInfo();
      bool CanShowDataLearning(); bool CanShowDataLearningSide(Side side); bool CanEnableDataLearning(); bool IsDataLearningEnabled(); bool EnableDataLearning(bool enable); string GetDataLearningInfo();
   }
   public interface IDataLogging : IDisposable
   {
      bool IsObjectValid(); ESides GetAvailableSides(EWearingPeriod period); LoggingAvailability GetLoggingAvailability(EWearingPeriod period, ESides sides);
      ILoggingData GetLoggingData(EWearingPeriod period, ESides sides);
      bool GetDisplayVCAdjustButtonVisible(); bool GetDisplayFeedbackRiskButtonVisible(); bool GetDisplayFineTuningProposalButtonVisible();
      bool GetDisplayInputDependentVCButtonVisible(); bool GetDisplayLoopGainFeedbackButtonVisible(); bool GetDisplayUsageDurationButtonVisible();
   }
   public interface IHistogramRange : IDisposable { double GetLowerRange(); double GetUpperRange(); double GetValue(); }
   public interface IHistogram : IDisposable { int GetRangeCount(); IHistogramRange GetRange(int index); }
   public interface IEnvironmentData : IDisposable { double GetUsagePercent(); double GetVCOffset(); }
   public interface IProgramData : IDisposable
   {
      StringCollection GetEnvironmentIdList(); IEnvironmentData GetEnvironmentData(string environmentId); ERisk GetFeedbackRisk(); double GetFeedbackLikelihood();
      bool SupportsTimeInWindNoise(); double GetTimeInWindNoise(); double GetVCChangesPerDay();
      bool HasFeedbackHistogram(); IHistogram GetFeedbackHistogram(); bool HasLoopGainFeedbackHistogram(); IHistogram GetLoopGainFeedbackHistogram();
      bool HasInputDependentVCHistogram(); IHistogram GetInputDependentVCHistogram();
   }
   public interface IProgramStatistic : IDisposable { string GetProgramTemplateId(); int GetProgramUsagePercent(); bool HasProgramData(); IProgramData GetProgramData(); }
   public interface ILoggingData : IDisposable
   {
      DateTime GetStartDate(); DateTime GetEndDate(); double GetTotalWearingTime(); double GetAvgWearingTimePerDay(); double GetRebootsPerDay();
      double GetProgramChangesPerDay(); double GetVCChangesPerDay(); string GetReasonForNoVCAdjust(); StringCollection GetSlotIdList();
      bool HasProgramStatistic(string slotId); IProgramStatistic GetProgramStatistic(string slotId);
      bool HasUsageDurationHistogram(); IHistogram GetUsageDurationHistogram();
      bool GetDisplayProgramChangeStatsVisible(); bool GetDisplayProgramChangeStatsEnabled(); bool GetDisplayVCAdjustStatsVisible();
      bool GetDisplayVCAdjustStatsEnabled(); bool GetDisplayVCAdjustsGraphsVisible();
   }
}

namespace Evvonex.Bl.Fitting.Datalearning
{
   public interface IDataLearning : IDisposable
   {
      bool IsObjectValid(); bool IsPending(); ISides GetAvailableSides(LearningType type); StringCollection GetSlotIdList(Side side);
      string GetReasonForNoLearnedData(LearningType type, Side side); ILearnedDataControl GetLearnedDataControl(LearningType type);
   }
   public interface ILearnedDataControl : IDisposable
   {
      ISides GetSelectableSides(); ISides GetSelectedSides(); bool SelectSide(Side side); bool SelectBothSides();
      bool IsSlotSelected(string slotId, Side side); bool SelectSlot(string slotId, Side side, bool select);
   }
}

namespace Evvonex.Bl.Fitting.Finetuning
{
   public enum FineTuningProposalType { Gain, Mpo, Feature }
   public interface IFineTuning : IDisposable
   {
      bool IsObjectValid(); ISides GetAvailableSides(); StringCollection GetAvailableSlotIds();
      bool HasFineTuningProposals1(Side side); string GetReasonForNoFineTuningProposals1(Side side);
      bool HasFineTuningProposals2(Side side, string slotId); string GetReasonForNoFineTuningProposals2(Side side, string slotId);
      int GetFineTuningProposalCount(Side side, string slotId); IFineTuningProposal GetFineTuningProposal(Side side, string slotId, int index);
      IFineTuningProposalOverviewControl GetFineTuningProposalOverviewControl(Side side, string slotId);
   }
   public interface IFineTuningProposal : IDisposable
   {
      FineTuningProposalType GetProposalType(); string GetMessage(); Side GetSide(); string GetSlotId(); IFineTuningProposalControl GetFineTuningProposalControl();
   }
   public interface IFineTuningProposalControl : IDisposable { bool IsApplicable(); bool IsSelected(); bool Select(bool select); }
   public interface IFineTuningProposalOverviewControl : IDisposable
   {
      bool IsApplicable(); bool Apply(); StringCollection GetEffectChangeMessages();
      Evvonex.Bl.Fitting.Slotconceptcontrol.Tuningcontrol.IIntegerMatrix GetGainChangeMatrix(); Evvonex.Bl.Fitting.Slotconceptcontrol.Tuningcontrol.IIntegerMatrix GetMpoChangeMatrix();
      event EventHandler ChangeMessagesChanged; event EventHandler GainChangeMatrixChanged; event EventHandler MpoChangeMatrixChanged;
   }
}

namespace Evvonex.Bl.Fitting.Slotconceptcontrol
{
   public interface IControl : IDisposable { }
   public interface IControlTarget : IDisposable { }
   public interface IControlFactory : IDisposable
   {
      IControlTarget CreateMonauralTarget(Side side, string slotName); IControlTarget CreateBinauralTarget(string slotName);
      IControlTarget CreateMonauralTarget(Side side, StringCollection slotNames); IControlTarget CreateBinauralTarget(StringCollection slotNames);
      bool CanCreateControl(string name, IControlTarget target); IControl CreateControl(string name, IControlTarget target);
   }
   public interface IViewFactory : IDisposable { object CreateView(string name, Side side, string slotName); }
   public interface ISlotConceptControlComponent : IComponent { IControlFactory GetControlFactory(IPublicSession session); IViewFactory GetViewFactory(IPublicSession session); }
}

namespace Evvonex.Bl.Fitting.Slotconceptcontrol.Externaldevicecontrol
{
   public interface IExternalDeviceControl : Evvonex.Bl.Fitting.Slotconceptcontrol.IControl
   {
      bool HasPairing(); bool IsPaired(); bool CanPair(); string GetExternalDeviceCode(); string GetExternalDeviceType();
      StringCollection GetPairableExternalDeviceTypes(Side side); bool RemovePairing();
   }
}

namespace Evvonex.Bl.Fitting.Slotconceptcontrol.Featurescontrol
{
   public interface IFeatureState : IDisposable { string GetId(); string GetInfo(); bool IsEnabled(); }
   public interface IFeature : IDisposable
   {
      bool IsObjectValid(); string GetInfo(); string GetSuffix(); bool IsEnabled(); int GetStateCount(); IFeatureState GetState(int index);
      int GetActiveStateIndex(); bool SetActiveState(int index); bool CanDoAction(); bool DoAction();
      event EventHandler ActiveStateChanged; event EventHandler EnabledChanged; event EventHandler StateEnabledChanged;
   }
   public interface IFeaturesControl : Evvonex.Bl.Fitting.Slotconceptcontrol.IControl
   {
      bool IsObjectValid(); StringCollection GetFeatureIdList(); bool HasBinauralFeature(string id); IFeature GetBinauralFeature(string id);
      bool HasMonauralFeature(string id, Side side); IFeature GetMonauralFeature(string id, Side side);
      bool HasSideCoupling(); bool CanSetSideCoupling(); bool GetSideCoupling(); bool SetSideCoupling(bool coupled);
      event EventHandler FeatureListChanged; event EventHandler FeaturesChanged; event EventHandler SideCouplingChanged;
   }
}

namespace Evvonex.Bl.Fitting.Slotconceptcontrol.Flowcontrol
{
   public interface IFlowControl : Evvonex.Bl.Fitting.Slotconceptcontrol.IControl, IFlowService
   {
      bool IsObjectValid(); event EventHandler HasFlowControllerChanged;
   }
}

namespace Evvonex.Bl.Fitting.Slotconceptcontrol.Slotcontentassignment
{
   public class LifestyleInfo
   {
      public LifestyleInfo(string id, Evvonex.Localization.Token description, string note) { Id = id; Description = description; Note = note; }
      public string Id { get; } public Evvonex.Localization.Token Description { get; } public string Note { get; }
   }
   public interface IAssignedSlotContent : IDisposable { string GetUserDescription(); bool SetUserDescription(string description); int GetUserDescriptionMaxLength(); }
   public interface ISlotContentAssignment : IDisposable
   {
      bool IsEmpty(); IAssignedSlotContent GetAssignedSlotContent(); bool CanSetContent(string templateId); bool MustAskForConfirmationToSetContent(string templateId);
      bool SetContent(string templateId); void SetAmplificationTargetChoice(string choiceId);
   }
   public interface ISlotContentAssignmentManager : IDisposable
   {
      int GetSlotContentAssignmentCount(); ISlotContentAssignment GetSlotContentAssignment(int index); StringCollection GetAssignableSlotContentTemplateIdList(int index);
      bool CanCopy(); bool CanSwap(); bool CanDelete(); bool CanEmptyAssignment(int index); bool MustAskForConfirmationToEmptyAssignment(int index); bool EmptyAssignment(int index);
      System.Collections.Generic.IList<int> GetPossibleCopyTargetList(int index); bool MustAskForConfirmationToCopy(int source, int target); bool Copy(int source, int target);
      System.Collections.Generic.IList<int> GetPossibleSwapTargetList(int index); bool Swap(int source, int target);
      bool MustShowAmplificationTargetChoices(int index, string templateId); StringCollection GetAmplificationTargetChoices(int index, string templateId);
      event EventHandler SlotContentAssignmentListChanged;
   }
   public interface ISlotContentAssignmentControl : Evvonex.Bl.Fitting.Slotconceptcontrol.IControl
   {
      ISlotContentAssignmentManager CreateSlotContentAssignmentManager(); bool ApplySlotContentAssignment(ISlotContentAssignmentManager manager);
      event EventHandler SlotContentAssignmentManagersBecameObsolete;
   }
}

namespace Evvonex.Bl.Fitting.Slotconceptcontrol.Tuningcontrol
{
   public enum EModifiabilityState { E_NOT_VISIBLE, E_NOT_MODIIABILITY, E_MODIIABILITY_VISIBLE, E_QUIETE_ZONE }
   public enum TuningGridCellState { NotWritable, Readable, Writable }
   public interface IMatrixFrame : IDisposable { int GetFrequencyRangeCount(); int GetLevelRangeCount(); }
   public interface IBooleanMatrix : IDisposable { IMatrixFrame GetFrame(); bool GetValue(int level, int frequency); void SetValue(int level, int frequency, bool value); void SetAllValue(bool value); }
   public interface IIntegerMatrix : IDisposable { IMatrixFrame GetFrame(); int GetValue(int level, int frequency); }
   public interface IDoubleMatrix : IDisposable { IMatrixFrame GetFrame(); double GetValue(int level, int frequency); }
   public interface IModifiabilityMatrix : IDisposable { IMatrixFrame GetFrame(); EModifiabilityState GetValue(int level, int frequency); }
   public interface ILevelView : IDisposable { bool IsObjectValid(); int GetRelativeLevel(); int GetMarkedRelativeLevel(); event EventHandler LevelChanged; }
   public interface IResponseView : IDisposable
   {
      bool IsObjectValid(); IIntegerMatrix GetGainSettingMatrix(); IDoubleMatrix GetCompressionRatioMatrix(); IModifiabilityMatrix GetModifiabilityMatrix(); event EventHandler GainSettingsChanged;
   }
   public interface IMaximumPowerOutputView : IDisposable
   {
      bool IsObjectValid(); IIntegerMatrix GetMaximumPowerOutputMatrix(); IModifiabilityMatrix GetModifiabilityMatrix(); event EventHandler MaximumPowerOutputChanged;
   }
   public interface ISelectionControl : IDisposable
   {
      bool IsObjectValid(); IBooleanMatrix CreateSelection(); bool IsSelectionValid(IBooleanMatrix selection); bool SetSelection(IBooleanMatrix selection); event EventHandler SelectionChanged;
   }
   public interface ITuningControl : IDisposable
   {
      bool IsObjectValid(); bool CanIncrease(); bool CanDecrease(); bool Increase(); bool Decrease(); ISelectionControl GetSelectionControl();
   }
   public interface ITuningControlManager : Evvonex.Bl.Fitting.Slotconceptcontrol.IControl
   {
      ITuningControl GetResponseControl(string name); ITuningControl GetMaximumPowerOutputControl(string name);
   }
}

namespace Evvonex.Bl.Fitting.Slotconceptmodel
{
   public interface IEffect : IDisposable { bool CanSetActiveState(string state); bool SetActiveState(string state); }
   public interface IEffectMap : IDisposable { bool HasEffect(string name); IEffect GetEffect(string name); }
   public interface ISlotMetaInformation : IDisposable { new string GetType(); }
   public interface ISlotContentTemplate : IDisposable { string GetSlotContentTemplateId(); }
   public interface ISlotContent : IDisposable
   {
      IEffectMap GetEffectMap(); ISlotContentTemplate GetSlotContentTemplate(); StringCollection GetLanguages(); string GetLanguageProperty(string language, Evvonex.Bl.Base.ELanguagePropertyType type);
   }
   public interface ISlot : IDisposable
   {
      ISlotContent GetContent(); IEffectMap GetEffectMap(); ISlotMetaInformation GetMetaInformation(); bool CanMinimizeFeedback(); bool MinimizeFeedback();
   }
   public interface ISlotManager : IDisposable
   {
      bool IsObjectValid(); StringCollection GetSlotIdList(); ISlot GetSlot(string slotId); string GetAudibleSlotId();
      StringCollection GetRelatedListeningSituationIdList(string slotId); event EventHandler ActiveSlotChanged;
   }
   public interface IHearingInstrument : IDisposable { bool IsObjectValid(); IEffectMap GetEffectMap(); ISlotManager GetSlotManager(); }
   public interface ISlotConceptModel : IDisposable
   {
      IHearingInstrument GetHearingInstrument(Side side); StringCollection GetSlotIdList(); string GetAudibleSlotId(); bool MakeSlotAudible(string slotId);
      event EventHandler AudibleSlotChanged;
   }
   public interface ISlotConceptModelComponent : IComponent { ISlotConceptModel GetModel(IPublicSession session); }
}
