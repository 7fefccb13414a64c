// Stand-in for the instrument half of the business layer (connection controller, detection,
// selection, acoustic options, graph views, HI transfer, client interactive, REM fit, module
// navigator): declarations only. The working stand-in reaches the instruments through Fusion.
using System;
using System.Collections.Specialized;
using Evvonex.Basetype;
using Evvonex.Common;
using Evvonex.Flowcontroller;
using Evvonex.Gui.BLFacade;
using Evvonex.Gui.BLFacade.V01.Data;
using Evvonex.Service.Componentmanager;
using Evvonex.Bl.Sessionmanager;

namespace Evvonex.Bl.Connectioncontroller
{
   public interface IConnectionControllerComponent : IComponent { IConnectionController CreateConnectionController(IPublicSession session); }
   public interface IConnectionController : IDisposable
   {
      bool IsObjectValid(); StringCollection GetAvailableProgrammingChannels(); string GetActiveProgrammingChannel();
      string GetSelectedProgrammingChannel(); bool SetSelectedProgrammingChannel(string channel);
      bool IsHIAvailable(Side side); IProductInfo GetProductInfo(Side side); bool IsHIAvailable(ESide side); IProductInfo GetProductInfo(ESide side); bool HasPassword(Side side);
      ConnectionState GetHIConnectionState(Side side); BatteryState GetHIBatteryState(Side side); CommunicationState GetCommunicationState();
      void SuspendCommunication(); void ResumeCommunication(); bool HasWritingToHIFailedFlow(); IWritingToHIFailedFlow GetWritingToHIFailedFlow();
      event EventHandler HiConnectionStateChanged; event EventHandler HiBatteryStateChanged; event EventHandler HiCommunicationChanged;
      event EventHandler ProgrammingChannelConfigurationChanged; event EventHandler WritingToHIFailed;
   }
   public interface IWritingToHIFailedFlow : IFlowService { bool Start(); string GetStatus(); event EventHandler StatusChanged; }
}

namespace Evvonex.Bl.Hidetection
{
   public interface IHIDetectionComponent : IComponent { IHIDetection CreateHIDetection(IPublicSession session); }
   public interface IHIDetection : IFlowService
   {
      bool IsObjectValid(); bool Start(); string GetStatus(); event EventHandler StatusChanged;
      LockState GetLockState(Side side); int GetMaxPasswordLength(); bool SetPasswordToCheck(Side side, string password); string GetSerialNumber(Side side);
      Evvonex.Bl.Acousticoptionseditor.IAcousticOptionsEditor GetAcousticOptionsEditor(Side side);
      Evvonex.Bl.Fitting.Graphviewprovider.IGraphView GetGraphView(string graphType, Side side);
      Evvonex.Bl.Fittinghelper.Hisystemtransfer.IHITransferResult GetHITransferResult();
   }
}

namespace Evvonex.Bl.Hiselection
{
   public interface IHISelectionComponent : IComponent
   {
      IHISelection CreateHISelection(IPublicSession session); bool ApplyHISelection(IHISelection selection); bool CancelHISelection(IHISelection selection);
      Evvonex.Bl.Fittinghelper.Hisystemtransfer.IHITransferResult GetHITransferResult(); bool MustShowHITransferResult(IHISelection selection, Side side);
   }
   public interface IHISelection : IDisposable
   {
      bool IsObjectValid(); string GetFamilyId(); StringCollection GetFamilyIdList(); StringCollection GetStyleIdList(); StringCollection GetFeatureIdList();
      StringCollection GetHearingInstrumentIdList(StringCollection familyIds, StringCollection styleIds, StringCollection featureIds);
      bool IsSet(Side side); string Get(Side side); bool Set(Side side, string hiId); void Clear(Side side); bool IsValid(); bool IsBinauralCompatible(string hiId1, string hiId2);
      bool MustShowHITransferChoice(Side side); string GetHITransferChoiceText(Side side); StringCollection GetAvailableHITransferChoices(Side side);
      string GetSelectedHITransferChoice(Side side); void SelectHITransferChoice(Side side, string choiceId);
      bool MustShowHITransferSelectableItems(Side side); StringCollection GetAvailableHITransferSelectableItems(Side side);
      string GetSelectedHITransferSelectableItem(Side side); void SelectHITransferSelectableItem(Side side, string itemId);
      Evvonex.Bl.Acousticoptionseditor.IAcousticOptionsEditor GetAcousticOptionsEditor(Side side);
      Evvonex.Bl.Fitting.Graphviewprovider.IGraphView GetGraphView(string graphType, Side side);
   }
}

namespace Evvonex.Bl.Acousticoptionseditor
{
   public interface IAcousticOptionsEditorComponent : IComponent { IAcousticOptionsEditor GetAcousticOptionsEditor(IPublicSession session, Side side); }
   public interface IAcousticOptionsEditor : IDisposable
   {
      bool IsObjectValid(); bool IsEditable(); IAcousticOptionComposition GetCurrent(); IAcousticOptionComposition GetRecommendation();
      AcousticsConsequence GetConsequence(); bool ApplyResolution(AcousticsResolution resolution);
   }
   public interface IAcousticOptionComposition : IDisposable
   {
      int GetOptionCount(); IAcousticOption GetOption(int index); string GetOptionType(int index); string GetOptionState(int index);
   }
   public interface IAcousticOption : IDisposable
   {
      new string GetType(); int GetStateCount(); string GetState(int index); int GetActiveStateIndex(); bool SetActiveState(int index);
      int GetRecommendedStateIndex(); string GetStateInfo(); int GetStateRating(int index);
   }
}

namespace Evvonex.Bl.Fitting.Graphviewprovider
{
   public interface IGraphView : IDisposable { }
   public interface IGraphViewProviderComponent : IComponent { IGraphViewProvider GetGraphViewProvider(IPublicSession session); }
   public interface IGraphViewProvider : IDisposable
   {
      IGraphView CreateGraphView(string graphType, Side side); IGraphView CreateSlotGraphView(string graphType, Side side, string slotName);
   }
}

namespace Evvonex.Bl.Fittinghelper
{
   public interface IFittingHelperComponent : IComponent
   {
      Clientinteractive.IClientInteractive GetClientInteractive(IPublicSession session); Hisystemtransfer.IHITransferMachine GetHITransferMachine(IPublicSession session);
      Remfit.IRemFit GetRemFit(IPublicSession session);
   }
}

namespace Evvonex.Bl.Fittinghelper.Clientinteractive
{
   public interface IClientInteractive : IDisposable { void EnterClientInteractive(); void ExitClientInteractive(); ICITreeComposite GetTreeRoot(); }
   public interface ICITreeElementBase : IDisposable { string GetTitleId(); bool IsEnabled(StringCollection slotIds); bool IsVisible(StringCollection slotIds); }
   public interface ICITreeComposite : ICITreeElementBase { int GetChildrenCount(); ICITreeElementBase GetChild(int index); event EventHandler ElementChanged; }
   public interface ICITreeLeaf : ICITreeElementBase
   {
      bool CanApply(bool left, bool right, StringCollection slotIds); bool Apply(bool left, bool right, StringCollection slotIds); StringCollection GetApplicableSlotIds(Side side);
      Evvonex.Bl.Fitting.Slotconceptcontrol.Tuningcontrol.IBooleanMatrix GetGainSelection(Side side, string slotId);
      Evvonex.Bl.Fitting.Slotconceptcontrol.Tuningcontrol.IBooleanMatrix GetMpoSelection(Side side, string slotId);
      event EventHandler ElementChanged;
   }
}

namespace Evvonex.Bl.Fittinghelper.Hisystemtransfer
{
   public interface IHITransferMachine : IDisposable { IHITransferConfiguration GetConfiguration(Side side); IHITransferResult TransferFrom(IHITransferConfiguration configuration); }
   public interface IHITransferConfiguration : IDisposable
   {
      Side GetSourceSide(); StringCollection GetSelectableItemList(); string GetSelectedItem(); bool SetSelectedItem(string itemId, bool notify);
   }
   public interface IHITransferResult : IDisposable
   {
      bool IsSuccessful(); bool AnyItemTransferred(Side side); string GetDetails(); string GetSummary();
   }
}

namespace Evvonex.Bl.Fittinghelper.Remfit
{
   public enum ECalculationModelConflict { Resolved, Unresolved }
   public interface IRemFit : IFlowService
   {
      StringCollection GetCalculationModelOptions(); string GetCalculationModelOption(); bool CanSetCalculationModelOption(string option);
      ECalculationModelConflict SetCalculationModelOption(string option, CalculationModelConflictResolution resolution);
      bool HasStartRemFit(); bool CanStartRemFit(); bool StartRemFit(); DateTime GetModifiedDate(Side side);
      Evvonex.Bl.Fitting.Graphviewprovider.IGraphView GetGraphView(string graphType, Side side);
      event EventHandler CalculationModelOptionChanged; event EventHandler CanStartRemFitChanged; event EventHandler StatusChanged;
   }
}

namespace Evvonex.Bl.Fittingmodulenavigator
{
   public interface IFittingModuleNavigator : IDisposable { }
   public interface IFittingModuleNavigatorComponent : IComponent { IFittingModuleNavigator GetFittingModuleNavigator(); }
}
