/*
 * Builds the logging branch of a session tree. The node's own data comes from the shared factory.
 * Its learning, proposals and per-period children are created on first access and then reused.
 * Per-period nodes are kept in a dictionary keyed by WearingPeriod, so each period has one node
 * for the life of this logging node.
 */
using System;
using System.Collections.Generic;
using Evvonex.Gui.BLFacade;
using Evvonex.Gui.BLFacade.V01.Data;

namespace Evvonex.Gui.BLFacade.V01
{
   /// <summary>Session.Fitting.Logging: logging, learning, proposals, and each wearing period.</summary>
   public class LoggingNode : DataNode<ILoggingData>
   {
      private readonly Dictionary<WearingPeriod, LoggingPeriodNode> _periods = new Dictionary<WearingPeriod, LoggingPeriodNode>();
      private DataNode<ILearningData> _learning;
      private ProposalsNode _proposals;

      internal LoggingNode(SessionNode session) : base(session, () => SessionNode.Factory.CreateLoggingData(session)) { }

      public DataNode<ILearningData> Learning => Child(ref _learning, () => new DataNode<ILearningData>(Session, () => SessionNode.Factory.CreateLearningData(Session)));
      public ProposalsNode Proposals => Child(ref _proposals, () => new ProposalsNode(Session));

      public LoggingPeriodNode this[WearingPeriod period]
      {
         get
         {
            if (!_periods.TryGetValue(period, out var node))
            {
               // Child is handed a local that starts null because there is no field per period.
               // The dictionary holds the node, so later reads of the same period skip Child.
               LoggingPeriodNode made = null;
               _periods[period] = node = Child(ref made, () => new LoggingPeriodNode(Session, period));
            }
            return node;
         }
      }
   }
}
