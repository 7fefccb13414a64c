/*
 * One side of the session. Its instrument and acoustics nodes are made on first request through
 * Child and then reused, and the acoustics use the fitting-selection editor provider with the
 * session graph provider.
 */
using System;
using Evvonex.Common;
using Evvonex.Gui.BLFacade.V01.Data;
using Evvonex.Gui.BLFacade;

namespace Evvonex.Gui.BLFacade.V01
{
   public class SessionSideNode : Node, ISessionSide
   {
      private readonly Side _side;
      private InstrumentNode _instrument;
      private AcousticsNode _acoustics;

      internal SessionSideNode(SessionNode session, Side side) : base(session)
      {
         _side = side;
      }

      public InstrumentNode Instrument => Child(ref _instrument, () => new InstrumentNode(Session, _side));
      public IAcoustics Acoustics => Child(ref _acoustics, () => new AcousticsNode(Session, Evvonex.Gui.BLFacade.AcousticOptionsEditorProviderType.FittingSelection, GraphViewProviderType.Session, _side));
   }
}
