using System;
using Evvonex.Gui.BLFacade.V01.Data;

namespace Evvonex.Gui.BLFacade.V01
{
   /// <summary>Session.Fitting.Logging.Proposals: the fine-tuning proposals per slot and side.</summary>
   public interface IProposals
   {
      IProposalsData Data { get; }
      ProposalSlotNode this[SlotId slotId] { get; }
      event EventHandler NodeChanged;
   }
}
