/*
 * Reports a device's pairing state, code and type. It lists pairable devices per side, gives a
 * pairing flow controller and removes a pairing.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using Evvonex.Common;
using Evvonex.Localization;
using Evvonex.Gui.Common;

namespace Evvonex.Gui.BLFacade.V01.Data
{
   /// <summary>The facade of PairingData, as the presenters read it.</summary>
   public interface IPairingData : IBaseData
   {
      bool IsPaired { get; }
      bool HasPairing { get; }
      /// <summary>
      /// CanPair is to be checked before the pairing flow is started.
      /// </summary>
      bool CanPair { get; }
      String Code { get; }
      /// <summary>
      /// A nullable Token, so a pairing may have no type.
      /// </summary>
      Token? Type { get; }
      List<Token> GetPairableDeviceList(Sides sides);
      IFlowController GetFlowController();
      bool RemovePairing();
   }
}
