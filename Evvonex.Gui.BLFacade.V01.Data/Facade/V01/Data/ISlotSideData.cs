/*
 * Exposes one side of one slot: its effects, whether it is shown on reports, its input source, a
 * reset with optional target choices, and the soft noise management state, which can be chosen
 * from a list of ids.
 */
using System.Collections.Generic;
using Evvonex.Common;
using Evvonex.Localization;

namespace Evvonex.Gui.BLFacade.V01.Data
{
   /// <summary>One side of one slot: its effects.</summary>
   public interface ISlotSideData : IBaseData
   {
      SlotId SlotId { get; }
      Side Side { get; }
      ISlotSideEffectsData Effects { get; }
      bool ShowOnReports { get; }
      Token? InputSource { get; }
      bool CanReset { get; }
      IDictionary<string, Token?> ResetTargetChoices { get; }
      bool Reset();
      /// <summary>
      /// This overload takes a string choice id. ResetTargetChoices is keyed by strings of the same
      /// kind.
      /// </summary>
      bool Reset(string choiceId);
      IList<string> SoftNoiseManagementStateIds { get; }
      /// <summary>
      /// Keyed by the same string ids as SoftNoiseManagementStateIds.
      /// </summary>
      IDictionary<string, bool> SoftNoiseManagementStatesEnabled { get; }
      string SoftNoiseManagementStateId { get; set; }
      Token? AudibleSlotName { get; }
   }
}
