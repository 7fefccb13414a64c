/*
 * Transfers settings from SourceSide through TransferFromSourceSide, using the item named by
 * SelectedItemId from the selectable items of a group. WasTransferSuccessful and Result report the
 * outcome.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using Evvonex.Common;
using Evvonex.Localization;
using Evvonex.Gui.Common;

namespace Evvonex.Gui.BLFacade.V01.Data
{
   /// <summary>The facade of TransferData, as the presenters read it.</summary>
   public interface ITransferData : IBaseData
   {
      List<ISingleGroupBand> GetSelectableItems (string groupId);
      bool TransferFromSourceSide();
      Side SourceSide { get; set; }
      string SelectedItemId { get; set; }
      bool WasTransferSuccessful { get; }
      ITransferSettingsResultInfo Result { get; }
   }
}
