/*
 * Connection data node that exposes the data's connection, battery, communication, write-failure
 * and programming-channel events.
 */
using System;
using Evvonex.Common;
using Evvonex.Gui.BLFacade.V01.Data;

namespace Evvonex.Gui.BLFacade.V01
{
   /// <summary>Session.Connection: the connection data and its events.</summary>
   public class ConnectionNode : DataNode<IConnectionDataInternal>
   {
      internal ConnectionNode(SessionNode session) : base(session, () => SessionNode.Factory.CreateConnectionData(session)) { }

      /// <summary>
      /// Each add or remove reads Data again, so the handler sits on the data object and not on the
      /// node.
      /// </summary>
      public event EventHandler WritingToHIFailed { add { Data.WritingToHIFailed += value; } remove { Data.WritingToHIFailed -= value; } }
      public event EventHandler HiBatteryStateChanged { add { Data.HiBatteryStateChanged += value; } remove { Data.HiBatteryStateChanged -= value; } }
      public event EventHandler HiConnectionStateChanged { add { Data.HiConnectionStateChanged += value; } remove { Data.HiConnectionStateChanged -= value; } }
      public event EventHandler CommunicationStateChanged { add { Data.CommunicationStateChanged += value; } remove { Data.CommunicationStateChanged -= value; } }
      public event EventHandler ProgrammingChannelConfigurationChanged { add { Data.ProgrammingChannelConfigurationChanged += value; } remove { Data.ProgrammingChannelConfigurationChanged -= value; } }
   }
}
