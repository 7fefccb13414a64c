/*
 * Gives one slot's node: its data, four dynamic feature nodes, feedback, four tuning nodes and
 * per-side nodes. The tuning nodes can be reached both as properties and by TuningType through the
 * indexer.
 */
using System;
using Evvonex.Common;
using Evvonex.Gui.Common;
using Evvonex.Gui.BLFacade.V01.Data;

namespace Evvonex.Gui.BLFacade.V01
{
   /// <summary>Session.Fitting.Slots[id]: one slot's data, features, feedback and tuning screens.</summary>
   public interface ISlot
   {
      ISlotData Data { get; }
      Sides AvailableSides { get; }
      DynamicNode Features { get; }
      DynamicNode FeaturesEasy { get; }
      DynamicNode FrequencyCompression { get; }
      DynamicNode ExternalRemMode { get; }
      FeedbackNode Feedback { get; }
      ITuning Tuning1 { get; }
      ITuning Tuning2 { get; }
      ITuning Tuning3 { get; }
      ITuning TuningEasyFit { get; }
      /// <summary>
      /// The two indexers take different key types: Side gives the per-side node, and TuningType
      /// gives a tuning node.
      /// </summary>
      ISlotSide this[Side side] { get; }
      ITuning this[TuningType tuningType] { get; }
      event EventHandler NodeChanged;
   }
}
