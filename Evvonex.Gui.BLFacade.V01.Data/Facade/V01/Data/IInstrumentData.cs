/*
 * Describes one hearing instrument: its availability, connection, writability, marketing family
 * and name, serial number and effects.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using Evvonex.Common;
using Evvonex.Localization;
using Evvonex.Gui.Common;

namespace Evvonex.Gui.BLFacade.V01.Data
{
   /// <summary>The facade of InstrumentData, as the presenters read it.</summary>
   public interface IInstrumentData : IBaseData
   {
      bool IsAvailable { get; }
      bool IsConnected { get; }
      /// <summary>
      /// IsWritable is a flag of its own, separate from IsConnected.
      /// </summary>
      bool IsWritable { get; }
      Token MarketingFamily { get; }
      Token MarketingName { get; }
      string SerialNumber { get; }
      IInstrumentEffectsData Effects { get; }
   }
}
