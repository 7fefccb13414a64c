/*
 * Gives one side of a tuning its controls and its response and MPO grids as child nodes, all built
 * from SessionNode.Factory with the slot, sides and tuning type fixed at construction. Named
 * controls are cached in _controls by their business-layer name. The combined control and each
 * grid are each held in their own field through Child. The node also passes on the transaction
 * manager's NodeChanged, so listeners of this side learn of undo and redo.
 */
using System;
using System.Collections.Generic;
using Evvonex.Common;
using Evvonex.Gui.Common;
using Evvonex.Gui.BLFacade.V01.Data;

namespace Evvonex.Gui.BLFacade.V01
{
   public class TuningSideNode : Node, ITuningEasyFitSide
   {
      private readonly SlotId _slotId;
      private readonly Sides _sides;
      private readonly TuningType _tuningType;
      /// <summary>
      /// Holds one node per business-layer control name. Only the indexer fills it, so each name is
      /// created once and then reused.
      /// </summary>
      private readonly Dictionary<string, TuningControlNode> _controls = new Dictionary<string, TuningControlNode>();
      private TuningControlNode _combo;
      private TuningGridNode _responseGrid;
      private TuningGridNode _mpoGrid;

      internal TuningSideNode(SessionNode session, ITuning parent, SlotId slotId, Sides sides, TuningType tuningType) : base(session)
      {
         Parent = parent;
         _slotId = slotId;
         _sides = sides;
         _tuningType = tuningType;
         // undo and redo set the tuning back from outside, which its controls do not pass on (only their own steps and a level's changes)
         session.TransactionManager.NodeChanged += RaiseNodeChanged;
      }

      public ITuning Parent { get; }

      /// <summary>The combined control (response and MPO together).</summary>
      public ITuningControl TuningControl => Child(ref _combo, () => new TuningControlNode(Session, () => SessionNode.Factory.CreateTuningControlComboData(Session, _slotId, _sides, _tuningType)));

      public ITuningGrid ResponseGrid => Child(ref _responseGrid, () => Grid("ResponseGrid"));
      public ITuningGrid MpoGrid => Child(ref _mpoGrid, () => Grid("MpoGrid"));

      /// <summary>
      /// Grids are made for a single side through _sides.ToSide(), while the controls receive
      /// _sides itself. The factory call is wrapped in a delegate handed to the node rather than
      /// made here.
      /// </summary>
      private TuningGridNode Grid(string name) => new TuningGridNode(Session, this, () => SessionNode.Factory.CreateTuningGridData(Session, _slotId, _sides.ToSide(), _tuningType, name));

      public ITuningControl Volume => this["Volume"];
      public ITuningControl Sound => this["Sound"];
      public ITuningControl OwnVoice => this["OwnVoice"];
      public ITuningControl Mpo => this["MPO"];
      public ITuningControl LoudSounds => this["LoudSounds"];
      public ITuningControl SoftSounds => this["SoftSounds"];
      public ITuningControl OtherVoices => this["OtherVoices"];

      /// <summary>A control of this side by its business-layer name, or by the name of its property (Mpo).</summary>
      public ITuningControl this[string controlName]
      {
         get
         {
            // Maps the property name to the business-layer name, so this["Mpo"] and Mpo return the
            // same cached node, stored under "MPO".
            if (controlName == nameof(Mpo)) controlName = "MPO";
            if (!_controls.TryGetValue(controlName, out var node))
            {
               TuningControlNode made = null;
               // Child is given a fresh null local rather than a field, so the returned node is
               // kept in _controls instead. A later lookup of the same name finds it there and
               // never reaches Child again.
               _controls[controlName] = node = Child(ref made, () => new TuningControlNode(Session, () => SessionNode.Factory.CreateTuningControlData(Session, _slotId, _sides, _tuningType, controlName)));
            }
            return node;
         }
      }
   }
}
