/*
 * One fine-tuning proposal with a type, message, enabled flag and a checked flag, and it can be
 * disposed.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using Evvonex.Common;
using Evvonex.Localization;
using Evvonex.Gui.Common;

namespace Evvonex.Gui.BLFacade.V01.Data
{
   /// <summary>The facade of ProposalItem, as the presenters read it.</summary>
   public interface IProposalItem : IDisposable
   {
      void Dispose();
      Evvonex.Bl.Fitting.Finetuning.FineTuningProposalType Type { get; }
      Token Message { get; }
      bool Enabled { get; }
      /// <summary>
      /// Checked has a setter, while Enabled is read-only.
      /// </summary>
      bool Checked { get; set; }
   }
}
