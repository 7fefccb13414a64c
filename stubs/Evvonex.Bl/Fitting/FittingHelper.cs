// Stand-in for the business layer's fitting helpers (Evvonex.Bl.Fittinghelper, .Clientinteractive,
// .Hisystemtransfer, .Remfit): the client-interactive tree of problems and solutions from the data file that
// step the gains, the transfer of one side's settings to the other, and the REM fit with its calculation model.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Xml.Linq;
using Evvonex.Bl.Fitting.Graphviewprovider;
using Evvonex.Bl.Fitting.Slotconceptcontrol.Tuningcontrol;
using Evvonex.Bl.Fittinghelper;
using Evvonex.Bl.Fittinghelper.Clientinteractive;
using Evvonex.Bl.Fittinghelper.Hisystemtransfer;
using Evvonex.Bl.Fittinghelper.Remfit;
using Evvonex.Bl.Instruments;
using Evvonex.Bl.Sessionmanager;
using Evvonex.Common;
using Evvonex.Flowcontroller;
using Evvonex.Gui.BLFacade;
using Evvonex.Gui.BLFacade.V01.Data;

namespace Evvonex.Bl.Fitting
{
   internal class FittingHelperComponent : IFittingHelperComponent
   {
      public IClientInteractive GetClientInteractive(IPublicSession session) => new ClientInteractive(InstrumentSession.Of(session).Fitting);
      public IHITransferMachine GetHITransferMachine(IPublicSession session) => new HITransferMachine(InstrumentSession.Of(session).Fitting);
      public IRemFit GetRemFit(IPublicSession session) => new RemFit(InstrumentSession.Of(session), session as PublicSession);
      public void Dispose() { }
   }

   internal class ClientInteractive : IClientInteractive, ICITreeComposite
   {
      readonly FittingModel _model;
      readonly XElement _element;
      public ClientInteractive(FittingModel model, XElement element = null) { _model = model; _element = element; }

      IEnumerable<XElement> Children => _element == null ? Catalog.Named("Problem") : _element.Elements("Solution");
      public void EnterClientInteractive() { }
      public void ExitClientInteractive() { }
      public ICITreeComposite GetTreeRoot() => this;
      public string GetTitleId() => _element == null ? "ClientInteractive" : Catalog.Attr(_element, "id");
      public bool IsEnabled(StringCollection slotIds) => _model.Sides.Count > 0;
      public bool IsVisible(StringCollection slotIds) => true;
      public int GetChildrenCount() => Children.Count();
      public ICITreeElementBase GetChild(int index)
      {
         XElement child = Children.ElementAt(index);
         return child.Name == "Problem" ? new ClientInteractive(_model, child) : (ICITreeElementBase)new Solution(_model, child);
      }
      public void Dispose() { }
      public event EventHandler ElementChanged { add { _model.Changed += value; } remove { _model.Changed -= value; } }
   }

   /// <summary>A solution steps the gain of its levels and frequencies on the chosen sides and slots.</summary>
   internal class Solution : ICITreeLeaf
   {
      readonly FittingModel _model;
      readonly XElement _element;
      readonly int[] _levels, _frequencies;
      readonly int _step;

      public Solution(FittingModel model, XElement element)
      {
         _model = model; _element = element;
         _levels = Catalog.Attr(element, "levels").Split(',').Select(int.Parse).ToArray();
         _frequencies = Catalog.Attr(element, "frequencies").Split(',').Select(int.Parse).ToArray();
         _step = int.Parse(Catalog.Attr(element, "step"));
      }

      IEnumerable<int[,]> Gains(bool left, bool right, StringCollection slotIds) =>
         from side in _model.Sides.Keys where side == Side.Left ? left : right from string slot in slotIds select _model.Sides[side].Gains[slot];

      public string GetTitleId() => Catalog.Attr(_element, "id");
      public bool IsEnabled(StringCollection slotIds) => true;
      public bool IsVisible(StringCollection slotIds) => true;
      public bool CanApply(bool left, bool right, StringCollection slotIds) =>
         Gains(left, right, slotIds).Any() && Gains(left, right, slotIds).All(g => _levels.All(l => _frequencies.All(f => g[l, f] + _step >= 0 && g[l, f] + _step <= FittingModel.MaxGain)));
      public bool Apply(bool left, bool right, StringCollection slotIds)
      {
         if (!CanApply(left, right, slotIds)) return false;
         foreach (var g in Gains(left, right, slotIds)) foreach (int l in _levels) foreach (int f in _frequencies) g[l, f] += _step;
         _model.RaiseChanged();
         return true;
      }
      public StringCollection GetApplicableSlotIds(Side side) => _model.Sides.ContainsKey(side) ? Catalog.List(_model.SlotIds.Where(_model.IsAssigned)) : new StringCollection();
      public IBooleanMatrix GetGainSelection(Side side, string slotId)
      {
         var m = new Matrix(FittingModel.Levels, FittingModel.Frequencies, false);
         foreach (int l in _levels) foreach (int f in _frequencies) m.SetValue(l, f, true);
         return m;
      }
      public IBooleanMatrix GetMpoSelection(Side side, string slotId) => new Matrix(1, FittingModel.Frequencies, false);
      public void Dispose() { }
      public event EventHandler ElementChanged { add { _model.Changed += value; } remove { _model.Changed -= value; } }
   }

   /// <summary>Copies the gains, the features or both of the source side to the other side.</summary>
   internal class HITransferMachine : IHITransferMachine
   {
      readonly FittingModel _model;
      public HITransferMachine(FittingModel model) { _model = model; }

      public IHITransferConfiguration GetConfiguration(Side side) => new Configuration(side);
      public IHITransferResult TransferFrom(IHITransferConfiguration configuration)
      {
         var c = (Configuration)configuration;
         Side target = Sides.Other(c.GetSourceSide());
         if (!_model.Sides.ContainsKey(c.GetSourceSide()) || !_model.Sides.ContainsKey(target) || c.GetSelectedItem() == null)
            return new HITransferResult(Sides.None, Sides.None);
         var from = _model.Sides[c.GetSourceSide()];
         var to = _model.Sides[target];
         foreach (string slot in _model.SlotIds)
         {
            if (c.GetSelectedItem() != "FeaturesOnly") to.Gains[slot] = (int[,])from.Gains[slot].Clone();
            if (c.GetSelectedItem() != "GainOnly") to.Features[slot] = new Dictionary<string, int>(from.Features[slot]);
         }
         _model.RaiseChanged();
         return HITransferResult.Of(new Dictionary<Side, string> { { target, c.GetSelectedItem() } });
      }
      public void Dispose() { }

      class Configuration : IHITransferConfiguration
      {
         readonly Side _source;
         string _selected;
         public Configuration(Side source) { _source = source; _selected = GetSelectableItemList()[0]; }
         public Side GetSourceSide() => _source;
         public StringCollection GetSelectableItemList() => Catalog.Ids("TransferChoice");
         public string GetSelectedItem() => _selected;
         public bool SetSelectedItem(string itemId, bool notify) { if (!GetSelectableItemList().Contains(itemId)) return false; _selected = itemId; return true; }
         public void Dispose() { }
      }
   }

   /// <summary>What a transfer took over, per side, in the report form the facade reads (InfoTree / WhatToTransfer).</summary>
   internal class HITransferResult : IHITransferResult
   {
      readonly Sides _gain, _features;
      public HITransferResult(Sides gain, Sides features) { _gain = gain; _features = features; }

      /// <summary>The sides that take over the gain, the features or both, by the transfer choice of each side.</summary>
      public static HITransferResult Of(IDictionary<Side, string> choices)
      {
         Sides gain = Sides.None, features = Sides.None;
         foreach (var pair in choices)
         {
            if (pair.Value != "FeaturesOnly") gain |= pair.Key;
            if (pair.Value != "GainOnly") features |= pair.Key;
         }
         return new HITransferResult(gain, features);
      }

      static string Attributes(Sides sides) => string.Format("left=\"{0}\" right=\"{1}\"", sides.HasLeft ? 1 : 0, sides.HasRight ? 1 : 0);
      public bool IsSuccessful() => true;
      public bool AnyItemTransferred(Side side) => (_gain | _features).Contains(side);
      public string GetDetails() => GetSummary();
      public string GetSummary() => "<InfoTree><WhatToTransfer><Gain " + Attributes(_gain) + " /><Features " + Attributes(_features) + " /></WhatToTransfer></InfoTree>";
      public void Dispose() { }
   }

   /// <summary>
   /// The REM fit: the probe tube is calibrated, the real-ear unaided gain (REUG) and then the real-ear aided gain (REAG)
   /// of the active slot are measured on each side with the REM equipment, and applying sets the slot's gains to those
   /// the instrument played (the slot's current tuning) moved by the difference between the target insertion gain (half
   /// the office audiogram's air-conduction threshold, 3 dB less a level row up) and the measured one, like any tuning
   /// change. An instrument that does not answer ends the measurement in StMain.ErrorRemFit, a side without an office
   /// audiogram ends the flow in StError.
   /// </summary>
   internal class RemFit : IRemFit
   {
      const string Calibrate = "StTubeCalibration.Calibrate", Reug = "StReug.Measure", Reag = "StReag.Measure", Apply = "StApply",
                   MeasureError = "StMain.ErrorRemFit", Error = "StError";
      static readonly Dictionary<Side, DateTime> _fitted = new Dictionary<Side, DateTime>();
      static string _option;
      readonly InstrumentSession _session;
      readonly Office.OfficeDatabase _database;
      readonly PublicSession _owner;
      readonly InstrumentFlow _flow = new InstrumentFlow(Calibrate);

      public RemFit(InstrumentSession session, PublicSession owner)
      {
         _session = session;
         _owner = owner;
         _database = owner?.Database;
         _flow.Status = () => _flow.State;
         _flow.StateChanged += (sender, e) => StatusChanged?.Invoke(this, e);
         _flow.InformationIds = side => side != Side.None
            ? new[] { !Model.Sides.ContainsKey(side) ? null : Model.Sides[side].Reag != null ? "ID_REMF_I_REAGFINISHED" : Model.Sides[side].Reug != null ? "ID_REMF_I_REUGFINISHED" : null }
            : new[] { _flow.State.StartsWith("StReug") ? "ID_REMF_I_REUG_SIGNAL" : _flow.State.StartsWith("StReag") ? "ID_REMF_I_REAG_SIGNAL"
                      : _flow.State == MeasureError ? "ID_REMF_I_NO_CONNECTION" : _flow.State == Error ? "ID_REMF_I_NO_AUDIOGRAM" : null };
         _flow.InformationKind = id => id == "ID_REMF_I_NO_CONNECTION" || id == "ID_REMF_I_NO_AUDIOGRAM" ? InformationType.Error : InformationType.Success;
         var actions = new Dictionary<string, string[]>
         {
            { Calibrate, new[] { "next", "abort" } }, { Reug, new[] { "next", "abort" } }, { Reag, new[] { "next", "abort" } },
            { Apply, new[] { "accept", "retry", "abort" } }, { MeasureError, new[] { "retry", "abort" } }, { Error, new[] { "retry", "abort" } },
         };
         _flow.Available = id => actions.TryGetValue(_flow.State, out string[] ids) && ids.Contains(id);
         _flow.Action("next", () =>
         {
            switch (_flow.State)
            {
               case Calibrate:
                  var thresholds = Model.Sides.Keys.ToDictionary(side => side, Thresholds);
                  if (thresholds.Values.Any(t => t == null)) { _flow.State = Error; return false; }
                  _flow.State = "StTubeCalibration.Calibrating";
                  foreach (var pair in thresholds)
                  {
                     var target = Model.Sides[pair.Key].RemTarget = new double[FittingModel.Levels, FittingModel.Frequencies];
                     for (int l = 0; l < FittingModel.Levels; l++)
                        for (int f = 0; f < FittingModel.Frequencies; f++) target[l, f] = Math.Max(0, Math.Min(FittingModel.MaxGain, Math.Round(pair.Value[f] / 2) - 3 * l));
                  }
                  _flow.State = Reug;
                  return true;
               case Reug:
                  _flow.State = "StReug.Measuring";
                  foreach (var side in Model.Sides.Values) { side.Reug = RemEquipment.MeasureUnaided(); side.Reag = null; }
                  _flow.State = Reag;
                  return true;
               default:
                  _flow.State = "StReag.Measuring";
                  foreach (var pair in Model.Sides)
                  {
                     pair.Value.Reag = RemEquipment.MeasureAided(pair.Key, pair.Value.Gains[Model.AudibleSlot], pair.Value.Reug);
                     if (pair.Value.Reag == null) { _flow.State = MeasureError; return false; }
                  }
                  _flow.State = Apply;
                  return true;
            }
         });
         _flow.Action("retry", () => { _flow.State = _flow.State == Error ? Calibrate : Reug; _flow.RaiseRetried(); return true; });
         _flow.Action("accept", () =>
         {
            foreach (var pair in Model.Sides)
            {
               var side = pair.Value;
               int[,] gains = side.Gains[Model.AudibleSlot];
               for (int l = 0; l < FittingModel.Levels; l++)
                  for (int f = 0; f < FittingModel.Frequencies; f++)
                     gains[l, f] = (int)Math.Max(0, Math.Min(FittingModel.MaxGain, gains[l, f] + side.RemTarget[l, f] - (side.Reag[l, f] - side.Reug[f])));
               _fitted[pair.Key] = DateTime.Now;
            }
            Model.RaiseChanged();
            _flow.State = "Finished";
            StatusChanged?.Invoke(this, EventArgs.Empty);
            return true;
         });
         _flow.Action("abort", () => { _flow.RaiseCanceled(); return true; });
      }

      FittingModel Model => _session.Fitting;

      /// <summary>The air-conduction threshold of the client's current audiogram (the in-situ one when chosen, else the office one) at
      /// each channel frequency (its nearest point), null without one.</summary>
      double[] Thresholds(Side side)
      {
         var source = _database?.Current?.CurrentAudiogramSource == AudiogramSource.InSitu ? AudiogramSource.InSitu : AudiogramSource.Office;
         var points = _database?.Current?.Audiograms.FirstOrDefault(a => a.Source == source && a.Side == side && a.Type == AudiogramMeasurement.AirConduction)?.Points;
         if (points == null || points.Count == 0) return null;
         return GraphView.ChannelFrequencies.Select(f => points.OrderBy(p => Math.Abs(Math.Log(p.Frequency / f))).First().Level).ToArray();
      }

      public StringCollection GetCalculationModelOptions() => Catalog.Ids("CalculationModel");
      public string GetCalculationModelOption() => _option ?? GetCalculationModelOptions()[0];
      public bool CanSetCalculationModelOption(string option) => GetCalculationModelOptions().Contains(option);
      public ECalculationModelConflict SetCalculationModelOption(string option, CalculationModelConflictResolution resolution)
      {
         if (!CanSetCalculationModelOption(option)) return ECalculationModelConflict.Unresolved;
         _option = option;
         CalculationModelOptionChanged?.Invoke(this, EventArgs.Empty);
         return ECalculationModelConflict.Resolved;
      }
      public bool HasStartRemFit() => true;
      public bool CanStartRemFit() => _session.Detected;
      public bool StartRemFit() { if (!CanStartRemFit()) return false; _flow.State = Calibrate; return true; }
      public DateTime GetModifiedDate(Side side) => _fitted.TryGetValue(side, out DateTime d) ? d : DateTime.MinValue;
      public IGraphView GetGraphView(string graphType, Side side) => new GraphView(_session, graphType, side, null);
      public bool HasFlowController() => true;
      public IFlowController GetFlowController() => _flow;
      public string GetStatusInformation() => _flow.State;
      public void Dispose() { }
      public event EventHandler CalculationModelOptionChanged;
      /// <summary>Whether a run can start follows the session's instruments: it is told when other instruments join the session.</summary>
      public event EventHandler CanStartRemFitChanged { add { if (_owner != null) _owner.InstrumentsJoined += value; } remove { if (_owner != null) _owner.InstrumentsJoined -= value; } }
      public event EventHandler StatusChanged;
   }
}
