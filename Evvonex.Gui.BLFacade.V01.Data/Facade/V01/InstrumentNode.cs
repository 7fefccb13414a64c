/*
 * Wraps one side's instrument data for the session tree and exposes its availability and effects.
 */
using Evvonex.Common;
using Evvonex.Gui.BLFacade.V01.Data;

namespace Evvonex.Gui.BLFacade.V01
{
   public class InstrumentNode : DataNode<IInstrumentDataInternal>, IHearingInstrument
   {
      internal InstrumentNode(SessionNode session, Side side) : base(session, () => SessionNode.Factory.CreateInstrumentData(session, side)) { }

      /// <summary>
      /// This constructor takes any create function, so a caller can supply the data in place of
      /// the per-side factory call.
      /// </summary>
      internal InstrumentNode(SessionNode session, System.Func<IInstrumentDataInternal> create) : base(session, create) { }

      public bool IsAvailable => Data.IsAvailable;

      public IInstrumentEffectsData Effects => Data.Effects;
   }
}
