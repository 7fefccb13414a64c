/*
 * Mutable result record that a parser fills in and readers query. Slots and feature lookups create
 * their entries on first access, so a reader asking for an unknown slot or feature id gets an
 * empty entry back instead of an exception. Per-side outcomes sit in dictionaries keyed by Side,
 * so a side that was never recorded has no key at all. The record does no locking.
 */
using System.Collections.Generic;
using Evvonex.Common;

namespace Evvonex.Gui.BLFacade
{
   /// <summary>
   /// The parsed transfer report: what was to be transferred, per side, and per slot and feature
   /// what was transferred. Slots and features are created on first access.
   /// </summary>
   public class TransferSettingsResultInfo : ITransferSettingsResultInfo
   {
      public enum TransferState { NotWanted, Wanted, Done, Failed }
      public enum FeatureImportResult { Imported, NotAvailable, Failed }

      public interface IFeatures
      {
         IDictionary<Side, TransferState> TransferStates { get; }
         Feature this[string featureId] { get; }
      }

      public class Feature
      {
         public IDictionary<Side, FeatureImportResult> ImportResult { get; } = new Dictionary<Side, FeatureImportResult>();
         public IDictionary<Side, string> StateId { get; } = new Dictionary<Side, string>();
      }

      public class Features : IFeatures
      {
         private readonly Dictionary<string, Feature> _features = new Dictionary<string, Feature>();
         public IDictionary<Side, TransferState> TransferStates { get; } = new Dictionary<Side, TransferState>();
         /// <summary>
         /// Get-or-create: the first read of an id stores a new Feature, so two reads of "X" return
         /// the same object. This also holds through IFeatures, which this public indexer
         /// implements. Ids lists only the ids read so far, and it can only be reached through the
         /// concrete Features type.
         /// </summary>
         public Feature this[string featureId] => _features.TryGetValue(featureId, out var f) ? f : (_features[featureId] = new Feature());
         public IEnumerable<string> Ids => _features.Keys;
      }

      public class Slot
      {
         public IDictionary<Side, bool> GainTransferred { get; } = new Dictionary<Side, bool>();
         public IFeatures Features { get; } = new Features();
      }

      /// <summary>
      /// Gives Slots get-or-create indexing, but only through the IDictionary interface. That is
      /// the static type of the Slots property, so callers get it there.
      /// </summary>
      private class SlotDictionary : Dictionary<string, Slot>, IDictionary<string, Slot>
      {
         Slot IDictionary<string, Slot>.this[string key]
         {
            // Within the class, this[key] binds to Dictionary's own indexer and not back to this
            // explicit one, so neither accessor recurses.
            get { return TryGetValue(key, out var slot) ? slot : (this[key] = new Slot()); }
            set { this[key] = value; }
         }
      }

      public bool IsTransferSettingsSuccessful { get; set; }
      public Sides GainToBeTransferred { get; set; }
      public Sides FeaturesToBeTransferred { get; set; }
      public IDictionary<string, string> ProgramAssignments { get; } = new Dictionary<string, string>();
      public IFeatures GlobalFeatures { get; } = new Features();
      /// <summary>
      /// Typed as IDictionary so that slots["P1"] runs the creating indexer; casting back to a
      /// plain Dictionary would make an unknown key throw instead.
      /// </summary>
      public IDictionary<string, Slot> Slots { get; } = new SlotDictionary();
   }
}
