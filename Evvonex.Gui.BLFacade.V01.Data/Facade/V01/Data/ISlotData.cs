/*
 * Describes one program slot to presenters: its ids and names, client languages, sides and
 * coupling, a content description capped at a maximum length, and the content operations assign,
 * copy, swap and remove. Each operation takes an int index into its own target list. Assign and
 * copy each have a MustAskForConfirmation query that takes the same index, so a presenter can ask
 * the user before making the change.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using Evvonex.Common;
using Evvonex.Localization;
using Evvonex.Gui.Common;

namespace Evvonex.Gui.BLFacade.V01.Data
{
   /// <summary>The facade of SlotData, as the presenters read it.</summary>
   public interface ISlotData : IBaseData
   {
      SlotId GetAudibleSlotId(Side side);
      SlotId SlotId { get; }
      SlotId SlotIdRaw { get; }
      Token Name { get; }
      string NameRaw { get; }
      Token? ContentName { get; }
      IList<Token> ClientLanguages { get; }
      Sides AvailableSides { get; }
      bool SidesCanBeCoupled { get; }
      bool SidesAreReallyCoupled { get; }
      string GetContentDescription();
      int ContentDescriptionMaxLength { get; }
      bool SetContentDescription(string description, bool deferApply);
      IDictionary<Tuple<string, Token>, object> AssignableContents { get; }
      /// <summary>
      /// This property can only be set; it has no getter.
      /// </summary>
      string AmplificationTargetChoiceId { set; }
      StringCollection AssignableContentIdList { get; }
      IList<Token> AssignableContentList { get; }
      /// <summary>
      /// Pass the same index to this query and to AssignContent so that the check and the action
      /// apply to one entry.
      /// </summary>
      bool MustAskForConfirmationToAssignContent(int assignableContentIndex);
      bool AssignContent(int assignableContentIndex);
      IList<Token> CopyContentTargets { get; }
      bool MustAskForConfirmationToCopyContentTo(int targetIndex);
      bool CopyContentTo(int targetIndex);
      IList<Token> SwapContentTargets { get; }
      bool SwapContentWith(int targetIndex);
      /// <summary>
      /// Removal has a CanRemoveContent flag and a confirmation query with no parameters. Swap has
      /// no confirmation query at all.
      /// </summary>
      bool CanRemoveContent { get; }
      bool MustAskForConfirmationToRemoveContent();
      bool RemoveContent();
      Token? Purpose { get; }
      /// <summary>
      /// This member exposes the business layer's LifestyleInfo type directly rather than a facade
      /// type.
      /// </summary>
      IList<Evvonex.Bl.Fitting.Slotconceptcontrol.Slotcontentassignment.LifestyleInfo> LifestyleInfos { get; }
      IDynamicData AmplificationFeatures { get; }
   }
}
