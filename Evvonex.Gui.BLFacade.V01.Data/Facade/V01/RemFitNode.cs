/*
 * Wraps the REM fit data and forwards its availability and start checks, reading Data on each
 * call. Per-side graph nodes are built on first request and cached.
 */
using System;
using Evvonex.Common;
using Evvonex.Gui.BLFacade.V01.Data;

namespace Evvonex.Gui.BLFacade.V01
{
   /// <summary>Session.RemFit: the REM fit data, and [side] its graphs.</summary>
   public class RemFitNode : DataNode<IRemFitDataInternal>
   {
      private readonly SideNodes<RemFitSideNode> _sides;

      internal RemFitNode(SessionNode session) : base(session, () => SessionNode.Factory.CreateRemFitData(session))
      {
         _sides = new SideNodes<RemFitSideNode>(side => new RemFitSideNode(session, side));
      }

      public bool IsAvailable => Data.IsAvailable;

      public bool CanStartRemFit => Data.CanStart;

      public RemFitSideNode this[Side side] => _sides[side];
   }
}
