/*
 * Drives instrument selection: families, styles, features and the hearing instrument chosen per
 * side, followed by apply, commit or cancel. It also covers the optional transfer of settings,
 * with choices and selected items per side and a transfer result. Choices are made through indices
 * or string ids rather than by passing objects, and each of the apply, commit and cancel actions
 * reports its outcome as a bool.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using Evvonex.Common;
using Evvonex.Localization;
using Evvonex.Gui.Common;

namespace Evvonex.Gui.BLFacade.V01.Data
{
   /// <summary>The facade of SelectionData, as the presenters read it.</summary>
   public interface ISelectionData : IBaseData
   {
      IList<Token> Families { get; }
      void PresetFamily();
      void PresetFamily(string key);
      int FamilyIndex { get; set; }
      List<ISingleGroupBand> Styles { get; }
      List<ISingleGroupBand> Features { get; }
      IList<Token> HearingInstruments { get; }
      int GetHIIndex(Side side);
      /// <summary>
      /// The index is set per side, and the bool result reports whether the set took effect.
      /// </summary>
      bool SetHIIndex(Side side, int index);
      Sides AvailableSides { get; }
      bool CanApplySelection { get; }
      bool ApplySelection();
      bool CommitSelection();
      bool CancelSelection();
      bool ShowHiTransferChoices(Side side);
      Token? GetHiTransferIntro(Side side);
      /// <summary>
      /// Both Available getters take a side and a group id and return lists of ISingleGroupBand,
      /// the same type used for Styles and Features.
      /// </summary>
      List<ISingleGroupBand> GetAvailableHiTransferChoices(Side side, string groupId);
      string GetHiTransferChoiceId(Side side);
      void SetHiTransferChoiceId(Side side, string hiTransferChoiceId);
      bool ShowHiTransferSelectableItems(Side side);
      List<ISingleGroupBand> GetAvailableHiTransferSelectableItems(Side side, string groupId);
      string GetHiTransferSelectedItemId(Side side);
      void SetHiTransferSelectedItemId(Side side, string hiTransferChoiceId);
      ITransferSettingsResultInfo GetTransferResult(bool includeDetails);
      /// <summary>
      /// Use this with WasSideTransferred to decide for which sides a transfer result is shown.
      /// </summary>
      Sides SidesToShowHiTransferResult { get; }
      bool WasSideTransferred(Side side);
   }
}
