/*
 * Shows learning results per learning type and side, lets the user select slots and sides, and
 * applies or rejects them. It also toggles learning on and off, with lower and upper limit bands.
 * Pending, applied and rejected flags report where the result stands.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using Evvonex.Common;
using Evvonex.Localization;
using Evvonex.Gui.Common;

namespace Evvonex.Gui.BLFacade.V01.Data
{
   /// <summary>The facade of LearningData, as the presenters read it.</summary>
   public interface ILearningData : IDynamicData
   {
      Side PreferredSide { get; }
      bool DisplayLearningVisible { get; }
      bool CanEnableLearning { get; }
      /// <summary>
      /// A nullable Token, so learning info may be missing.
      /// </summary>
      Token? LearningInfo { get; }
      bool IsPending { get; }
      bool IsApplied { get; }
      bool IsRejected { get; }
      bool GetDisplayLearningVisible(Side side);
      IList<Token> GetSlotList(Sides sides);
      List<ISingleGroupBand> GetSlotBandList(LearningType learningType);
      /// <summary>
      /// Returns null when data is available, and a reason Token when it is not.
      /// </summary>
      Token? GetReasonForNoDataAvailable(LearningType learningType, Side side);
      Sides GetAvailableSides(LearningType learningType);
      /// <summary>
      /// The generic method is limited to reference types; the caller names the expected values
      /// type T.
      /// </summary>
      T GetLearningValues<T>(LearningType learningType, Side side) where T : class;
      bool GetLearningEnabled();
      bool SetLearningEnabled(bool enable);
      ISidesBand LearningLimitLower { get; }
      ISidesBand LearningLimitUpper { get; }
      bool ApplySelectedLearning();
      bool RejectAllLearning();
      /// <summary>
      /// Selectable sides bound the sides that SetSelectedSides may take; GetSelectedSides reads
      /// back the current choice.
      /// </summary>
      Sides GetSelectableSides(LearningType learningType);
      Sides GetSelectedSides(LearningType learningType);
      bool SetSelectedSides(LearningType learningType, Sides sides);
      /// <summary>
      /// Slots are chosen by integer index within a learning type.
      /// </summary>
      bool GetSlotSelected(LearningType learningType, int slotIndex);
      bool SetSlotSelected(LearningType learningType, int slotIndex, bool select);
   }
}
