/*
 * Controls data node for a named control, with a lazily created pairing child.
 */
using System;
using Evvonex.Common;
using Evvonex.Gui.BLFacade.V01.Data;

namespace Evvonex.Gui.BLFacade.V01
{
   /// <summary>Session.Fitting.Controls: the instrument controls and their pairing.</summary>
   public class ControlsNode : DataNode<IControlsData>
   {
      private PairingNode _pairing;

      internal ControlsNode(SessionNode session, string controlName) : base(session, () => SessionNode.Factory.CreateControlsData(session, controlName)) { }

      public PairingNode Pairing => Child(ref _pairing, () => new PairingNode(Session));
   }
}
