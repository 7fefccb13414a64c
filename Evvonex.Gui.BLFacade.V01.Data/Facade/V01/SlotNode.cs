/*
 * Represents one slot of the fitting, with data made by the factory for the slot id; every child
 * is made on first request and reused. Tuning nodes are cached per TuningType in a dictionary,
 * side nodes in a SideNodes set, and the named dynamic nodes in their own fields. The named tuning
 * properties and the ISlot indexer all route to the same TuningType indexer, so each tuning type
 * has one node.
 */
using System;
using System.Collections.Generic;
using Evvonex.Common;
using Evvonex.Gui.Common;
using Evvonex.Gui.BLFacade.V01.Data;

namespace Evvonex.Gui.BLFacade.V01
{
   public class SlotNode : DataNode<ISlotData>, ISlot
   {
      private readonly SlotId _slotId;
      private readonly Dictionary<TuningType, TuningNode> _tunings = new Dictionary<TuningType, TuningNode>();
      private readonly SideNodes<SlotSideNode> _sides;
      private FeedbackNode _feedback;
      private DynamicNode _features;
      private DynamicNode _featuresEasy;
      private DynamicNode _frequencyCompression;
      private DynamicNode _externalRemMode;

      internal SlotNode(SessionNode session, SlotId slotId) : base(session, () => SessionNode.Factory.CreateSlotData(session, slotId))
      {
         _slotId = slotId;
         _sides = new SideNodes<SlotSideNode>(side => new SlotSideNode(session, slotId, side));
      }

      public Sides AvailableSides => Data.AvailableSides;
      public FeedbackNode Feedback => Child(ref _feedback, () => new FeedbackNode(Session, _slotId));
      /// <summary>
      /// Dynamic builds a new node each time it is called. Here it is called only from inside a
      /// Child factory, with a control name for each field.
      /// </summary>
      public DynamicNode Features => Child(ref _features, () => Dynamic("Features"));
      public DynamicNode FeaturesEasy => Child(ref _featuresEasy, () => Dynamic("FeaturesEasy"));
      public DynamicNode FrequencyCompression => Child(ref _frequencyCompression, () => Dynamic("FrequencyCompressionControl"));
      /// <summary>
      /// Uses its own factory method instead of a control name.
      /// </summary>
      public DynamicNode ExternalRemMode => Child(ref _externalRemMode, () => new DynamicNode(Session, () => SessionNode.Factory.CreateExternalRemModeDynamicData(Session, _slotId)));

      private DynamicNode Dynamic(string controlName) => new DynamicNode(Session, () => SessionNode.Factory.CreateDynamicData(Session, _slotId, controlName));

      /// <summary>The tuning screens: Tuning1 is the Post_1000 one, Tuning2 Post_500 and Tuning3 Post_2000 (as their classes report).</summary>
      public ITuning Tuning1 => this[TuningType.Post_1000];
      public ITuning Tuning2 => this[TuningType.Post_500];
      public ITuning Tuning3 => this[TuningType.Post_2000];
      public ITuning TuningEasyFit => this[TuningType.EasyFit];

      public TuningNode this[TuningType tuningType]
      {
         get
         {
            if (!_tunings.TryGetValue(tuningType, out var node))
            {
               // Child gets a null local because nodes are kept per key in the dictionary. The
               // stored node is returned on later reads.
               TuningNode made = null;
               _tunings[tuningType] = node = Child(ref made, () => new TuningNode(Session, _slotId, tuningType));
            }
            return node;
         }
      }

      public ISlotSide this[Side side] => _sides[side];

      /// <summary>
      /// The explicit interface form returns the same cached TuningNode, typed as ITuning.
      /// </summary>
      ITuning ISlot.this[TuningType tuningType] => this[tuningType];
   }
}
