/*
 * One preference action with an id, a name and an enabled state. Start runs it.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using Evvonex.Common;
using Evvonex.Localization;
using Evvonex.Gui.Common;

namespace Evvonex.Gui.BLFacade.V01.Data
{
   /// <summary>The facade of PreferenceAction, as the presenters read it.</summary>
   public interface IPreferenceAction
   {
      string Id { get; }
      Token Name { get; }
      bool IsEnabled { get; }
      void Start();
      /// <summary>
      /// Both events carry a bool in EventArgs: the new enabled state, or the finish result.
      /// </summary>
      event EventHandler<EventArgs<bool>> EnabledChanged;
      event EventHandler<EventArgs<bool>> Finished;
   }
}
