/*
 * Carries the id of a changed preference to event handlers.
 */
using System;

namespace Evvonex.Gui.BLFacade.V01.Data
{
   public class PreferenceChangedEventArgs : EventArgs
   {
      public PreferenceChangedEventArgs(string id) { Id = id; }
      public string Id { get; }
   }
}
