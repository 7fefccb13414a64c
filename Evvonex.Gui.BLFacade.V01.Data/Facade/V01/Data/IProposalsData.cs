using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using Evvonex.Common;
using Evvonex.Localization;
using Evvonex.Gui.Common;

namespace Evvonex.Gui.BLFacade.V01.Data
{
   /// <summary>The facade of ProposalsData, as the presenters read it.</summary>
   public interface IProposalsData : IBaseData
   {
      IList<SlotId> SlotIds { get; }
   }
}
