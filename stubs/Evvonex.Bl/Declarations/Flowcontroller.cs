// Stand-in for the business layer's flow controller library (Evvonex.Flowcontroller): wizard-like
// flows with states, decisions, choices and information items.
using System;
using System.Collections.Specialized;
using Evvonex.Common;

namespace Evvonex.Flowcontroller
{
   public interface IFlowBaseInformation : IDisposable
   {
      bool CanExecute(string actionId); bool Execute(string actionId); StringCollection GetActionIdList(); bool HasAction(string actionId);
      StringCollection GetDecisionIdList(); StringCollection GetChoiceIdList(string decisionId);
      bool CanSelectChoiceId(string decisionId, string choiceId); bool SelectChoiceId(string decisionId, string choiceId);
      bool DeselectChoiceId(string decisionId, string choiceId); bool IsChoiceIdSelected(string decisionId, string choiceId);
      bool IsMultiSelectionAllowed(string decisionId); StringCollection GetInformationIdList();
      Evvonex.Gui.BLFacade.V01.Data.InformationType GetInformationType(string informationId); string GetInformationValue(string informationId);
      int GetProgressPercent(); bool HasProgress(); bool IsReadOnly();
   }
   public interface IFlowInformation : IFlowBaseInformation
   {
      event EventHandler Changed; event EventHandler DecisionChanged; event EventHandler InformationIdListChanged; event EventHandler ProgressChanged;
   }
   public interface IFlowSideInformation : IFlowInformation
   {
      bool IsHIAvailable(); string GetHIFamilyId(); string GetHINameId(); event EventHandler HiChanged;
   }
   public interface IFlowController : IDisposable
   {
      bool IsDisposed { get; }
      string GetState(); bool CanExecute(string actionId); bool Execute(string actionId); StringCollection GetActionIdList(); bool HasAction(string actionId);
      bool HasStateInformation(); IFlowInformation GetStateInformation();
      bool HasStateSideInformation(Side side); IFlowSideInformation GetStateSideInformation(Side side);
      event EventHandler StateChanged; event EventHandler ControlChanged; event EventHandler Canceled; event EventHandler Finished; event EventHandler Retried;
   }
   public interface IFlowService : IDisposable
   {
      bool HasFlowController(); IFlowController GetFlowController(); string GetStatusInformation();
   }
}
