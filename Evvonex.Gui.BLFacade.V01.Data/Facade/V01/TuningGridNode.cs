/*
 * A data node for a tuning grid. It also keeps the tuning side it belongs to and reports whether
 * the session has been disposed.
 */
using System;
using Evvonex.Common;
using Evvonex.Gui.BLFacade.V01.Data;

namespace Evvonex.Gui.BLFacade.V01
{
   public class TuningGridNode : DataNode<ITuningGridData>, ITuningGrid
   {
      internal TuningGridNode(SessionNode session, ITuningSide parent, Func<ITuningGridData> create) : base(session, create)
      {
         Parent = parent;
      }

      public ITuningSide Parent { get; }

      public bool SessionIsDisposed => Session.IsDisposed;
   }
}
