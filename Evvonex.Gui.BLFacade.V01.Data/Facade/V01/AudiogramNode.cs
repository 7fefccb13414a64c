/*
 * Node whose audiogram data comes from whatever factory the caller supplies.
 */
using System;
using Evvonex.Common;
using Evvonex.Gui.BLFacade.V01.Data;

namespace Evvonex.Gui.BLFacade.V01
{
   public class AudiogramNode : DataNode<IAudiogramData>, IAudiogram
   {
      internal AudiogramNode(SessionNode session, Func<IAudiogramData> create) : base(session, create) { }
   }
}
