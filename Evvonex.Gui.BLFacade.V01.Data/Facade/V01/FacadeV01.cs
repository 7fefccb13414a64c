using System;
using Evvonex.Service.Componentmanager;

namespace Evvonex.Gui.BLFacade.V01
{
   /// <summary>
   /// The entry to the facade: the business layer's component manager, and new sessions.
   /// </summary>
   public static class FacadeV01
   {
      /// <summary>A new component manager of the business layer; the caller disposes it.</summary>
      public static IComponentManager GetDisposableComponentManager() => new Evvonex.Bl.ComponentManager();

      /// <summary>The user preferences as stored; the caller disposes them.</summary>
      public static NoahUserPreferences GetDisposableNoahUserPreferencesStore() => new NoahUserPreferences(NoahUserPreferences.PreferencesType.Client);

      /// <summary>The editor of the user preferences; what it is told is stored at once. The caller disposes it.</summary>
      public static NoahUserPreferences GetDisposableNoahUserPreferencesEditor() => new NoahUserPreferences(NoahUserPreferences.PreferencesType.Editor);

      /// <summary>Opens a new facade session (the root of the session tree).</summary>
      public static ISession CreateSession() => new SessionNode();
   }
}
