/*
 * Represents one wearing period under logging, and caches no data of its own: each Data read asks
 * the factory again and configures the result with this node. Side-set nodes are created per Sides
 * value on first request and cached. HasData asks each available side's node in turn.
 */
using System;
using System.Collections.Generic;
using Evvonex.Common;
using Evvonex.Gui.BLFacade;
using Evvonex.Gui.BLFacade.V01.Data;

namespace Evvonex.Gui.BLFacade.V01
{
   /// <summary>Session.Fitting.Logging[period]: the period's data, configured with its sides, and [sides] each.</summary>
   public class LoggingPeriodNode : Node, ILoggingPeriod
   {
      private readonly WearingPeriod _period;
      private readonly Dictionary<Sides, LoggingPeriodSidesNode> _sides = new Dictionary<Sides, LoggingPeriodSidesNode>();

      internal LoggingPeriodNode(SessionNode session, WearingPeriod period) : base(session)
      {
         _period = period;
      }

      public ILoggingPeriodData Data
      {
         get
         {
            // The data is made and configured on every read, so two reads of Data mean two factory
            // calls.
            var data = SessionNode.Factory.CreateLoggingPeriodData(Session, _period);
            data.Configure(this);
            return data;
         }
      }

      /// <summary>Whether any available side has logged data for the period.</summary>
      public bool HasData
      {
         get
         {
            // Stops at the first side that has data. With no available sides the loop never runs
            // and the result is false.
            foreach (Side side in Session.AvailableSides)
            {
               if (this[side].HasData)
               {
                  return true;
               }
            }
            return false;
         }
      }

      public ILoggingPeriodSides this[Sides sides]
      {
         get
         {
            if (!_sides.TryGetValue(sides, out var node))
            {
               // Built directly rather than through Child, and cached so the same Sides value
               // always returns the same node.
               _sides[sides] = node = new LoggingPeriodSidesNode(Session, _period, sides);
            }
            return node;
         }
      }
   }
}
