/*
 * Extends IFlowController with the data of the REM fit flow: modification dates per side, input
 * signal types by string key, input signal levels, and an object holding state information.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using Evvonex.Common;
using Evvonex.Localization;
using Evvonex.Gui.Common;

namespace Evvonex.Gui.BLFacade.V01.Data
{
   /// <summary>The facade of RemFitFlowController, as the presenters read it.</summary>
   public interface IRemFitFlowController : IFlowController
   {
      IRemFitFlowInformation GetDisposableStateInformation();
      Dictionary<Side, string> ReugModifiedDates { get; }
      Dictionary<string, Token?> InputSignalTypes { get; }
      IList<Token> InputSignalLevels { get; }
   }
}
