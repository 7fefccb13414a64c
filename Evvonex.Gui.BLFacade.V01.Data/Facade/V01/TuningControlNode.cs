/*
 * A data node for a tuning control, whose data is made by the function its creator passes in.
 */
using System;
using Evvonex.Common;
using Evvonex.Gui.BLFacade.V01.Data;

namespace Evvonex.Gui.BLFacade.V01
{
   public class TuningControlNode : DataNode<ITuningControlData>, ITuningControl
   {
      internal TuningControlNode(SessionNode session, Func<ITuningControlData> create) : base(session, create) { }
   }
}
