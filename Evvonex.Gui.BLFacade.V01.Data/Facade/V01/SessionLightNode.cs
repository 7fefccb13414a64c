/*
 * A reduced session view over one data object. The available sides are computed from that data by
 * the function passed in, and each side gets a SelectionSideNode made on first request. An
 * optional per-side instrument function lets the owner supply its own instruments.
 */
using System;
using Evvonex.Common;
using Evvonex.Gui.BLFacade;
using Evvonex.Gui.BLFacade.V01.Data;

namespace Evvonex.Gui.BLFacade.V01
{
   public class SessionLightNode<T> : DataNode<T>, ISessionLight<T> where T : class, IBaseData
   {
      private readonly Func<T, Sides> _sides;
      private readonly SideNodes<SelectionSideNode> _sideNodes;

      internal SessionLightNode(SessionNode session, Func<T> create, Func<T, Sides> sides, AcousticOptionsEditorProviderType provider, GraphViewProviderType graphProvider, Func<Side, InstrumentNode> instrument = null)
         : base(session, create)
      {
         _sides = sides;
         // With no instrument function the side node receives null and uses the session's
         // instrument.
         _sideNodes = new SideNodes<SelectionSideNode>(side => new SelectionSideNode(session, provider, graphProvider, side, instrument?.Invoke(side)));
      }

      public Sides AvailableSides => _sides(Data);

      public ISelectionSide this[Side side] => _sideNodes[side];

      ISessionSide ISessionLight.this[Side side] => this[side];
   }
}
