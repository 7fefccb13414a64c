using System;

namespace Evvonex.Gui.BLFacade.V01
{
   /// <summary>A node of the session tree; it tells when its data changed.</summary>
   public class Node
   {
      internal Node(SessionNode session)
      {
         Session = session;
      }

      internal SessionNode Session { get; }

      public event EventHandler NodeChanged;

      protected void RaiseNodeChanged(object sender, EventArgs e) => NodeChanged?.Invoke(this, e);

      /// <summary>Gives the child node, made on first use.</summary>
      protected T Child<T>(ref T field, Func<T> make) where T : class => field ?? (field = make());
   }
}
