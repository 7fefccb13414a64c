using System;
using Evvonex.Gui.Common;

namespace Evvonex.Gui.BLFacade.V01
{
   /// <summary>
   /// Watches the session's update scopes: locked while one is open that was opened after it was made (a modal
   /// dialog's observer does not wait for the scope its dialog was opened in); when the outermost one ends,
   /// the callback runs once for all the changes made in it.
   /// </summary>
   public sealed class UpdateLockObserver : ILockObserver, IDisposable
   {
      private SessionNode _session;
      private readonly Action _unlocked;
      private readonly int _depth;

      internal UpdateLockObserver(SessionNode session, Action unlocked)
      {
         _session = session;
         _unlocked = unlocked;
         _depth = session.UpdateDepth;
         _session.Updated += Session_Updated;
      }

      public bool IsLocked => _session != null && _session.UpdateDepth > _depth;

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
