using System;
using Evvonex.Gui.Common;

namespace Evvonex.Gui.BLFacade.V01
{
   /// <summary>
   /// Watches the session's update scopes: locked while one is open; when the outermost one ends,
   /// the callback runs once for all the changes made in it.
   /// </summary>
   public sealed class UpdateLockObserver : ILockObserver, IDisposable
   {
      private SessionNode _session;
      private readonly Action _unlocked;

      internal UpdateLockObserver(SessionNode session, Action unlocked)
      {
         _session = session;
         _unlocked = unlocked;
         _session.Updated += Session_Updated;
      }

      public bool IsLocked => _session != null && _session.IsUpdating;

      private void Session_Updated(object sender, EventArgs e) => _unlocked?.Invoke();

      public void Dispose()
      {
         if (_session != null)
         {
            _session.Updated -= Session_Updated;
            _session = null;
         }
      }
   }
}
