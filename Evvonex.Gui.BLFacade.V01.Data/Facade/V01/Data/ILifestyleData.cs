/*
 * Builds a lifestyle from a selected category and its subcategory criteria into a resulting id and
 * description. That result can be added to a user list that is capped in count and note length,
 * and whose entries can be edited, removed and reordered by index. Apply takes a resolution and
 * the session.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using Evvonex.Common;
using Evvonex.Localization;
using Evvonex.Gui.Common;

namespace Evvonex.Gui.BLFacade.V01.Data
{
   /// <summary>The facade of LifestyleData, as the presenters read it.</summary>
   public interface ILifestyleData : IBaseData
   {
      bool IsAvailable { get; }
      IList<Token> CategoryList { get; }
      bool SetSelectedCategory(int categoryIndex);
      ISingleGroupBand GetSubcategories();
      List<ISingleGroupBand> GetSelectedCriterionList();
      string ResultingClsId { get; }
      Token ResultingClsDescription { get; }
      StringCollection UserClsIdList { get; }
      int UserClsMaxCount { get; }
      int UserClsNoteMaxLength { get; }
      /// <summary>
      /// CanAddResultingCls is there to be checked before AddResultingCls.
      /// </summary>
      bool CanAddResultingCls { get; }
      bool AddResultingCls();
      string GetUserClsNote(int index);
      bool SetUserClsNote(int index, string note);
      Token GetUserClsDescription(int index);
      bool DeleteUserCls(int index);
      /// <summary>
      /// Moves an entry from one list position to another by index.
      /// </summary>
      bool MoveUserCls(int sourceIndex, int destinationIndex);
      /// <summary>
      /// When MustAskForResolution is true, the caller picks a resolution before it calls Apply.
      /// </summary>
      bool MustAskForResolution { get; }
      bool Apply(LifestyleEditingResolution resolution, ISession session);
      event EventHandler UserLifestylesChanged;
      event EventHandler ResultingClsChanged;
   }
}
