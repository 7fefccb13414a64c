// Stand-in for the business layer's slot concept model (Evvonex.Bl.Fitting.Slotconceptmodel): the instruments of
// a session with their slots, slot contents and effects; the instrument's mute effect and the audible slot
// reach the chip through Fusion.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Evvonex.Bl.Base;
using Evvonex.Bl.Fitting.Slotconceptmodel;
using Evvonex.Bl.Instruments;
using Evvonex.Bl.Sessionmanager;
using Evvonex.Common;

namespace Evvonex.Bl.Fitting
{
   internal class SlotConceptModelComponent : ISlotConceptModelComponent
   {
      public ISlotConceptModel GetModel(IPublicSession session) => new SlotConceptModel(InstrumentSession.Of(session));
      public void Dispose() { }
   }

   internal class SlotConceptModel : ISlotConceptModel
   {
      readonly InstrumentSession _session;
      string _audible;
      FittingModel Model => _session.Fitting;

      public SlotConceptModel(InstrumentSession session)
      {
         _session = session;
         _audible = Model.AudibleSlot;
         Model.Changed += Model_Changed;
      }

      void Model_Changed(object sender, EventArgs e)
      {
         if (_audible == Model.AudibleSlot) return;
         _audible = Model.AudibleSlot;
         AudibleSlotChanged?.Invoke(this, EventArgs.Empty);
      }

      public IHearingInstrument GetHearingInstrument(Side side) => Model.Sides.ContainsKey(side) ? new HearingInstrument(_session, side) : null;
      public StringCollection GetSlotIdList() => Catalog.List(Model.SlotIds);
      public string GetAudibleSlotId() => Model.AudibleSlot;
      public bool MakeSlotAudible(string slotId) => Model.MakeAudible(slotId);
      public void Dispose() => Model.Changed -= Model_Changed;
      public event EventHandler AudibleSlotChanged;
   }

   internal class HearingInstrument : IHearingInstrument, ISlotManager
   {
      readonly InstrumentSession _session;
      readonly Side _side;
      bool _disposed;

      public HearingInstrument(InstrumentSession session, Side side) { _session = session; _side = side; }

      public bool IsObjectValid() => !_disposed;
      public IEffectMap GetEffectMap() => new EffectMap(new Dictionary<string, Effect> { { "Mute", new MuteEffect(_session, _side) } });
      public ISlotManager GetSlotManager() => this;
      public StringCollection GetSlotIdList() => Catalog.List(_session.Fitting.SlotIds);
      public ISlot GetSlot(string slotId) => new Slot(_session.Fitting, _side, slotId);
      public string GetAudibleSlotId() => _session.Fitting.AudibleSlot;
      public StringCollection GetRelatedListeningSituationIdList(string slotId) => Catalog.List(new[] { _session.Fitting.Contents[slotId] });
      public void Dispose() => _disposed = true;
      public event EventHandler ActiveSlotChanged { add { _session.Fitting.Changed += value; } remove { _session.Fitting.Changed -= value; } }
   }

   internal class Slot : ISlot, ISlotMetaInformation, ISlotContent, ISlotContentTemplate
   {
      readonly FittingModel _model;
      readonly Side _side;
      readonly string _slot;

      public Slot(FittingModel model, Side side, string slot) { _model = model; _side = side; _slot = slot; }

      public ISlotContent GetContent() => this;
      public IEffectMap GetEffectMap()
      {
         var effects = _model.Sides[_side].Features[_slot].Keys.ToDictionary(id => id, id => (Effect)new FeatureEffect(_model, _side, _slot, id));
         effects["Reset"] = new ResetEffect(_model, _side, _slot);
         return new EffectMap(effects);
      }
      public ISlotMetaInformation GetMetaInformation() => this;
      public new string GetType() => "Standard";

      /// <summary>Feedback is minimized by bringing the slot's gain down to what the feedback canceller allows, or to
      /// the measured limit when the slot's threshold source is the measurement.</summary>
      public bool CanMinimizeFeedback() => _model.Sides[_side].Features[_slot].ContainsKey("AdaptiveFeedbackCanceler");
      public bool MinimizeFeedback()
      {
         int[,] g = _model.Sides[_side].Gains[_slot];
         int[] measured = _model.Sides[_side].Features[_slot].TryGetValue("ThresholdSource", out int source) && source == FittingModel.Measured ? _model.Sides[_side].FeedbackLimit : null;
         for (int l = 0; l < g.GetLength(0); l++) for (int f = 0; f < g.GetLength(1); f++) g[l, f] = Math.Min(g[l, f], measured?[f] ?? FittingModel.MaxGain - 10);
         _model.RaiseChanged();
         return true;
      }

      /// <summary>An empty slot has content without a template.</summary>
      public ISlotContentTemplate GetSlotContentTemplate() => _model.IsAssigned(_slot) ? this : null;
      public string GetSlotContentTemplateId() => _model.Contents[_slot];
      public StringCollection GetLanguages() => Catalog.List(new[] { "en" });
      public string GetLanguageProperty(string language, ELanguagePropertyType type) =>
         type == ELanguagePropertyType.Default || !_model.Descriptions.TryGetValue(_slot, out string d) ? _model.Contents[_slot] : d;
      public void Dispose() { }
   }

   internal class EffectMap : IEffectMap
   {
      readonly Dictionary<string, Effect> _effects;
      public EffectMap(Dictionary<string, Effect> effects) { _effects = effects; }
      public bool HasEffect(string name) => _effects.ContainsKey(name);
      public IEffect GetEffect(string name) => _effects.TryGetValue(name, out Effect e) ? e : null;
      public void Dispose() { }
   }

   internal abstract class Effect : IEffect
   {
      public abstract bool CanSetActiveState(string state);
      public abstract bool SetActiveState(string state);
      public void Dispose() { }
   }

   /// <summary>The instrument's mute: Muting mutes the chip, Off unmutes it; a write to an instrument lost starts the writing-to-HI-failed flow.</summary>
   internal class MuteEffect : Effect
   {
      readonly InstrumentSession _session;
      readonly Side _side;
      public MuteEffect(InstrumentSession session, Side side) { _session = session; _side = side; }
      public override bool CanSetActiveState(string state) => _session.Detected && (state == "Muting" || state == "Off");
      public override bool SetActiveState(string state)
      {
         return CanSetActiveState(state) && HiSystem.TryWrite(() => HiSystem.Mute(_side, state == "Muting"));
      }
   }

   /// <summary>A feature of a slot side, set by its state id.</summary>
   internal class FeatureEffect : Effect
   {
      readonly FittingModel _model;
      readonly Side _side;
      readonly string _slot, _feature;
      public FeatureEffect(FittingModel model, Side side, string slot, string feature) { _model = model; _side = side; _slot = slot; _feature = feature; }
      string[] States => Catalog.Attr(Catalog.Find("Feature", _feature), "states").Split(',');
      public override bool CanSetActiveState(string state) => States.Contains(state);
      public override bool SetActiveState(string state)
      {
         if (!CanSetActiveState(state)) return false;
         _model.Sides[_side].Features[_slot][_feature] = Array.IndexOf(States, state);
         _model.RaiseChanged();
         return true;
      }
   }
}
