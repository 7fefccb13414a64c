/*
 * Gives one slot side's proposal data, a flag for whether any exists, a nullable token giving the
 * reason when none is available, and a change event.
 */
using System;
using Evvonex.Common;
using Evvonex.Gui.BLFacade.V01.Data;

namespace Evvonex.Gui.BLFacade.V01
{
   /// <summary>The fine-tuning proposals of one slot side.</summary>
   public interface IProposalSlotSide
   {
      IProposalSlotSideData Data { get; }
      bool HasData { get; }
      Evvonex.Localization.Token? ReasonForNoDataAvailable { get; }
      event EventHandler NodeChanged;
   }
}
