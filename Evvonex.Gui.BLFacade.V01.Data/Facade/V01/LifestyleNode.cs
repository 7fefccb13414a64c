/*
 * Wraps the client's lifestyle data, which the factory creates, and forwards its availability and
 * change event.
 */
using System;
using Evvonex.Common;
using Evvonex.Gui.BLFacade.V01.Data;

namespace Evvonex.Gui.BLFacade.V01
{
   /// <summary>Session.Client.Lifestyle.</summary>
   public class LifestyleNode : DataNode<ILifestyleData>
   {
      internal LifestyleNode(SessionNode session) : base(session, () => SessionNode.Factory.CreateLifestyleData(session)) { }

      public bool IsAvailable => Data.IsAvailable;

      /// <summary>
      /// Subscriptions are forwarded to Data, so handlers attach to that data object and not to the
      /// node.
      /// </summary>
      public event EventHandler UserLifestylesChanged { add { Data.UserLifestylesChanged += value; } remove { Data.UserLifestylesChanged -= value; } }
   }
}
