/*
 * Adds lock state, password limits and a password slot to the flow side information.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using Evvonex.Common;
using Evvonex.Localization;
using Evvonex.Gui.Common;

namespace Evvonex.Gui.BLFacade.V01.Data
{
   /// <summary>The facade of DetectionFlowSideInformation, as the presenters read it.</summary>
   public interface IDetectionFlowSideInformation : IFlowSideInformation
   {
      /// <summary>
      /// Hides the HISerialNumber inherited from IFlowSideInformation.
      /// </summary>
      string HISerialNumber { get; }
      LockState LockState { get; }
      int MaxPasswordLength { get; }
      /// <summary>
      /// The property is write-only, so a password can be handed in but never read back.
      /// </summary>
      string PasswordToCheck { set; }
   }
}
