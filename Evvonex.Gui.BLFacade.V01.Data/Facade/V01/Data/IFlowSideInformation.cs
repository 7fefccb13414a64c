/*
 * Adds the side and the hearing-instrument name, serial and family ids to flow information, with
 * an event for when the instrument changes.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using Evvonex.Common;
using Evvonex.Localization;
using Evvonex.Gui.Common;

namespace Evvonex.Gui.BLFacade.V01.Data
{
   /// <summary>The facade of FlowSideInformation, as the presenters read it.</summary>
   public interface IFlowSideInformation : IFlowInformation
   {
      /// <summary>
      /// IsHIAvailable can be checked before relying on the instrument fields.
      /// </summary>
      bool IsHIAvailable { get; }
      string HINameId { get; }
      string HISerialNumber { get; }
      string HIFamilyId { get; }
      Side Side { get; }
      event EventHandler HIChanged;
   }
}
