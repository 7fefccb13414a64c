// Stand-in for the flows of the business layer's instrument half (Evvonex.Flowcontroller): a flow with one state
// at a time, actions that move it on (the facade navigates by "next", "accept", "retry" and "abort"), a status
// information and, per side, the instrument found there.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Evvonex.Common;
using Evvonex.Flowcontroller;
using Evvonex.Gui.BLFacade.V01.Data;

namespace Evvonex.Bl.Instruments
{
   internal class InstrumentFlow : IFlowController
   {
      readonly Dictionary<string, Func<bool>> _actions = new Dictionary<string, Func<bool>>();
      string _state;

      public InstrumentFlow(string state) { _state = state; InformationIds = side => new[] { InformationId(side) }; }

      /// <summary>The side's instrument (null when none): its family and its instrument id.</summary>
      public Func<Side, string[]> Instrument = side => null;
      public Func<string> Status = () => "";
      /// <summary>The information of the flow (Side.None) or of a side, and the kind of each information id.</summary>
      public Func<Side, string> InformationId = side => "Status";
      public Func<string, InformationType> InformationKind = id => InformationType.UnknownItem;
      /// <summary>All information ids of the flow or of a side, by default the one InformationId.</summary>
      public Func<Side, IEnumerable<string>> InformationIds;
      /// <summary>The decisions of the present state with their choices, and the choice selected in each.</summary>
      public Func<IDictionary<string, StringCollection>> Decisions = () => new Dictionary<string, StringCollection>();
      public readonly Dictionary<string, string> Selected = new Dictionary<string, string>();

      /// <summary>Whether an action of the flow can run in its present state.</summary>
      public Func<string, bool> Available = id => true;

      public void Action(string id, Func<bool> run) => _actions[id] = run;

      public string State
      {
         get => _state;
         set { _state = value; StateChanged?.Invoke(this, EventArgs.Empty); if (value == "Finished") Finished?.Invoke(this, EventArgs.Empty); }
      }

      public void RaiseRetried() => Retried?.Invoke(this, EventArgs.Empty);
      public void RaiseCanceled() => Canceled?.Invoke(this, EventArgs.Empty);
      public void RaiseControlChanged() => ControlChanged?.Invoke(this, EventArgs.Empty);

      public bool IsDisposed { get; private set; }
      public string GetState() => _state;
      /// <summary>A finished flow can still be aborted, which is what lets its dialog close.</summary>
      public bool CanExecute(string actionId) => _actions.ContainsKey(actionId) && (Available(actionId) || actionId == "abort" && _state == "Finished");
      public bool Execute(string actionId) => CanExecute(actionId) && _actions[actionId]();
      public StringCollection GetActionIdList() => Catalog.List(_actions.Keys);
      public bool HasAction(string actionId) => CanExecute(actionId);
      public bool HasStateInformation() => true;
      public IFlowInformation GetStateInformation() => new Information(this, Side.None);
      public bool HasStateSideInformation(Side side) => side == Side.Left || side == Side.Right;
      public IFlowSideInformation GetStateSideInformation(Side side) => new Information(this, side);
      public void Dispose() => IsDisposed = true;

      public event EventHandler StateChanged;
      public event EventHandler ControlChanged;
      public event EventHandler Canceled;
      public event EventHandler Finished;
      public event EventHandler Retried;
      EventHandler DecisionChanged;

      class Information : IFlowSideInformation
      {
         readonly InstrumentFlow _flow;
         readonly Side _side;
         public Information(InstrumentFlow flow, Side side) { _flow = flow; _side = side; }

         public bool IsHIAvailable() => _flow.Instrument(_side) != null;
         public string GetHIFamilyId() => _flow.Instrument(_side)?[0];
         public string GetHINameId() => _flow.Instrument(_side)?[1];
         public bool CanExecute(string actionId) => _flow.CanExecute(actionId);
         public bool Execute(string actionId) => _flow.Execute(actionId);
         public StringCollection GetActionIdList() => _flow.GetActionIdList();
         public bool HasAction(string actionId) => _flow.HasAction(actionId);
         public StringCollection GetDecisionIdList() => Catalog.List(_flow.Decisions().Keys);
         public StringCollection GetChoiceIdList(string decisionId) => _flow.Decisions().TryGetValue(decisionId, out var c) ? c : new StringCollection();
         public bool CanSelectChoiceId(string decisionId, string choiceId) => GetChoiceIdList(decisionId).Contains(choiceId);
         public bool SelectChoiceId(string decisionId, string choiceId)
         {
            if (!CanSelectChoiceId(decisionId, choiceId)) return false;
            _flow.Selected[decisionId] = choiceId;
            _flow.DecisionChanged?.Invoke(this, EventArgs.Empty);
            return true;
         }
         public bool DeselectChoiceId(string decisionId, string choiceId) => false;
         public bool IsChoiceIdSelected(string decisionId, string choiceId) => _flow.Selected.TryGetValue(decisionId, out string c) && c == choiceId;
         public bool IsMultiSelectionAllowed(string decisionId) => false;
         public StringCollection GetInformationIdList() => Catalog.List(_flow.InformationIds(_side).Where(id => id != null));
         public InformationType GetInformationType(string informationId) => _flow.InformationKind(informationId);
         public string GetInformationValue(string informationId) => _side == Side.None ? _flow.Status() : GetHINameId() ?? "";
         public int GetProgressPercent() => _flow.State == "Finished" ? 100 : 0;
         public bool HasProgress() => false;
         public bool IsReadOnly() => true;
         public void Dispose() { }
         public event EventHandler Changed { add { _flow.StateChanged += value; } remove { _flow.StateChanged -= value; } }
         public event EventHandler DecisionChanged { add { _flow.DecisionChanged += value; } remove { _flow.DecisionChanged -= value; } }
         public event EventHandler InformationIdListChanged { add { } remove { } }
         public event EventHandler ProgressChanged { add { } remove { } }
         public event EventHandler HiChanged { add { _flow.StateChanged += value; } remove { _flow.StateChanged -= value; } }
      }
   }
}
