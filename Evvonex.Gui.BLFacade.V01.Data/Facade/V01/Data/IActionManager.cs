/*
 * Lets presenters test, check and run named actions, and read them as band groups.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using Evvonex.Common;
using Evvonex.Localization;
using Evvonex.Gui.Common;

namespace Evvonex.Gui.BLFacade.V01.Data
{
   /// <summary>The facade of ActionManager, as the presenters read it.</summary>
   public interface IActionManager : IDisposable
   {
      /// <summary>
      /// IDisposable already declares Dispose, so one public Dispose in an implementing class
      /// satisfies both.
      /// </summary>
      void Dispose();
      bool ActionExists(string action);
      bool ActionAvailable(string action);
      bool ActionExecute(string action);
      List<ISingleGroupBand> ActionList { get; }
      bool IsDisposed { get; }
   }
}
