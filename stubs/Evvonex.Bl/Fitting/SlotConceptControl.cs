// Stand-in for the business layer's slot concept control (Evvonex.Bl.Fitting.Slotconceptcontrol): controls and
// views made for a target (sides and slots): features, tuning controls with their selection, the response, MPO
// and level views, slot content assignment, external device pairing and flow controls, over the fitting held.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Xml.Linq;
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
   /// <summary>
   /// Builds controls and views over a session's FittingModel. CreateControl first narrows the
   /// target's sides, in place, to those in the fitting, and returns null if none remain. It then
   /// picks a control by name, falling back to features whose Catalog "controls" attribute lists
   /// that name. CanCreateControl just builds one. The flows are InstrumentFlow state machines
   /// whose actions depend on the current state. The feedback flow measures each side's audible
   /// slot and, on accept, marks thresholds as measured. Pairing reaches the sides in order and
   /// takes the accessory from EVVONEX_ACCESSORY, the app settings or the first Catalog entry.
   /// </summary>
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
      // a feature set per side (the learning limits) is never binaural; uncoupled sides each their own
      public bool HasBinauralFeature(string id) => _target.Sides.HasBoth && _model.SideCoupling && _features.Contains(id) && !FittingModel.IsSetPerSide(id);
      public IFeature GetBinauralFeature(string id) => HasBinauralFeature(id) ? new Feature(_model, _target.Sides, _target.Slots, id) : null;
      public bool HasMonauralFeature(string id, Side side) => _target.Sides.Contains(side) && _features.Contains(id);
      public IFeature GetMonauralFeature(string id, Side side) => HasMonauralFeature(id, side) ? new Feature(_model, side, _target.Slots, id) : null;
      public bool HasSideCoupling() => _target.Sides.HasBoth;
      public bool CanSetSideCoupling() => _target.Sides.HasBoth;
      public bool GetSideCoupling() => _model.SideCoupling;
      public bool SetSideCoupling(bool coupled) { _model.SetSideCoupling(coupled); return true; }
      public void Dispose() { }
      public event EventHandler FeatureListChanged { add { } remove { } }
      /// <summary>Any change of the fitting, so a feature set by another control or a flow is seen too.</summary>
      public event EventHandler FeaturesChanged { add { _model.Changed += value; } remove { _model.Changed -= value; } }
      /// <summary>The fitting's side coupling, set through any control.</summary>
      public event EventHandler SideCouplingChanged { add { _model.SideCouplingChanged += value; } remove { _model.SideCouplingChanged -= value; } }
   }

   internal class Feature : IFeature
   {
      readonly FittingModel _model;
      readonly Sides _sides;
      readonly List<string> _slots;
      readonly string _id;
      readonly string[] _states;

      public Feature(FittingModel model, Sides sides, List<string> slots, string id)
      {
         _model = model; _sides = sides; _slots = slots; _id = id;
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
         // the result page shows the decisions of the result: each side's result, its one choice, selected
         _flow.Decisions = () => _flow.State != "ID_FBM_ST_RESULT" ? new Dictionary<string, StringCollection>()
                                                                  : results.ToDictionary(r => r.Key.ToString(), r => Catalog.List(new[] { r.Value }));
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
               _flow.Selected[side.ToString()] = results[side] = risk.Value ? "ID_FBM_INFO_FEEDBACK_RISK" : "ID_FBM_INFO_NO_FEEDBACK_RISK";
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

   /// <summary>
   /// Pairs the target's instruments with the accessory at hand: the flow shows the accessories the data file offers,
   /// asks each instrument in turn (reached through Fusion) to detect the accessory, and pairs the one detected with
   /// the volume control source chosen. The accessory is a device: the one at hand is named by the setting
   /// EVVONEX_ACCESSORY (environment) or Instruments.Accessory (app settings), else the first offered.
   /// </summary>
   internal class PairingFlowControl : IFlowControl
   {
      const string Initialize = "ID_EDPC_ST_INITIALIZE", First = "ID_EDPC_ST_DETECT_FIRST_TIME", Second = "ID_EDPC_ST_DETECT_SECOND_TIME",
                   Detected = "ID_EDPC_ST_DETECTION_OK", Error = "ID_EDPC_ST_ERROR", VolumeControlSource = "VolumeControlSource";
      readonly InstrumentFlow _flow = new InstrumentFlow(Initialize);

      public PairingFlowControl(FittingModel model, Sides sides)
      {
         var order = model.Sides.Keys.Where(side => sides.Contains(side)).ToList();
         string found = null;
         _flow.Status = () => model.Sides[sides.GetEither()].PairedDevice ?? "";
         _flow.InformationIds = side => side != Side.None ? new string[0]
            : _flow.State == First || _flow.State == Second ? Catalog.Named("ExternalDevice").Select(e => Catalog.Attr(e, "hint"))
            : _flow.State == Detected ? new[] { Catalog.Attr(Device(found), "hint"), found }
            : _flow.State == Error ? new[] { "ID_EDPC_INFO_NO_CONNECTION" } : new string[0];
         _flow.InformationKind = id => id == "ID_EDPC_INFO_NO_CONNECTION" ? InformationType.Error : InformationType.Success;
         _flow.Decisions = () => _flow.State != Detected ? new Dictionary<string, StringCollection>()
            : new Dictionary<string, StringCollection> { { VolumeControlSource, Catalog.Ids(VolumeControlSource) } };
         var actions = new Dictionary<string, string[]>
         {
            { Initialize, new[] { "next", "abort" } }, { First, new[] { "next", "abort" } }, { Second, new[] { "next", "abort" } },
            { Detected, new[] { "accept", "abort" } }, { Error, new[] { "retry", "abort" } },
         };
         _flow.Available = id => actions.TryGetValue(_flow.State, out string[] ids) && ids.Contains(id);
         _flow.Action("next", () =>
         {
            if (_flow.State == Initialize) { _flow.State = First; return true; }
            Side side = order[_flow.State == First ? 0 : order.Count - 1];
            if (!HiSystem.IsConnected(side) || !HiSystem.IsOpen(side) || !HiSystem.TryWrite(() => HiSystem.Reach(side))) { _flow.State = Error; return false; }
            if (_flow.State == First && order.Count > 1) { _flow.State = Second; return true; }
            found = AccessoryAtHand();
            _flow.Selected[VolumeControlSource] = model.Sides[order[0]].VolumeControlSource ?? Catalog.Ids(VolumeControlSource)[0];
            _flow.State = found == null ? Error : Detected;
            return found != null;
         });
         _flow.Action("retry", () => { _flow.State = Initialize; _flow.RaiseRetried(); return true; });
         _flow.Action("accept", () =>
         {
            foreach (Side side in order) { model.Sides[side].PairedDevice = found; model.Sides[side].VolumeControlSource = _flow.Selected[VolumeControlSource]; }
            _flow.State = "Finished";
            return true;
         });
         _flow.Action("abort", () => { _flow.RaiseCanceled(); return true; });
      }

      static XElement Device(string type) => Catalog.Named("ExternalDevice").FirstOrDefault(e => Catalog.Attr(e, "type") == type);

      static string AccessoryAtHand()
      {
         string chosen = System.Environment.GetEnvironmentVariable("EVVONEX_ACCESSORY");
         if (string.IsNullOrEmpty(chosen))
         {
            try { chosen = System.Configuration.ConfigurationManager.AppSettings["Instruments.Accessory"]; } catch (System.Configuration.ConfigurationErrorsException) { }
         }
         if (string.IsNullOrEmpty(chosen)) chosen = Catalog.Attr(Catalog.Named("ExternalDevice").FirstOrDefault(), "type");
         return Device(chosen) == null ? null : chosen;
      }

      public bool IsObjectValid() => !_flow.IsDisposed;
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
      public bool CanPair() => HasPairing();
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
