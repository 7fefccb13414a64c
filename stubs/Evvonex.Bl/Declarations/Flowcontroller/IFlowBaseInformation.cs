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
}
