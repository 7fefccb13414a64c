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

      /// <summary>Opens a new facade session (the root of the session tree).</summary>
      public static ISession CreateSession() => new SessionNode();
   }
}
