/*
 * Gives a slot's side bands by string id, through an indexer or by enumeration, along with the
 * visible, enabled and checked state of side coupling.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using Evvonex.Common;
using Evvonex.Localization;
using Evvonex.Gui.Common;

namespace Evvonex.Gui.BLFacade.V01.Data
{
   /// <summary>The facade of DynamicData, as the presenters read it.</summary>
   public interface IDynamicData : IBaseData
   {
      SlotId SlotId { get; }
      bool IsAvailable { get; }
      StringCollection IdList { get; }
      /// <summary>
      /// Callers can test Has with an id before they use the indexer on it.
      /// </summary>
      Common.ISidesBand this[string id] { get; }
      IEnumerator<Common.ISidesBand> GetEnumerator();
      bool Has(string id);
      bool SideCouplingVisible { get; }
      bool SideCouplingEnabled { get; }
      bool SideCouplingChecked { get; set; }
   }
}
