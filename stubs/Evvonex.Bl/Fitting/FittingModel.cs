// Stand-in for the business layer's fitting (Evvonex.Bl.Fitting): what a session's fitting holds per side and
// slot: slot contents, feature states, the gain ([level, frequency], read from the chip at connect) and MPO,
// pairing, data logging and learning settings; saving writes the gains to the instruments through Fusion.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Evvonex.Bl.Instruments;
using Evvonex.Common;

namespace Evvonex.Bl.Fitting
{
   internal class FittingModel
   {
      public const int Levels = 4, Frequencies = 8, MaxGain = 60, MaxMpo = 130;

      internal class SideModel
      {
         public readonly Dictionary<string, int[,]> Gains = new Dictionary<string, int[,]>();
         public readonly Dictionary<string, int[,]> InitialGains = new Dictionary<string, int[,]>();
         public readonly Dictionary<string, int[,]> Mpo = new Dictionary<string, int[,]>();
         public readonly Dictionary<string, int[,]> InitialMpo = new Dictionary<string, int[,]>();
         public readonly Dictionary<string, Dictionary<string, int>> Features = new Dictionary<string, Dictionary<string, int>>();
         /// <summary>The accessory paired and the volume control source chosen with it.</summary>
         public string PairedDevice, VolumeControlSource;
         /// <summary>The REM fit's measured unaided gain per channel, aided gain and target insertion gain [level, channel].</summary>
         public double[] Reug;
         public double[,] Reag, RemTarget;
         /// <summary>The highest stable gain per band, as last measured (null before a measurement).</summary>
         public int[] FeedbackLimit;
         /// <summary>The instrument the side is fitted for.</summary>
         public string HiId;
      }

      readonly InstrumentSession _session;
      public readonly Dictionary<Side, SideModel> Sides = new Dictionary<Side, SideModel>();
      public readonly List<string> SlotIds;
      public readonly Dictionary<string, string> Contents = new Dictionary<string, string>();
      public readonly Dictionary<string, string> Descriptions = new Dictionary<string, string>();
      public string AudibleSlot;
      public bool SideCoupling = true;
      public event EventHandler SideCouplingChanged;
      /// <summary>Couples or uncouples the sides; every features control tells of it. Coupled, the right side takes the left's
      /// states of the features set for both sides, which the controls show (not of those each side keeps its own).</summary>
      public void SetSideCoupling(bool coupled)
      {
         SideCoupling = coupled;
         if (coupled && Sides.ContainsKey(Side.Left) && Sides.ContainsKey(Side.Right))
         {
            var both = Catalog.Ids("Feature").Cast<string>().Where(feature => !IsSetPerSide(feature)).ToList();
            foreach (var slot in Sides[Side.Left].Features)
               foreach (var feature in both)
                  Sides[Side.Right].Features[slot.Key][feature] = slot.Value[feature];
         }
         SideCouplingChanged?.Invoke(this, EventArgs.Empty);
      }
      /// <summary>A feature the catalog marks sides="each" (the learning limits) is set per side, never for both at once.</summary>
      internal static bool IsSetPerSide(string feature) => Catalog.Attr(Catalog.Find("Feature", feature), "sides") == "each";
      public bool LoggingEnabled, LearningEnabled, LearningApplied, LearningRejected;
      public DateTime LoggingSince = DateTime.Now;

      public event EventHandler Changed;
      public void RaiseChanged() => Changed?.Invoke(this, EventArgs.Empty);
      /// <summary>Undo or redo set the fitting back: what was made of it before (the slot content managers) is stale.</summary>
      public event EventHandler Restored;

      public FittingModel(InstrumentSession session)
      {
         _session = session;
         SlotIds = Catalog.Ids("Slot").Cast<string>().ToList();
         foreach (var slot in Catalog.Named("Slot")) Contents[Catalog.Attr(slot, "id")] = Catalog.Attr(slot, "content");
         AudibleSlot = SlotIds.FirstOrDefault();
         foreach (Side side in session.Sides)
         {
            var model = Sides[side] = new SideModel { HiId = session.HiId(side) };
            for (int i = 0; i < SlotIds.Count; i++)
            {
               string slot = SlotIds[i];
               int[,] gains = new int[Levels, Frequencies];
               int[,] chip = session.Detected ? HiSystem.Gains(side, i + 1) : null;
               for (int l = 0; l < Levels; l++)
                  for (int f = 0; f < Frequencies; f++) gains[l, f] = chip != null && f < chip.GetLength(0) && l < chip.GetLength(1) ? chip[f, l] : 0;
               model.Gains[slot] = gains;
               model.InitialGains[slot] = (int[,])gains.Clone();
               model.Mpo[slot] = new int[1, Frequencies];
               model.InitialMpo[slot] = new int[1, Frequencies];
               model.Features[slot] = InitialFeatures();
            }
            model.Features[InstrumentWide] = InitialFeatures();
         }
      }

      /// <summary>A side takes over the gains, the features or both (the transfer choice) of the fitting before.</summary>
      public void TakeOver(FittingModel before, Side side, string choice)
      {
         if (before == null || !before.Sides.ContainsKey(side) || !Sides.ContainsKey(side)) return;
         foreach (string slot in SlotIds.Where(before.SlotIds.Contains))
         {
            if (choice != "FeaturesOnly") Sides[side].Gains[slot] = (int[,])before.Sides[side].Gains[slot].Clone();
            if (choice != "GainOnly") Sides[side].Features[slot] = new Dictionary<string, int>(before.Sides[side].Features[slot]);
         }
      }

      /// <summary>What undo and redo set back in the fitting: the slots' contents, the audible slot (the chip plays it again)
      /// and each side's gains and MPO (with those a slot's program began from) and features (the instrument's controls among them).</summary>
      internal class Snapshot
      {
         readonly FittingModel _model;
         readonly Dictionary<string, string> _contents, _descriptions;
         readonly string _audible;
         readonly Dictionary<Side, SideModel> _sides = new Dictionary<Side, SideModel>();

         public Snapshot(FittingModel model)
         {
            _model = model;
            _contents = new Dictionary<string, string>(model.Contents);
            _descriptions = new Dictionary<string, string>(model.Descriptions);
            _audible = model.AudibleSlot;
            foreach (var pair in model.Sides) _sides[pair.Key] = Copy(pair.Value, new SideModel());
         }

         /// <summary>Copies a side; with the side as it was (was), only what differs from it: the rest keeps what "to" holds.</summary>
         static SideModel Copy(SideModel from, SideModel to, SideModel was = null)
         {
            Copy(from.Gains, to.Gains, was?.Gains);
            Copy(from.InitialGains, to.InitialGains, was?.InitialGains);
            Copy(from.Mpo, to.Mpo, was?.Mpo);
            Copy(from.InitialMpo, to.InitialMpo, was?.InitialMpo);
            foreach (var pair in from.Features)
            {
               var features = new Dictionary<string, int>(pair.Value);
               if (was != null && was.Features.TryGetValue(pair.Key, out var before) && to.Features.TryGetValue(pair.Key, out var now))
                  foreach (var feature in pair.Value) if (before.TryGetValue(feature.Key, out int b) && b == feature.Value && now.TryGetValue(feature.Key, out int n)) features[feature.Key] = n;
               to.Features[pair.Key] = features;
            }
            return to;
         }

         static void Copy(Dictionary<string, int[,]> from, Dictionary<string, int[,]> to, Dictionary<string, int[,]> was)
         {
            foreach (var pair in from)
            {
               var grid = (int[,])pair.Value.Clone();
               if (was != null && was.TryGetValue(pair.Key, out var before) && to.TryGetValue(pair.Key, out var now))
                  for (int i = 0; i < grid.GetLength(0); i++) for (int j = 0; j < grid.GetLength(1); j++) if (grid[i, j] == before[i, j]) grid[i, j] = now[i, j];
               to[pair.Key] = grid;
            }
         }

         /// <summary>Whether the other snapshot holds the same fitting (a step between them changed nothing), as an office
         /// session would keep each.</summary>
         public bool SameAs(Snapshot other) => other != null && Text == other.Text;
         static readonly XmlSerializer Saved = new XmlSerializer(typeof(Office.SessionRecord.SavedFitting));
         string Text { get { var writer = new StringWriter(); Saved.Serialize(writer, ToSaved()); return writer.ToString(); } }

         /// <summary>Sets the fitting back to this snapshot; with the other snapshot of a step (undo and redo), only in what
         /// differs between the two, so what was changed before or after the step elsewhere stays.</summary>
         public void Restore(Snapshot other = null)
         {
            foreach (var pair in _contents) if (Differs(other?._contents, pair.Key, pair.Value)) _model.Contents[pair.Key] = pair.Value;
            foreach (string slot in other?._descriptions.Keys.Except(_descriptions.Keys) ?? _model.Descriptions.Keys.ToList()) _model.Descriptions.Remove(slot);
            foreach (var pair in _descriptions) if (Differs(other?._descriptions, pair.Key, pair.Value)) _model.Descriptions[pair.Key] = pair.Value;
            foreach (var pair in _sides) Copy(pair.Value, _model.Sides[pair.Key], other != null && other._sides.TryGetValue(pair.Key, out var was) ? was : null);
            _model.Restored?.Invoke(_model, EventArgs.Empty);
            if (_audible == _model.AudibleSlot || !_model.MakeAudible(_audible)) _model.RaiseChanged();
         }

         static bool Differs(Dictionary<string, string> other, string key, string value) => other == null || !other.TryGetValue(key, out string was) || was != value;

         /// <summary>The snapshot as an office session keeps it.</summary>
         public Office.SessionRecord.SavedFitting ToSaved()
         {
            var saved = new Office.SessionRecord.SavedFitting { AudibleSlot = _audible };
            foreach (var pair in _contents) saved.Slots.Add(new Office.SessionRecord.Slot { Id = pair.Key, Content = pair.Value, Description = _descriptions.TryGetValue(pair.Key, out string d) ? d : null });
            foreach (var side in _sides)
               foreach (var pair in side.Value.Features)
                  saved.Slots.Add(new Office.SessionRecord.Slot { Side = side.Key, Id = pair.Key, Gains = Row(side.Value.Gains, pair.Key), InitialGains = Row(side.Value.InitialGains, pair.Key),
                     Mpo = Row(side.Value.Mpo, pair.Key), InitialMpo = Row(side.Value.InitialMpo, pair.Key), Features = pair.Value.Select(f => new Office.SessionRecord.Feature { Id = f.Key, State = f.Value }).ToList() });
            return saved;
         }

         /// <summary>A fitting an office session kept, to restore into the model on the sides both have.</summary>
         public Snapshot(FittingModel model, Office.SessionRecord.SavedFitting saved)
         {
            _model = model;
            _audible = saved.AudibleSlot;
            var slots = saved.Slots.Where(s => s.Side == Side.None).ToList();
            _contents = slots.ToDictionary(s => s.Id, s => s.Content);
            _descriptions = slots.Where(s => s.Description != null).ToDictionary(s => s.Id, s => s.Description);
            foreach (var slot in saved.Slots.Where(s => model.Sides.ContainsKey(s.Side)))
            {
               var side = _sides.TryGetValue(slot.Side, out var m) ? m : (_sides[slot.Side] = new SideModel());
               if (slot.Gains != null) { side.Gains[slot.Id] = Grid(slot.Gains, Levels); side.InitialGains[slot.Id] = Grid(slot.InitialGains, Levels); side.Mpo[slot.Id] = Grid(slot.Mpo, 1); side.InitialMpo[slot.Id] = Grid(slot.InitialMpo ?? slot.Mpo, 1); }
               side.Features[slot.Id] = slot.Features.ToDictionary(f => f.Id, f => f.State);
            }
         }

         static int[] Row(Dictionary<string, int[,]> grids, string slot) => grids.TryGetValue(slot, out var grid) ? grid.Cast<int>().ToArray() : null;

         static int[,] Grid(int[] row, int rows)
         {
            var grid = new int[rows, row.Length / rows];
            Buffer.BlockCopy(row, 0, grid, 0, row.Length * sizeof(int));
            return grid;
         }
      }

      /// <summary>Re-initialising: each side begins again from the gains and features the instruments hold, in this
      /// model, which the controls and views made before keep.</summary>
      public void Reinitialize()
      {
         var fresh = new FittingModel(_session);
         foreach (Side side in Sides.Keys)
         {
            TakeOver(fresh, side, "");
            foreach (string slot in SlotIds) Sides[side].InitialGains[slot] = fresh.Sides[side].InitialGains[slot];
         }
         RaiseChanged();
      }

      /// <summary>The sides whose instrument left the session at a detection (a locked one, until its password is given).</summary>
      readonly Dictionary<Side, SideModel> _away = new Dictionary<Side, SideModel>();

      /// <summary>After a detection, in this model, which the controls and views made before keep: a side whose instrument is the
      /// same (also one that was away) keeps its fitting, another begins from what its instrument holds, which the views are told of.</summary>
      public void TakeDetected()
      {
         var fresh = new FittingModel(_session);
         foreach (Side side in Sides.Keys.Except(fresh.Sides.Keys).ToList()) { _away[side] = Sides[side]; Sides.Remove(side); }
         foreach (var pair in fresh.Sides)
            Sides[pair.Key] = (Sides.TryGetValue(pair.Key, out SideModel kept) || _away.TryGetValue(pair.Key, out kept)) && kept.HiId == pair.Value.HiId ? kept : pair.Value;
         if (fresh.Sides.Values.Any(Sides.ContainsValue)) RaiseChanged();
      }

      /// <summary>The key of the features of the instrument itself, not of a slot.</summary>
      public const string InstrumentWide = "";

      internal static Dictionary<string, int> InitialFeatures() => Catalog.Named("Feature").ToDictionary(e => Catalog.Attr(e, "id"), e => int.Parse(Catalog.Attr(e, "active")));

      public bool IsAssigned(string slot) => Contents.TryGetValue(slot, out string c) && c != "";
      public int Program(string slot) => SlotIds.IndexOf(slot) + 1;

      /// <summary>The gains of every assigned slot go to its program on each detected side.</summary>
      public void Save()
      {
         foreach (var pair in Sides)
         {
            var programs = new Dictionary<int, int[,]>();
            foreach (string slot in SlotIds.Where(IsAssigned))
            {
               int[,] g = pair.Value.Gains[slot], table = new int[Frequencies, Levels];
               for (int l = 0; l < Levels; l++) for (int f = 0; f < Frequencies; f++) table[f, l] = g[l, f];
               programs[Program(slot)] = table;
            }
            HiSystem.Write(pair.Key, programs);
         }
      }

      /// <summary>The ThresholdSource state that takes the measured feedback limit (states Predicted, Measured).</summary>
      public const int Measured = 1;

      /// <summary>
      /// Measures the feedback path of a side: the instrument is muted while it is measured;
      /// the stable gain per band falls with the vent's openness and the receiver's power and towards the high bands.
      /// Null when the instrument cannot be reached, else whether the slot's gains in the fitting exceed the limit.
      /// </summary>
      public bool? MeasureFeedback(Side side, string slot)
      {
         if (!_session.Detected || !HiSystem.IsConnected(side) || !HiSystem.IsOpen(side)) return null;
         if (!HiSystem.TryWrite(() => { HiSystem.Mute(side, true); HiSystem.Reach(side); HiSystem.Mute(side, false); })) return null;
         var acoustics = _session.Acoustics(side);
         int[] limit = Sides[side].FeedbackLimit = new int[Frequencies];
         for (int f = 0; f < Frequencies; f++) limit[f] = MaxGain - 5 * acoustics["Vent"] - 5 * acoustics["Receiver"] - 2 * f;
         for (int l = 0; l < Levels; l++)
            for (int f = 0; f < Frequencies; f++) if (Sides[side].Gains[slot][l, f] > limit[f]) return true;
         return false;
      }

      /// <summary>While logging runs, how long each slot was played before the audible one, played since PlayedSince.</summary>
      public readonly Dictionary<string, TimeSpan> Played = new Dictionary<string, TimeSpan>();
      public DateTime PlayedSince;
      public TimeSpan PlayedFor(string slot) => (Played.TryGetValue(slot, out TimeSpan t) ? t : TimeSpan.Zero) + (slot == AudibleSlot && LoggingEnabled ? DateTime.Now - PlayedSince : TimeSpan.Zero);

      /// <summary>Plays a slot: the active program of the detected instruments follows.</summary>
      public bool MakeAudible(string slot)
      {
         if (!IsAssigned(slot)) return false;
         if (LoggingEnabled) { Played[AudibleSlot] = PlayedFor(AudibleSlot); PlayedSince = DateTime.Now; }
         AudibleSlot = slot;
         if (_session.Detected) HiSystem.TryWrite(() => { foreach (Side side in Sides.Keys) HiSystem.ActivateProgram(side, Program(slot)); });
         RaiseChanged();
         return true;
      }
   }
}
