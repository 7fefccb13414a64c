// Stand-in for the business layer's slot concept control (Evvonex.Bl.Fitting.Slotconceptcontrol): controls and
// views made for a target (sides and slots): features, tuning controls with their selection, the response, MPO
// and level views, slot content assignment, external device pairing and flow controls, over the fitting held.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Evvonex.Bl.Fitting.Slotconceptcontrol;
using Evvonex.Bl.Fitting.Slotconceptcontrol.Externaldevicecontrol;
using Evvonex.Bl.Fitting.Slotconceptcontrol.Featurescontrol;
using Evvonex.Bl.Fitting.Slotconceptcontrol.Flowcontrol;
using Evvonex.Bl.Fitting.Slotconceptcontrol.Slotcontentassignment;
using Evvonex.Bl.Fitting.Slotconceptcontrol.Tuningcontrol;
using Evvonex.Bl.Instruments;
using Evvonex.Bl.Sessionmanager;
using Evvonex.Common;
using Evvonex.Flowcontroller;
using Evvonex.Gui.BLFacade.V01.Data;

namespace Evvonex.Bl.Fitting
{
   internal class SlotConceptControlComponent : ISlotConceptControlComponent
   {
      public IControlFactory GetControlFactory(IPublicSession session) => new ControlFactory(InstrumentSession.Of(session).Fitting);
      public IViewFactory GetViewFactory(IPublicSession session) => new ControlFactory(InstrumentSession.Of(session).Fitting);
      public void Dispose() { }
   }

   internal class Target : IControlTarget
   {
      public Sides Sides;
      public List<string> Slots;
      public void Dispose() { }
   }

   internal class ControlFactory : IControlFactory, IViewFactory
   {
      readonly FittingModel _model;
      public ControlFactory(FittingModel model) { _model = model; }

      static List<string> Names(StringCollection names) => names.Cast<string>().ToList();
      public IControlTarget CreateMonauralTarget(Side side, string slotName) => new Target { Sides = side, Slots = new List<string> { slotName } };
      public IControlTarget CreateBinauralTarget(string slotName) => new Target { Sides = Sides.Both, Slots = new List<string> { slotName } };
      public IControlTarget CreateMonauralTarget(Side side, StringCollection slotNames) => new Target { Sides = side, Slots = Names(slotNames) };
      public IControlTarget CreateBinauralTarget(StringCollection slotNames) => new Target { Sides = Sides.Both, Slots = Names(slotNames) };

      public bool CanCreateControl(string name, IControlTarget target) => CreateControl(name, target) != null;

      public IControl CreateControl(string name, IControlTarget target)
      {
         var t = (Target)target;
         t.Sides &= _model.Sides.Keys.Aggregate(Sides.None, (s, side) => s | side);
         if (t.Sides.IsEmpty) return null;
         if (name == "SlotContentAssignmentControl") return new SlotContentAssignmentControl(_model);
         if (name == "ExternalDeviceControl") return new ExternalDeviceControl(_model, t.Sides);
         if (name == "Tuning1Control" || name == "Tuning2Control" || name == "Tuning3Control" || name == "EasyFitAmplificationControl") return new TuningControlManager(_model, t);
         if (name == "ExternalDevicePairingControl") return new PairingFlowControl(_model, t.Sides);
         if (name == "DemonstrationModeControl" || name == "FeedbackMeasurementControl" || name == "EasyReduceFeedbackControl") return new FlowControl(_model, t, name);
         var features = Catalog.Named("Feature").Where(e => Catalog.Split(Catalog.Attr(e, "controls")).Contains(name)).Select(e => Catalog.Attr(e, "id")).ToList();
         if (t.Slots.Count == 0) t.Slots.Add(FittingModel.InstrumentWide);
         return features.Count == 0 || t.Slots.Any(s => !_model.Sides[t.Sides.GetEither()].Features.ContainsKey(s)) ? null : new FeaturesControl(_model, t, features);
      }

      public object CreateView(string name, Side side, string slotName)
      {
         if (!_model.Sides.ContainsKey(side) || !_model.SlotIds.Contains(slotName)) return null;
         if (name.EndsWith("MPOView")) return new GainView(_model, side, slotName, true);
         if (name.EndsWith("ResponseView")) return new GainView(_model, side, slotName, false);
         if (name == "SoftSounds" || name == "LoudSounds" || name == "OverallVolume") return new LevelView(_model, side, slotName, name);
         return null;
      }

      public void Dispose() { }
   }

   /// <summary>The features of the target's slots and sides; a coupled binaural feature sets both sides.</summary>
   internal class FeaturesControl : IFeaturesControl
   {
      readonly FittingModel _model;
      readonly Target _target;
      readonly List<string> _features;
      public FeaturesControl(FittingModel model, Target target, List<string> features) { _model = model; _target = target; _features = features; }

      public bool IsObjectValid() => true;
      public StringCollection GetFeatureIdList() => Catalog.List(_features);
      public bool HasBinauralFeature(string id) => _target.Sides.HasBoth && _features.Contains(id);
      public IFeature GetBinauralFeature(string id) => HasBinauralFeature(id) ? new Feature(_model, _target.Sides, _target.Slots, id, this) : null;
      public bool HasMonauralFeature(string id, Side side) => _target.Sides.Contains(side) && _features.Contains(id);
      public IFeature GetMonauralFeature(string id, Side side) => HasMonauralFeature(id, side) ? new Feature(_model, side, _target.Slots, id, this) : null;
      public bool HasSideCoupling() => _target.Sides.HasBoth;
      public bool CanSetSideCoupling() => _target.Sides.HasBoth;
      public bool GetSideCoupling() => _model.SideCoupling;
      public bool SetSideCoupling(bool coupled) { _model.SideCoupling = coupled; SideCouplingChanged?.Invoke(this, EventArgs.Empty); return true; }
      internal void RaiseFeaturesChanged() => FeaturesChanged?.Invoke(this, EventArgs.Empty);
      public void Dispose() { }
      public event EventHandler FeatureListChanged { add { } remove { } }
      public event EventHandler FeaturesChanged;
      public event EventHandler SideCouplingChanged;
   }

   internal class Feature : IFeature
   {
      readonly FittingModel _model;
      readonly Sides _sides;
      readonly List<string> _slots;
      readonly string _id;
      readonly FeaturesControl _control;
      readonly string[] _states;

      public Feature(FittingModel model, Sides sides, List<string> slots, string id, FeaturesControl control)
      {
         _model = model; _sides = sides; _slots = slots; _id = id; _control = control;
         _states = Catalog.Attr(Catalog.Find("Feature", id), "states").Split(',');
      }

      public bool IsObjectValid() => true;
      public string GetInfo() => _id;
      public string GetSuffix() => "";
      public bool IsEnabled() => true;
      public int GetStateCount() => _states.Length;
      public IFeatureState GetState(int index) => new State(_states[index]);
      public int GetActiveStateIndex() => _model.Sides[_sides.GetEither()].Features[_slots[0]][_id];
      public bool SetActiveState(int index)
      {
         if (index < 0 || index >= _states.Length) return false;
         foreach (Side side in _sides) foreach (string slot in _slots) _model.Sides[side].Features[slot][_id] = index;
         ActiveStateChanged?.Invoke(this, EventArgs.Empty);
         _control.RaiseFeaturesChanged();
         _model.RaiseChanged();
         return true;
      }
      public bool CanDoAction() => false;
      public bool DoAction() => false;
      public void Dispose() { }
      public event EventHandler ActiveStateChanged;
      public event EventHandler EnabledChanged { add { } remove { } }
      public event EventHandler StateEnabledChanged { add { } remove { } }

      class State : IFeatureState
      {
         readonly string _id;
         public State(string id) { _id = id; }
         public string GetId() => _id;
         public string GetInfo() => _id;
         public bool IsEnabled() => true;
         public void Dispose() { }
      }
   }

   /// <summary>A flow that runs on the target's slots: demonstration mode and easy feedback reduction finish at once;
   /// the feedback measurement shows its information, measures the active slot's program on each side and shows the
   /// result, which is taken over on accept (or the error when an instrument cannot be reached).</summary>
   internal class FlowControl : IFlowControl
   {
      readonly InstrumentFlow _flow = new InstrumentFlow("Ready");
      public FlowControl(FittingModel model, Target target, string name)
      {
         _flow.Status = () => name + " " + _flow.State;
         _flow.Action("abort", () => { _flow.RaiseCanceled(); return true; });
         if (name == "FeedbackMeasurementControl")
         {
            MeasureFeedback(model, target);
            return;
         }
         _flow.Action("next", () =>
         {
            if (name != "DemonstrationModeControl") foreach (Side side in target.Sides) foreach (string slot in target.Slots) new Slot(model, side, slot).MinimizeFeedback();
            _flow.State = "Finished";
            return true;
         });
      }

      void MeasureFeedback(FittingModel model, Target target)
      {
         var results = new Dictionary<Side, string>();
         _flow.State = "ID_FBM_ST_MEASUREINFO";
         _flow.InformationId = side => side == Side.None ? (_flow.State == "ID_FBM_ST_ERROR" ? "ID_FBM_INFO_NO_CONNECTION" : "ID_FBM_INFO_START")
                                                        : results.TryGetValue(side, out string result) ? result : null;
         _flow.InformationKind = id => id == "ID_FBM_INFO_NO_CONNECTION" ? InformationType.Error : id == "ID_FBM_INFO_FEEDBACK_RISK" ? InformationType.Warning : InformationType.Success;
         var actions = new Dictionary<string, string[]>
         {
            { "ID_FBM_ST_MEASUREINFO", new[] { "next", "abort" } }, { "ID_FBM_ST_MEASURE", new[] { "abort" } },
            { "ID_FBM_ST_RESULT", new[] { "accept", "retry", "abort" } }, { "ID_FBM_ST_ERROR", new[] { "retry", "abort" } },
         };
         _flow.Available = id => actions.TryGetValue(_flow.State, out string[] ids) && ids.Contains(id);
         Func<bool> measure = () =>
         {
            results.Clear();
            foreach (Side side in target.Sides) results[side] = "ID_FBM_INFO_MEASURING";
            _flow.State = "ID_FBM_ST_MEASURE";
            foreach (Side side in target.Sides)
            {
               bool? risk = model.MeasureFeedback(side, model.AudibleSlot);
               if (risk == null)
               {
                  results.Clear();
                  _flow.State = "ID_FBM_ST_ERROR";
                  return false;
               }
               results[side] = risk.Value ? "ID_FBM_INFO_FEEDBACK_RISK" : "ID_FBM_INFO_NO_FEEDBACK_RISK";
            }
            _flow.State = "ID_FBM_ST_RESULT";
            return true;
         };
         _flow.Action("next", measure);
         _flow.Action("retry", measure);
         _flow.Action("accept", () =>
         {
            foreach (Side side in target.Sides)
            {
               foreach (string slot in target.Slots) model.Sides[side].Features[slot]["ThresholdSource"] = FittingModel.Measured;
               new Slot(model, side, model.AudibleSlot).MinimizeFeedback();
            }
            _flow.State = "Finished";
            return true;
         });
      }

      public bool IsObjectValid() => !_flow.IsDisposed;
      public bool HasFlowController() => true;
      public IFlowController GetFlowController() => _flow;
      public string GetStatusInformation() => _flow.Status();
      public void Dispose() { }
      public event EventHandler HasFlowControllerChanged { add { } remove { } }
   }

   /// <summary>Pairs the target's instruments with an external device: one action per pairable device type.</summary>
   internal class PairingFlowControl : IFlowControl
   {
      readonly InstrumentFlow _flow = new InstrumentFlow("Ready");
      public PairingFlowControl(FittingModel model, Sides sides)
      {
         _flow.Status = () => model.Sides[sides.GetEither()].PairedDevice ?? "";
         foreach (string type in Catalog.Ids("ExternalDevice", "type"))
         {
            _flow.Action(type, () => { foreach (Side side in sides) model.Sides[side].PairedDevice = type; _flow.State = "Finished"; return true; });
         }
         _flow.Action("abort", () => { _flow.RaiseCanceled(); return true; });
      }
      public bool IsObjectValid() => true;
      public bool HasFlowController() => true;
      public IFlowController GetFlowController() => _flow;
      public string GetStatusInformation() => _flow.Status();
      public void Dispose() { }
      public event EventHandler HasFlowControllerChanged { add { } remove { } }
   }

   internal class ExternalDeviceControl : IExternalDeviceControl
   {
      readonly FittingModel _model;
      readonly Sides _sides;
      public ExternalDeviceControl(FittingModel model, Sides sides) { _model = model; _sides = sides; }
      string Paired => _model.Sides[_sides.GetEither()].PairedDevice;
      public bool HasPairing() => Catalog.Named("ExternalDevice").Any();
      public bool IsPaired() => _sides.All(side => _model.Sides[side].PairedDevice != null);
      public bool CanPair() => HasPairing() && !IsPaired();
      public string GetExternalDeviceCode() => IsPaired() ? HiSystem.SerialNumber(_sides.GetEither()) + "-" + Paired : "";
      public string GetExternalDeviceType() => Paired ?? "";
      public StringCollection GetPairableExternalDeviceTypes(Side side) => Catalog.Ids("ExternalDevice", "type");
      public bool RemovePairing()
      {
         bool was = IsPaired();
         foreach (Side side in _sides) _model.Sides[side].PairedDevice = null;
         return was;
      }
      public void Dispose() { }
   }
}
