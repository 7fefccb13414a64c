using System.Collections.Generic;
using System.Linq;
using Evvonex.Common;
using Evvonex.Localization;
using Evvonex.Gui.Common;

namespace Evvonex.Gui.BLFacade.V01.Data
{
   /// <summary>One side of one slot: its effects, made by the slot.</summary>
   internal class SlotSideData : BaseData, ISlotSideData
   {
      private const string ResetEffect = "Reset";
      private const string SoftNoiseManagement = "SoftNoiseManagement";
      private readonly SessionNode _session;
      private ISlotSideEffectsData _effects;
      private readonly IDynamicData _features;

      internal SlotSideData(SessionNode session, SlotId slotId, Side side) : base(session)
      {
         _session = session;
         SlotId = slotId;
         Side = side;
         _effects = ((IEffectsDataCreator)session.Fitting.Slots[slotId].Data).CreateSlotSideEffectsData(side);
         // A change of the slot's features is a change of this side's soft noise management.
         _features = session.Fitting.Slots[slotId].Data.AmplificationFeatures;
         if (_features != null) _features.Changed += RaiseChanged;
      }

      public SlotId SlotId { get; }
      public Side Side { get; }
      public ISlotSideEffectsData Effects => _effects;

      /// <summary>A slot with a content is shown on the reports.</summary>
      public bool ShowOnReports => ((SlotsData)_session.Fitting.Slots.Data).GetSlotContentName(SlotId) != null;

      /// <summary>The business layer tells no input source of a slot.</summary>
      public Token? InputSource => null;

      /// <summary>The resets the business layer offers for this slot side: back to the session's start.</summary>
      public IDictionary<string, Token?> ResetTargetChoices => HasReset ? new Dictionary<string, Token?> { { "SessionStart", new Token("MNU_RESET_TO_SESSION_START") } } : new Dictionary<string, Token?>();

      private bool HasReset => _effects != null && _effects.Has(ResetEffect);

      public bool CanReset => HasReset && ResetTargetChoices.Keys.Any(choice => _effects[ResetEffect].CanSetState(choice));

      /// <summary>The easy fit's reset: through the effect, so coupled sides are reset together.</summary>
      public bool Reset() => HasReset && _effects[ResetEffect].SetState(ResetTargetChoices.Keys.First());

      /// <summary>The fitting's reset to a choice: this side only, also while the sides are coupled (its undo entry names
      /// the side), on the slot or, for the active slot, on the slots a change affects.</summary>
      public bool Reset(string choiceId)
      {
         var slots = (SlotsData)_session.Fitting.Slots.Data;
         bool reset = false;
         if (HasReset && choiceId != null)
            foreach (SlotId slotId in SlotId == SlotId.Active ? slots.AffectedSlotIds : new[] { SlotId })
               using (var effects = slots.SlotsEffectProvider.GetDisposableBlEffectMap(slotId, Side))
               using (var effect = effects.GetEffect(ResetEffect))
                  reset |= effect.SetActiveState(choiceId);
         return reset;
      }

      private IGroup SoftNoiseManagementGroup
      {
         get
         {
            var features = _session.Fitting.Slots[SlotId].Data.AmplificationFeatures;
            return features != null && features.Has(SoftNoiseManagement) ? features[SoftNoiseManagement][Side] : null;
         }
      }

      /// <summary>The states of the soft noise management of this slot side, whether each can be chosen, and the chosen one.</summary>
      public IList<string> SoftNoiseManagementStateIds => SoftNoiseManagementGroup?.Items.Select(item => item.Id).ToList() ?? new List<string>();

      public IDictionary<string, bool> SoftNoiseManagementStatesEnabled => SoftNoiseManagementGroup?.Items.ToDictionary(item => item.Id, item => item.IsEnabled) ?? new Dictionary<string, bool>();

      public string SoftNoiseManagementStateId
      {
         get => SoftNoiseManagementGroup?.SelectedItemId;
         set
         {
            var group = SoftNoiseManagementGroup;
            if (group != null) group.SelectedItemId = value;
         }
      }

      /// <summary>The name of the slot audible on this side.</summary>
      public Token? AudibleSlotName => new Token(_session.Fitting.Slots.Data.GetAudibleSlotName(Side));

      protected override void DoDisposeManagedResources()
      {
         if (_features != null) _features.Changed -= RaiseChanged;
         DisposeSafely(ref _effects);
         base.DoDisposeManagedResources();
      }
   }
}
