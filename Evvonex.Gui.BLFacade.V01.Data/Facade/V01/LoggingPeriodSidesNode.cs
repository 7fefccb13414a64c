using System;
using Evvonex.Common;
using Evvonex.Gui.BLFacade;
using Evvonex.Gui.BLFacade.V01.Data;

namespace Evvonex.Gui.BLFacade.V01
{
   /// <summary>Session.Fitting.Logging[period][sides]: the logged data of those sides; a side without data has none.</summary>
   public class LoggingPeriodSidesNode : Node, ILoggingPeriodSides
   {
      private readonly WearingPeriod _period;
      private readonly Sides _sides;

      internal LoggingPeriodSidesNode(SessionNode session, WearingPeriod period, Sides sides) : base(session)
      {
         _period = period;
         _sides = sides;
      }

      public ILoggingPeriodSidesData Data => SessionNode.Factory.CreateLoggingPeriodSidesData(Session, _period, _sides);

      /// <summary>The data dispose themselves when the sides have nothing logged.</summary>
      public bool HasData => !Data.IsDisposed;

      public LoggingAvailability Availability => Data.Availability;
   }
}
