/*
 * Represents one tuning type of one slot, with data made by the factory for both. TuningSideNodes
 * are cached per Sides value, and each is made through Child with this node as its parent.
 */
using System;
using System.Collections.Generic;
using Evvonex.Common;
using Evvonex.Gui.Common;
using Evvonex.Gui.BLFacade.V01.Data;

namespace Evvonex.Gui.BLFacade.V01
{
   public class TuningNode : DataNode<ITuningData>, ITuning
   {
      private readonly SlotId _slotId;
      private readonly TuningType _tuningType;
      private readonly Dictionary<Sides, TuningSideNode> _sides = new Dictionary<Sides, TuningSideNode>();

      internal TuningNode(SessionNode session, SlotId slotId, TuningType tuningType) : base(session, () => SessionNode.Factory.CreateTuningData(session, slotId, tuningType))
      {
         _slotId = slotId;
         _tuningType = tuningType;
      }

      public TuningSideNode this[Sides sides]
      {
         get
         {
            if (!_sides.TryGetValue(sides, out var node))
            {
               TuningSideNode made = null;
               // A null local is passed because nodes live in the dictionary. Each node is built
               // with this tuning as parent, plus the slot id and tuning type.
               _sides[sides] = node = Child(ref made, () => new TuningSideNode(Session, this, _slotId, sides, _tuningType));
            }
            return node;
         }
      }

      public ITuningSide Both => this[Sides.Both];

      /// <summary>
      /// A single Side is cast to Sides and used as the key, so it shares the cache with the Sides
      /// indexer.
      /// </summary>
      ITuningSide ISideProvider<ITuningSide>.this[Side side] => this[(Sides)side];

      ITuningSide ITuning.this[Sides sides] => this[sides];
   }
}
