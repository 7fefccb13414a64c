/*
 * Read-only view of a settings transfer's outcome: which sides gain and features were meant for,
 * the program assignments, and the global and per-slot feature results held in the nested types of
 * TransferSettingsResultInfo.
 */
using System.Collections.Generic;
using Evvonex.Common;

namespace Evvonex.Gui.BLFacade
{
   /// <summary>The outcome of a transfer of settings between instruments.</summary>
   public interface ITransferSettingsResultInfo
   {
      bool IsTransferSettingsSuccessful { get; }
      Sides GainToBeTransferred { get; }
      Sides FeaturesToBeTransferred { get; }
      IDictionary<string, string> ProgramAssignments { get; }
      TransferSettingsResultInfo.IFeatures GlobalFeatures { get; }
      IDictionary<string, TransferSettingsResultInfo.Slot> Slots { get; }
   }
}
