using System;

namespace Evvonex.Gui.BLFacade.V01
{
   /// <summary>
   /// A node of the session tree. It tells when its data changed (NodeChanged) and when a node
   /// below it did (ChildChanged).
   /// </summary>
   public class Node
   {
      internal Node(SessionNode session)
      {
         Session = session;
      }

      internal SessionNode Session { get; }

      public event EventHandler NodeChanged;

      public event EventHandler ChildChanged;

      protected void RaiseNodeChanged(object sender, EventArgs e) => NodeChanged?.Invoke(this, e);

      private void RaiseChildChanged(object sender, EventArgs e) => ChildChanged?.Invoke(this, e);

      /// <summary>Gives the child node, made on first use; its changes are passed on as ChildChanged.</summary>
      protected T Child<T>(ref T field, Func<T> make) where T : Node
      {
         if (field == null)
         {
            field = make();
            field.NodeChanged += RaiseChildChanged;
            field.ChildChanged += RaiseChildChanged;
         }
         return field;
      }
   }
}
