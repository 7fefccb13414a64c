/*
 * Exposes the session's pairing data through the shared factory and has no children.
 */
using Evvonex.Gui.BLFacade.V01.Data;

namespace Evvonex.Gui.BLFacade.V01
{
   public class PairingNode : DataNode<IPairingData>, IPairing
   {
      internal PairingNode(SessionNode session) : base(session, () => SessionNode.Factory.CreatePairingData(session)) { }
   }
}
