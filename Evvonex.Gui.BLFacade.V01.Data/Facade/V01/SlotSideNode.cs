/*
 * One side of a slot, with data made by the factory for that slot and side. ResetChanged adds and
 * removes handlers on both ChildChanged and NodeChanged of the session's fitting node.
 */
using System;
using Evvonex.Common;
using Evvonex.Gui.BLFacade.V01.Data;

namespace Evvonex.Gui.BLFacade.V01
{
   public class SlotSideNode : DataNode<ISlotSideData>, ISlotSide
   {
      internal SlotSideNode(SessionNode session, SlotId slotId, Side side) : base(session, () => SessionNode.Factory.CreateSlotSideData(session, slotId, side)) { }

      /// <summary>Any change of the fitting may change what can be reset.</summary>
      public event System.EventHandler ResetChanged { add { Session.Fitting.ChildChanged += value; Session.Fitting.NodeChanged += value; } remove { Session.Fitting.ChildChanged -= value; Session.Fitting.NodeChanged -= value; } }
   }
}
