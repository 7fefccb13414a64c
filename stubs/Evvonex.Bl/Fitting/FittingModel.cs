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
      /// <summary>Which program each slot holds (a copy or new content is another): undo and redo follow the programs a step moved.</summary>
      public readonly Dictionary<string, int> ProgramIds = new Dictionary<string, int>();
      static int _programs;
      public static int NewProgram() => ++_programs;
      /// <summary>What the range cut off when undo or redo moved a program's gains or MPO (by a side's grids and the program): the next
      /// undo or redo goes on from it while the cell stays at that edge, so a redo gives back what its undo took and no gain drifts.</summary>
      readonly Dictionary<(Dictionary<string, int[,]>, int), int[,]> _cut = new Dictionary<(Dictionary<string, int[,]>, int), int[,]>();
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
         foreach (string slot in SlotIds) ProgramIds[slot] = NewProgram();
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

      /// <summary>What undo and redo set back in the fitting: the slots' contents and programs, the audible program (the chip plays it
      /// again, wherever it is now) and each side's gains and MPO (with those a slot's program began from) and features (the instrument's controls among them).</summary>
      internal class Snapshot
      {
         readonly FittingModel _model;
         readonly Dictionary<string, string> _contents, _descriptions;
         readonly Dictionary<string, int> _ids;
         readonly string _audible;
         readonly Dictionary<Side, SideModel> _sides = new Dictionary<Side, SideModel>();
         /// <summary>What the range had cut off the gains and MPO when the snapshot was taken: a step's difference is that of the values before the cut.</summary>
         readonly Dictionary<(Dictionary<string, int[,]>, int), int[,]> _cut = new Dictionary<(Dictionary<string, int[,]>, int), int[,]>();

         public Snapshot(FittingModel model)
         {
            _model = model;
            _cut = new Dictionary<(Dictionary<string, int[,]>, int), int[,]>(model._cut);
            _contents = new Dictionary<string, string>(model.Contents);
            _descriptions = new Dictionary<string, string>(model.Descriptions);
            _ids = new Dictionary<string, int>(model.ProgramIds);
            _audible = model.AudibleSlot;
            foreach (var pair in model.Sides) _sides[pair.Key] = Copy(pair.Value, new SideModel());
         }

         static SideModel Copy(SideModel from, SideModel to)
         {
            foreach (var pair in from.Gains) to.Gains[pair.Key] = (int[,])pair.Value.Clone();
            foreach (var pair in from.InitialGains) to.InitialGains[pair.Key] = (int[,])pair.Value.Clone();
            foreach (var pair in from.Mpo) to.Mpo[pair.Key] = (int[,])pair.Value.Clone();
            foreach (var pair in from.InitialMpo) to.InitialMpo[pair.Key] = (int[,])pair.Value.Clone();
            foreach (var pair in from.Features) to.Features[pair.Key] = new Dictionary<string, int>(pair.Value);
            return to;
         }

         /// <summary>Whether the other snapshot holds the same fitting (a step between them changed nothing), as an office
         /// session would keep each.</summary>
         public bool SameAs(Snapshot other) => other != null && Text == other.Text;
         static readonly XmlSerializer Saved = new XmlSerializer(typeof(Office.SessionRecord.SavedFitting));
         string Text { get { var writer = new StringWriter(); Saved.Serialize(writer, ToSaved()); return writer.ToString(); } }

         string Slot(int program) => _ids.FirstOrDefault(pair => pair.Value == program).Key;

         /// <summary>Sets the fitting back to this snapshot; with the other snapshot of a step (undo and redo), only the step's own
         /// change, so what was changed before or after the step elsewhere stays: the programs the step moved, replaced or emptied
         /// take, in this snapshot's order, the slots where they and what the step put in their place are now (one removed since
         /// stays removed); on each program the gains and MPO change by the step's difference (within their range, from what it cut off before), a feature, content or description
         /// only where it still holds what the step left.</summary>
         public void Restore(Snapshot other = null)
         {
            var now = new Snapshot(_model);
            other = other ?? now;
            var moved = _model.SlotIds.Where(slot => other.Slot(_ids[slot]) != slot && (now.Slot(_ids[slot]) != null || other.Slot(_ids[slot]) == null)).ToList();
            var slots = moved.Select(slot => now.Slot(_ids[slot])).Concat(other._ids.Values.Where(id => !_ids.ContainsValue(id)).Select(now.Slot)).Where(slot => slot != null).ToList();
            slots.AddRange(_model.SlotIds.Where(slot => now._contents[slot] == "" && !slots.Contains(slot) && !_ids.ContainsValue(now._ids[slot])).Reverse().Take(moved.Count - slots.Count));
            slots = slots.OrderBy(_model.SlotIds.IndexOf).ToList();
            for (int i = 0; i < moved.Count && i < slots.Count; i++) Take(moved[i], slots[i], other, now);
            foreach (string slot in _ids.Keys.Except(moved).Where(slot => now.Slot(_ids[slot]) != null)) Take(slot, now.Slot(_ids[slot]), other, now);
            Take(InstrumentWide, InstrumentWide, other, now);
            _model.Restored?.Invoke(_model, EventArgs.Empty);
            string audible = _model.ProgramIds.FirstOrDefault(pair => pair.Value == _ids[_audible]).Key ?? _model.AudibleSlot;
            if (audible == _model.AudibleSlot || !_model.MakeAudible(audible)) _model.RaiseChanged();
         }

         /// <summary>Sets a slot (at) to the program this snapshot holds in one of its own (slot): the program as it is now with the
         /// step's change from the other snapshot, or as this snapshot holds it where the step put another in its place.</summary>
         void Take(string slot, string at, Snapshot other, Snapshot now)
         {
            bool wide = slot == InstrumentWide, kept = wide || other._ids.ContainsValue(_ids[slot]);
            Snapshot step = kept ? other : this, current = kept ? now : this;
            string was = wide || !kept ? slot : step.Slot(_ids[slot]), from = wide || !kept ? slot : current.Slot(_ids[slot]);
            if (!wide)
            {
               _model.ProgramIds[at] = _ids[slot];
               _model.Contents[at] = Value(_contents[slot], step._contents[was], current._contents[from]);
               string description = Value(Get(_descriptions, slot), Get(step._descriptions, was), Get(current._descriptions, from));
               if (description == null) _model.Descriptions.Remove(at); else _model.Descriptions[at] = description;
            }
            foreach (var side in _sides.Keys.Where(side => step._sides.ContainsKey(side) && current._sides.ContainsKey(side) && _model.Sides.ContainsKey(side)))
            {
               SideModel to = _model.Sides[side], own = _sides[side], before = step._sides[side], since = current._sides[side];
               foreach (var (grids, max) in new (Func<SideModel, Dictionary<string, int[,]>>, int)[] { (s => s.Gains, MaxGain), (s => s.InitialGains, MaxGain), (s => s.Mpo, MaxMpo), (s => s.InitialMpo, MaxMpo) })
                  if (grids(own).TryGetValue(slot, out var grid) && grids(before).TryGetValue(was, out var left) && grids(since).TryGetValue(from, out var held))
                  {
                     var sum = new int[held.GetLength(0), held.GetLength(1)];
                     var key = (grids(to), _ids[slot]);
                     var cut = _model._cut[key] = new int[sum.GetLength(0), sum.GetLength(1)];
                     for (int i = 0; i < sum.GetLength(0); i++)
                        for (int j = 0; j < sum.GetLength(1); j++)
                        {
                           int value = current.Uncut(key, held, i, j, max) + Uncut(key, grid, i, j, max) - step.Uncut(key, left, i, j, max);
                           cut[i, j] = value - (sum[i, j] = In(value, max));
                        }
                     grids(to)[at] = sum;
                  }
               if (own.Features.TryGetValue(slot, out var states) && before.Features.TryGetValue(was, out var stepped) && since.Features.TryGetValue(from, out var holds))
                  to.Features[at] = holds.ToDictionary(f => f.Key, f => states.TryGetValue(f.Key, out int s) && stepped.TryGetValue(f.Key, out int b) ? Value(s, b, f.Value) : f.Value);
            }
         }

         static int In(int value, int max) => Math.Max(0, Math.Min(max, value));

         /// <summary>A cell's value with what the range cut off it when this snapshot was taken, while the cell stayed at that edge.</summary>
         int Uncut((Dictionary<string, int[,]>, int) key, int[,] grid, int i, int j, int max) =>
            grid[i, j] + (_cut.TryGetValue(key, out var cut) && In(grid[i, j] + cut[i, j], max) == grid[i, j] ? cut[i, j] : 0);

         /// <summary>The own value where the step changed it and it still holds what the step left, else what it holds.</summary>
         static T Value<T>(T own, T left, T now) => !Equals(own, left) && Equals(now, left) ? own : now;

         static string Get(Dictionary<string, string> values, string slot) => values.TryGetValue(slot, out string value) ? value : null;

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
            _ids = new Dictionary<string, int>(model.ProgramIds);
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
      /// same (also one that was away) keeps its fitting, another begins from what its instrument holds; whether one began anew, which
      /// the views are to be told of once the session's sides are told.</summary>
      public bool TakeDetected()
      {
         var fresh = new FittingModel(_session);
         foreach (Side side in Sides.Keys.Except(fresh.Sides.Keys).ToList()) { _away[side] = Sides[side]; Sides.Remove(side); }
         foreach (var pair in fresh.Sides)
            Sides[pair.Key] = (Sides.TryGetValue(pair.Key, out SideModel kept) || _away.TryGetValue(pair.Key, out kept)) && kept.HiId == pair.Value.HiId ? kept : pair.Value;
         return fresh.Sides.Values.Any(Sides.ContainsValue);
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
