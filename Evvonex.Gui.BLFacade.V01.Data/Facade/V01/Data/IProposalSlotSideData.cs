/*
 * Gives the fine-tuning proposals for one slot and side: items, change messages, and integer MPO
 * and response delta matrices.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using Evvonex.Common;
using Evvonex.Localization;
using Evvonex.Gui.Common;

namespace Evvonex.Gui.BLFacade.V01.Data
{
   /// <summary>The facade of ProposalSlotSideData, as the presenters read it.</summary>
   public interface IProposalSlotSideData : IBaseData
   {
      SlotId SlotId { get; }
      Side Side { get; }
      /// <summary>
      /// When HasData is false, ReasonForNoDataAvailable can carry a reason as a nullable Token.
      /// </summary>
      bool HasData { get; }
      Token? ReasonForNoDataAvailable { get; }
      IList<IProposalItem> Items { get; }
      IList<Token> ChangeMessages { get; }
      Matrix<int> MpoDeltas { get; }
      Matrix<int> ResponseDeltas { get; }
   }
}
